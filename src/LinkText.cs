/*
 * Highlights TextMeshPro links under the cursor, shows a hover tooltip for the hovered link and
 * reports clicks. Pointer enter and exit only set a flag. LateUpdate does the work each frame: it
 * finds the link under the cursor, removes the previous link's tooltip and colors, and then builds
 * new ones. SetLinkToColor recolors a link and also returns the prior vertex colors. LateUpdate
 * keeps these in OriginalVertexColors, so the same method can put the original colors back later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LinkText : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
	public void SetTooltipWidth(int n){ toolTipWidth = n; }
	private void Awake()
	{
		this.Text = base.GetComponent<TextMeshProUGUI>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Camera camera = CameraAnimManager.GetCamera();
		Vector3 cursorPosition = TioInputManager.Instance.CursorPosition;
		int linkIndex = TMP_TextUtilities.FindIntersectingLink(this.Text, cursorPosition, camera);
		if (this.ClickCallback != null) {
			// The callback receives only whether the click hit a link, not which link it hit.
			this.ClickCallback(linkIndex != -1);
		}
	}

	private void LateUpdate()
	{
		if (this.IsMouseOver) {
			Camera camera = CameraAnimManager.GetCamera();
			Vector3 cursorPosition = TioInputManager.Instance.CursorPosition;
			// The rectangle test runs first, so a cursor outside the text gives -1 and counts as
			// leaving the current link.
			int linkIndex = TMP_TextUtilities.IsIntersectingRectTransform(this.Text.rectTransform, cursorPosition, camera) ? TMP_TextUtilities.FindIntersectingLink(this.Text, cursorPosition, camera) : -1;
			// The colors must be restored before OriginalVertexColors is cleared, because the
			// restore lambda reads from that list.
			if (this.CurrentLink != -1 && linkIndex != this.CurrentLink) {
				UnityEngine.Object.Destroy(this.HoverText);
				this.SetLinkToColor(this.CurrentLink, (int linkIdx, int vertIdx) => { return this.OriginalVertexColors[linkIdx][vertIdx]; });
				this.OriginalVertexColors.Clear();
				this.CurrentLink = -1;
			}
			if (linkIndex != -1 && linkIndex != this.CurrentLink) {
				this.HoverText = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/HoverText.prefab"), new Vector3(0f, 0f), Quaternion.identity);
				// When OverrideLinkedText has entries, it is indexed by link order, so it needs
				// one string per link in the text. Otherwise the tooltip text comes from a codex
				// lookup on the link's text.
				string text = (OverrideLinkedText.Count > 0) ? OverrideLinkedText[linkIndex] : CodexDatabase.Instance.GetLinkInfo(this.Text.textInfo.linkInfo[linkIndex].GetLinkText()).GetText();
				
				this.HoverText.GetComponent<HoverText>().SetText(text, base.gameObject, toolTipWidth);
				this.HoverText.transform.SetParent(GameObject.Find("Canvas").transform, false);
				this.CurrentLink = linkIndex;
				// The returned copies are kept so the restore lambdas can later put back each
				// character's original colors.
				this.OriginalVertexColors = this.SetLinkToColor(linkIndex, (int _linkIdx, int _vertIdx) => {return Globals.GlobalStyles.CodexLinkHoverColor;});
			}
		} else if (this.CurrentLink != -1) {
			UnityEngine.Object.Destroy(this.HoverText);
			this.SetLinkToColor(this.CurrentLink, (int linkIdx, int vertIdx) => { return this.OriginalVertexColors[linkIdx][vertIdx]; });
			this.OriginalVertexColors.Clear();
			this.CurrentLink = -1;
		}
	}

	/// <summary>
	/// Each character adds a full copy of its material's color array taken before that character is
	/// changed. Restoring character i reads originalColors[i] at its own vertex indices. Each
	/// visible glyph has 4 vertices.
	/// </summary>
	private List<Color32[]> SetLinkToColor(int linkIndex, Func<int, int, Color32> colorForLinkAndVert)
	{
		TMP_LinkInfo linkInfo = this.Text.textInfo.linkInfo[linkIndex];
		List<Color32[]> originalColors = new List<Color32[]>();
		for (int i = 0; i < linkInfo.linkTextLength; i++) {
			int charIndex = linkInfo.linkTextfirstCharacterIndex + i;
			TMP_CharacterInfo charInfo = this.Text.textInfo.characterInfo[charIndex];
			int materialReferenceIndex = charInfo.materialReferenceIndex;
			int vertexIndex = charInfo.vertexIndex;
			Color32[] colors = this.Text.textInfo.meshInfo[materialReferenceIndex].colors32;
			originalColors.Add((Color32[])colors.Clone());
			// Invisible characters, such as spaces, still store a copy but have no vertices
			// written.
			if (charInfo.isVisible) {
				colors[vertexIndex] = colorForLinkAndVert(i, vertexIndex);
				colors[vertexIndex + 1] = colorForLinkAndVert(i, vertexIndex + 1);
				colors[vertexIndex + 2] = colorForLinkAndVert(i, vertexIndex + 2);
				colors[vertexIndex + 3] = colorForLinkAndVert(i, vertexIndex + 3);
			}
		}
		// Pushes the changed color arrays to the mesh; without this call the recolor would not
		// show.
		this.Text.UpdateVertexData(TMP_VertexDataUpdateFlags.All);

		return originalColors;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		this.IsMouseOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.IsMouseOver = false;
	}

	private TextMeshProUGUI Text;

	private Color32 OriginalColor;

	private GameObject HoverText;

	public LinkText.OnClickCallback ClickCallback;

	private bool IsMouseOver;

	private int CurrentLink = -1;

	private List<Color32[]> OriginalVertexColors = new List<Color32[]>();
	private int toolTipWidth = 350;

	public List<string> OverrideLinkedText = new List<string>();

	public delegate void OnClickCallback(bool foundSomething);
}
