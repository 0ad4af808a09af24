/*
 * A card in a party-selection grid showing one member's portrait, class icon and job, with a
 * details button that appears only while the card is highlighted. SetCharacter must run before any
 * selection, because it stores the owning screen that OnSelect reports back to. OnX selects the
 * card through the same path as a pointer selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuildMemberPartySelectCard : GridListItem
{
	[SerializeField]
	private GameObject FrameHighlight;

	[SerializeField]
	private TMPro.TextMeshProUGUI Name;

	[SerializeField]
	private TMPro.TextMeshProUGUI ClassName;

	[SerializeField]
	private TMPro.TextMeshProUGUI Job;

	[SerializeField]
	private TioPortraits Portrait;

	[SerializeField]
	public GameObject RemoveButton;

	[SerializeField]
	public GameObject DetailsButton;

	public GameObject RosterDetailsScreenPrefab;

	private InputHandlerBase BaseScreen;

	[SerializeField]
	private UiElementWithTooltip Details;

	public BaseClass Character { get; private set; }

	public override void SetHighlight(bool visible, bool updateFocusPos)
	{
		base.SetHighlight(visible, updateFocusPos);
		if (FrameHighlight != null)
		{
			FrameHighlight.SetActive(visible);
		}
		// Unlike FrameHighlight, DetailsButton has no null check, so the prefab must assign it.
		DetailsButton.SetActive(visible);
	}

	public void ShowCharacterDetailsInfoButton()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		SystemsManager.Instance.ShowGuildManagement("", Character);
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		// Pointer events whose target is named RosterDetailsButton skip the base hover handling,
		// so hovering the details button does not change the card's hover state.
		if (eventData.pointerEnter.name != "RosterDetailsButton")
		{
			base.OnPointerEnter(eventData);
		}
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		if (eventData.pointerEnter.name != "RosterDetailsButton")
		{
			base.OnPointerExit(eventData);
		}
	}

	public void SetCharacter(BaseClass character, InputHandlerBase screen)
	{
		BaseScreen = screen;
		Character = character;
		Portrait.SetCharacter(character);
		ClassName.SetText(character.ClassIcon);
		DetailsButton.SetActive(value: false);
		Details.SetTooltip("View stats and abilities");
		// A member with no job gets a blank job label, and the job tooltip is left as it was.
		if (character.Job == CharacterJobEnum.None)
		{
			Job.SetText("");
			return;
		}
		CharacterJobs characterJobs = DynamicDataManager.Instance.CharacterJobs[Character.Job];
		Job.SetText(characterJobs.Name);
		// The tooltip shows the job name followed by its first two bonus descriptions, so every
		// job entry needs at least two.
		Job.GetComponent<UiElementWithTooltip>().SetTooltip(characterJobs.Name + "\n\n" + characterJobs.BonusDescriptions[0] + "\n\n" + characterJobs.BonusDescriptions[1]);
	}

	public void OnX()
	{
		OnSelect(null);
	}

	public override void OnSelect(PointerEventData eventData)
	{
		// Selection is ignored while the owning screen is inactive in the hierarchy.
		if (BaseScreen.gameObject.activeInHierarchy)
		{
			base.OnSelect(eventData);
			BaseScreen.SelectItem(this);
		}
	}
}
