/// <summary>
/// Deserialisation shape for a world event: its effects, a follow-on event with its chance (default
/// 1), generated missions and encounters, duration and display text.
/// </summary>
public class WorldEventDataJson
{
    public string EventId;
    public string[] Effects;
    public string CanLeadToEvent;

    public float ChanceToLeadToEvent = 1f;
    
    public string[] TradeGoodEffects;
    public string[] MissionsGenerated;
    public string[] EncountersGenerated;
    
    public string Description = "";

    public int Duration;
    
    public string Name = "";
    
    public string EventIcon = "";
    
    public bool AllowDuringDestroyedRegion = true;
}
