/// <summary>
/// Plain holder for a quest's name and description text.
/// </summary>
public class OptionalDungeonQuest
{
    public string Name;
    public string Description;

    public OptionalDungeonQuest()
    {

    }
}
