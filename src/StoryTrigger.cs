/// <summary>
/// One story event that happened in the world, with up to three properties (see
/// DynamicDataManager.FireStoryTrigger).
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
