/*
 * Sets the text of a label and value pair, optionally with a tooltip.
 */
using TMPro;
using UnityEngine;

public class LabelAndValueButton : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI Label;
	[SerializeField]
	public TextMeshProUGUI Value;

	public void SetLabel(string label)
	{
		Label.SetText(label);
	}

	public void SetValue(string value)
	{
		Value.SetText(value);
	}

	public void SetLabelAndValue(string label, string value)
	{
		SetLabel(label);
		SetValue(value);
	}

	public void SetLabelAndValueAndTooltip(string label, string value, string tooltip)
	{
		SetLabelAndValue(label, value);
		// Adds the tooltip component on first use and reuses it later, so repeated calls only
		// replace the tooltip text.
		UiElementWithTooltip tt = GetComponent<UiElementWithTooltip>();
		if (tt == null)
		{
			tt = gameObject.AddComponent<UiElementWithTooltip>();
		}
		tt.SetTooltip(tooltip);
	}
}
