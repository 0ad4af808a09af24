/// <summary>
/// A trigger id with three free string parameters; the id is set only by the constructor.
/// </summary>
public class StoryTrigger
{
    public StoryTriggerEnum TriggerId { get; private set; }
    public string VarA;
    public string VarB;
    public string VarC;

    public StoryTrigger(StoryTriggerEnum id)
    {
        TriggerId = id;
    }
}
