/// <summary>
/// The jobs a company member can train in. PlayerJobs.json names each by these member names.
/// MAX counts the jobs.
/// </summary>
public enum CharacterJobEnum
{
    None,
    Tracker, FieldMedic, Theologian, Pathfinder, Survivalist, Scavenger, Picklock, Scholar, Herbalist, Miner,
    MAX
}
