/// <summary>
/// Conditions other than earlier story elements that a backstory element can require.
/// </summary>
public enum BackstoryPrerequisiteEnum { DuringWar }
