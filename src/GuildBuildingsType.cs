/// <summary>
/// Guild hall buildings. BuildingBase shows each name without its "GUILD_" prefix.
/// </summary>
public enum GuildBuildingsType { GUILD_MARKET, GUILD_STABLES, GUILD_INFIRMARY }
