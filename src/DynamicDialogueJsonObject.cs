/// <summary>
/// Deserialisation shape for a dynamic dialogue entry: what triggers it, timing and repeat
/// settings, class, party and personality requirements, and the text lines.
/// </summary>
public class DynamicDialogueJsonObject
{
    public bool FireImmediately = true;
    
    public string Catalyst = "NONE";
    public string Trigger; 
    
    public string UniqueName = "";
    
    public string MetaData = "";
    
    public string QuestName = "";

    public string[] ClassReq = new string[0];

    public int AutoAdvanceTime = 4;
    
    public int DaysUntilRepeat = -1;
    
    public int DaysUntilExpiration = -1;

    public int DayDelayForTrigger = -1;
    /// <summary>
    /// Text has no initialiser and stays null unless set, unlike the empty arrays around it.
    /// </summary>
    public string[] Text;
    
    public int Priority = 1;
    
    public bool ClearQueueOnFinish = true;

    public string PartyMakeupReq = "ANY";

    public string[] CatalystTriggerTags = new string[0];
    
    public string[] ToolTip = new string[0];

    public string TargetPersonality;
    public string OtherPersonality;
    public bool CurrentGuildMembersOnly;
    public bool IsNewRelationship;
}
