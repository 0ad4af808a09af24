using System.Collections.Generic;

/// <summary>
/// A kind of regional world event as read from WorldSim/worldEvents.json: how long it lasts, what
/// it does to the region and which event may follow it. NextEvent is Count when none follows.
/// </summary>
public class WorldEventData
{
	public RegionalWorldEventEnum EventId;
	public string Name = "";
	public string Description = "";
	public string EventIcon = "";
	public int LengthOfEvent;
	public RegionalWorldEventEnum NextEvent = RegionalWorldEventEnum.Count;
	public float ChanceOfNextEvent;
	public bool AllowDuringDestroyedRegion = true;
	public List<WorldEventEffects> Effects = new List<WorldEventEffects>();
	public List<WorldEventEffectOnTradeGoods> TradeGoodsEffects = new List<WorldEventEffectOnTradeGoods>();
	public List<WorldEventsMissionsGeneratedEnum> GeneratedMissionTypes = new List<WorldEventsMissionsGeneratedEnum>();
	public List<WorldEventEffectsOnEncountersGeneratedEnum> EncountersGenerated = new List<WorldEventEffectsOnEncountersGeneratedEnum>();
}
