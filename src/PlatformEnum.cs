/// <summary>
/// Four platforms, where XBOX is zero and PC is three.
/// </summary>
public enum PlatformEnum { XBOX, PS4, SWITCH, PC }
