/// <summary>
/// Conditions a character can be in, numbered from 0 (UNCONSCIOUS) to 6 (WOUNDED).
/// </summary>
public enum Condition { UNCONSCIOUS, BLEEDING, SLEEPING, INGESTED, READIED_ABILITY, CONCENTRATING, WOUNDED }
