/*
 * Overhead text that shows the set quest's name instead of the base text when that name is not
 * empty.
 */
using UnityEngine;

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
