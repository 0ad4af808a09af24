/*
 * A row in the mentor selector list showing one member's name. Selecting or highlighting the row
 * pushes that member to the owning GuildMentorSelectorScreen, so highlighting alone already shows
 * the member.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GuildMentorMemberListItem : GridListItem
{
	private BaseClass Character;

	[SerializeField]
	private TMPro.TextMeshProUGUI Name;

	[SerializeField]
	private GameObject BG;

	public GuildMentorSelectorScreen Screen;

	public void SetBGVisibility(bool active)
	{
		BG.SetActive(active);
	}

	public void SetCharacter(BaseClass character)
	{
		Character = character;
		Name.SetText(Character.CharacterInfo.FirstLastName);
	}

	public override void OnSelect(PointerEventData eventData)
	{
		base.OnSelect(eventData);
		Screen.SetCharacter(Character);
	}

	public override void SetHighlight(bool visible, bool updateFocusPos)
	{
		base.SetHighlight(visible, updateFocusPos);
		// Unhighlighting leaves the screen unchanged, and nothing is pushed while Screen is unset.
		if (visible && Screen != null)
		{
			Screen.SetCharacter(Character);
		}
	}
}
