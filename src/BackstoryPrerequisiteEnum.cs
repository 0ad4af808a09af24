/// <summary>
/// Conditions other than earlier story elements that a backstory element may require.
/// </summary>
public enum BackstoryPrerequisiteEnum { DuringWar }
