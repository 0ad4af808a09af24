/// <summary>
/// ACTIVE is zero, so a new injury starts active.
/// </summary>
public enum InjuryStatus { ACTIVE, IS_BEING_TREATED, GETTING_WORSE, FINISHED_HEALING }
