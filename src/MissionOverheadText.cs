using UnityEngine;

/// <summary>
/// Label over a mission's dungeon on the world map: the quest's name instead of the node's.
/// </summary>
public class MissionOverheadText : OverheadText
{
	private CachedQuest mQuest;

	public void SetQuest(CachedQuest quest)
	{
		mQuest = quest;
	}

	public override void SetText(TravelDestinationObj td, Vector3 worldPos)
	{
		base.SetText(td, worldPos);
		if (mQuest != null && !string.IsNullOrEmpty(mQuest.Name))
			Text.SetText(mQuest.Name);
	}
}
