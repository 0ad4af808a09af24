/*
 * Overhead text for a travel destination that replaces whatever the base class writes with a label
 * set through SetLabel.
 */
using UnityEngine;

public class DynamicDestinationOverheaderText : OverheadText
{
	private string mLabel = "";

	public void SetLabel(string label, TravelDestinationObj destination)
	{
		mLabel = label;
		travelDest = destination;
	}

	public override void SetText(TravelDestinationObj td, Vector3 worldPos)
	{
		base.SetText(td, worldPos);
		Text.SetText(mLabel);
	}
}
