/*
 * Attaches a hover tooltip and an optional codex link to a TextMeshPro label. SetText stores the
 * tooltip strings. Pointer enter creates a plain or extra-details tooltip under the canvas, and
 * pointer exit destroys it. A click opens the codex entry when CodexId is set. The size properties
 * and ForceUpdate read Text, which the first SetText overload fetches from the component.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextWithTooltip : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
{	
	public float preferredWidth {
		get{ return Text.preferredWidth; }
	}

    public float preferredHeight {
		get{ return Text.preferredHeight; }
	}

	public void SetText(string text, string tooltip)
	{
		Text = GetComponent<TextMeshProUGUI>();
		this.Text.SetText(text);
		this.ToolTipText = tooltip;
	}

	public void SetText(string text, string tooltip, string tooltipOther, string subHeader, float offset)
	{
		this.SetText(text, tooltip);
		ToolTipText2 = tooltipOther;
		// No code clears this flag, so once it is set, later hovers always use the extra-details
		// tooltip.
		this.UseExtraDetailsHoverTooltip = true;
		this.ToolTipTextSubHeader = subHeader;
		this.ToolTipTextSubHeaderOffset = offset;

		// If a tooltip is already open, calling exit and then enter rebuilds it with the new
		// strings. Both handlers ignore their event argument, so passing null works.
		if(HoverText != null){
			OnPointerExit(null);
			OnPointerEnter(null);
		}
	}

	public void ForceUpdate()
	{
        Text.UpdateVertexData();
	}

	public void SetTooltip(string text)
	{
		this.ToolTipText = text;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// A null or empty tooltip string creates nothing, so this label then shows no tooltip on
		// hover.
		if (this.ToolTipText != null && this.ToolTipText != "")
		{
			if (this.UseExtraDetailsHoverTooltip) {
				this.HoverText = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/HoverTextExtraDetails.prefab"), new Vector3(0f, 0f), Quaternion.identity);
				this.HoverText.GetComponent<HoverTextExtraDetails>().SetText(this.ToolTipText, this.ToolTipText2, this.ToolTipTextSubHeader, this.ToolTipTextSubHeaderOffset, base.gameObject);
			}
			else {
				this.HoverText = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/HoverText.prefab"), new Vector3(0f, 0f), Quaternion.identity);
				this.HoverText.GetComponent<HoverText>().SetText(this.ToolTipText, base.gameObject);
			}

			// Looks up the canvas by tag first and falls back to finding it by name.
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			if(canvas == null){
				canvas = GameObject.Find("Canvas");
			}
            this.HoverText.transform.SetParent(canvas.transform, false);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (this.HoverText != null)
		{
			UnityEngine.Object.Destroy(this.HoverText);
		}
	}

	public TextMeshProUGUI Text;

	private GameObject HoverText;

	private string ToolTipText;

	private string ToolTipText2;

	private string ToolTipTextSubHeader;

	private float ToolTipTextSubHeaderOffset;

	private bool UseExtraDetailsHoverTooltip = false;

	public string CodexId = "";

	public void OnPointerClick(PointerEventData eventData)
	{
		if(CodexId != ""){
			CodexDatabase.Instance.ShowCodex(CodexId);
		}
	}
}
