/// <summary>
/// Standing of a city, house or faction with the company, from worst to best; GuildReputation
/// derives it from the reputation value.
/// </summary>
public enum ReputationStatus { ENEMIES, HOSTILE, NEUTRAL, GOOD, FRIENDS, GREAT_FRIENDS }
