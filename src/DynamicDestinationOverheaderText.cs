using UnityEngine;

/// <summary>
/// Label over a point of interest added to the world map at run time.
/// </summary>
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
