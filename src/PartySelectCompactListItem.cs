/*
 * Shows one roster member as a compact grid row with name, class and job line, XP meter, portrait,
 * availability status and a level-up marker. SetCharacter must run first, because it stores the
 * character and the owning screen that every other method reads. It then fills the row through
 * UpdateClassAndJob and SetAvailabilityText. Selecting the row passes this item to the stored
 * screen's SelectItem, whether the selection comes from the pointer, the text or the info handler.
 * The job button opens an assignment popup that is handed this row.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PartySelectCompactListItem : GridListItem
{
	[SerializeField]
	private TextMeshProUGUI Name;

	[SerializeField]
	private TextMeshProUGUI ExtraInfo;

	[SerializeField]
	private TextMeshProUGUI Availability;

	[SerializeField]
	private TioMeter XpMeter;

	[SerializeField]
	private TioPortraits Portrait;

	[SerializeField]
	private GameObject DisabledState;

	[SerializeField]
	private UiElementWithTooltip DetailsButton;

	public GameObject RosterDetailsScreenPrefab;

	[SerializeField]
	private Button JobButton;

	/// <summary>
	/// Owning screen stored by SetCharacter; each selection path calls its SelectItem, so
	/// SetCharacter has to run before any of them.
	/// </summary>
	private InputHandlerBase BaseScreen;

	[SerializeField]
	private GameObject LevelUpIcon;

	[SerializeField]
	private GameObject AssignJobPrefab;

	public BaseClass Character { get; private set; }

	public void UpdateClassAndJob()
	{
		// Builds one tooltip text for both the job label and the job button. It depends on whether
		// a job is set and on whether GuildManager allows job training now. With no job it is a
		// prompt or the city warning; with a job it is the job name and its first two bonus
		// descriptions.
		string str = "Job Unassigned ";
		if (Character.Job != CharacterJobEnum.None)
		{
			str = DynamicDataManager.Instance.CharacterJobs[Character.Job].Name;
		}
		string text = "";
		if (Character.Job == CharacterJobEnum.None)
		{
			ExtraInfo.SetText(Character.ClassIcon + " Job Unassigned ");
			text = (GuildManager.Instance.CanWeTrainInJobs() ? "Click to select an available job" : "<color=red>Must be in a city to change jobs</color>");
		}
		else
		{
			ExtraInfo.SetText(Character.ClassIcon + " - " + str + " ");
			CharacterJobs characterJobs = DynamicDataManager.Instance.CharacterJobs[Character.Job];
			if (GuildManager.Instance.CanWeTrainInJobs())
			{
				ExtraInfo.GetComponent<UiElementWithTooltip>().SetTooltip(characterJobs.Name + "\n\n" + characterJobs.BonusDescriptions[0] + "\n\n" + characterJobs.BonusDescriptions[1]);
				text = characterJobs.Name + "\n\n" + characterJobs.BonusDescriptions[0] + "\n\n" + characterJobs.BonusDescriptions[1];
			}
			else
			{
				text = "<color=red>Must be in a city to change jobs</color>\n\n" + characterJobs.Name + "\n\n" + characterJobs.BonusDescriptions[0] + "\n\n" + characterJobs.BonusDescriptions[1];
			}
		}
		ExtraInfo.GetComponent<UiElementWithTooltip>().SetTooltip(text);
		JobButton.GetComponent<UiElementWithTooltip>().SetTooltip(text);
		// Puts the job button 10 units past the end of the job text, using the label's preferred
		// width; e.g. a label at x 40 that is 120 wide puts the button at x 170, and its y stays
		// the same.
		JobButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(ExtraInfo.GetComponent<RectTransform>().anchoredPosition.x + ExtraInfo.preferredWidth + 10f, JobButton.GetComponent<RectTransform>().anchoredPosition.y);
	}

	public void OnEditJob()
	{
		// The popup is parented under the object tagged UiBottom and receives this row as
		// SlimRosterCard along with the character's current job.
		AssignJobPopup component = UnityEngine.Object.Instantiate(AssignJobPrefab, GameObject.FindGameObjectWithTag("UiBottom").transform).GetComponent<AssignJobPopup>();
		component.SlimRosterCard = this;
		component.SetCurrentJob(Character.Job, Character);
	}

	public void SetCharacter(BaseClass character, InputHandlerBase screen)
	{
		BaseScreen = screen;
		Character = character;
		Name.SetText(character.CharacterInfo.FirstName);
		UpdateClassAndJob();
		DetailsButton.SetTooltip("Modify gear and abilities");
		// The meter takes the level as its label, the percent toward the next level as its fill,
		// and the XP tooltip.
		XpMeter.SetFillPercent(Character.CurrentCharacterLevel.ToString(), Character.GetXpToLevelPercent(), Character.GetXpTooltip());
		Portrait.SetCharacter(character);
		SetAvailabilityText();
		// LevelUpIcon is optional; when it is assigned it shows only for a living character with
		// unspent level-up points.
		if (LevelUpIcon != null)
		{
			if (character.IsAlive && character.HasLevelUpPointsToSpend)
			{
				LevelUpIcon.SetActive(true);
			}
			else
			{
				LevelUpIcon.gameObject.SetActive(false);
			}
		}
	}

	private void SetAvailabilityText()
	{
		// Rows without an Availability label skip the status entirely.
		if (!(Availability != null))
		{
			return;
		}
		string str = Utility.CalendarIcon;
		// Recovery days counted for injuries in the IS_BEING_TREATED state; the branches below
		// test it against 0.
		int totalInjuryRecoveryTime = Character.GetTotalInjuryRecoveryTime(InjuryStatus.IS_BEING_TREATED);
		// The first matching status wins, in this order: benched, critical (needs treatment but
		// has no recovery time under way), ready (no recovery time and no fatigue), infirmary,
		// fatigued. Injury icons are added afterwards whichever status was chosen.
		if (GuildManager.Instance.TempBenchedCharacters.Contains(Character))
		{
			str += "<color=red>Unavailable</color> ";
		}
		else if (Character.HasInjuryThatRequiresTreatment() && totalInjuryRecoveryTime <= 0)
		{
			str += "<color=red>CRITICAL</color> ";
		}
		else if (totalInjuryRecoveryTime == 0 && Character.FatigueDays <= 0)
		{
			if (Character.AreWeRested(false))
			{
				str += LocalizationManager.GetTranslation("tio_RestedState");
				// Each run of this branch adds a new tooltip component to the Availability object.
				Availability.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Ready for Duty. Well-Rested buff +25% XP and +5% Power");
			}
			else
			{
				str += "Available ";
				Availability.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip(LocalizationManager.GetTranslation("tio_DaysX", Character.DaysUntilRested.ToString()) + " until " + Character.CharacterInfo.pronounSingular + " is rested");
			}
		}
		else if (totalInjuryRecoveryTime > 0)
		{
			// Only the infirmary case activates the disabled overlay.
			DisabledState.SetActive(true);
			str = str + "Infirmary " + Globals.GlobalStyles.ColoredTextWithTags(totalInjuryRecoveryTime + " days", Color.red);
		}
		else if (Character.FatigueDays > 0)
		{
			str = str + "Fatigued " + Globals.GlobalStyles.ColoredTextWithTags(LocalizationManager.GetTranslation("tio_DaysX", Character.FatigueDays.ToString()), Color.yellow);
			Availability.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip(Character.GetFatiguedDebuffText());
		}
		if (Character.GetInjuryCategories().Count > 0)
		{
			str += Character.GetInjuryIconString(Availability.GetComponent<LinkText>(), true);
		}
		Availability.SetText(str);
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		// When the entered object is named RosterDetailsButton, the row's own hover handling is
		// skipped, so hovering the details button leaves the row state alone; OnPointerExit does
		// the same.
		if (eventData.pointerEnter.name != "RosterDetailsButton")
		{
			base.OnPointerEnter(eventData);
		}
	}

	public void ShowCharacterDetailsInfoButton()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		SystemsManager.Instance.ShowGuildManagement("", Character);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		if (eventData.pointerEnter.name != "RosterDetailsButton")
		{
			base.OnPointerExit(eventData);
		}
	}

	public void GetAdditionalInfo()
	{
		// Calls the base selection directly with no event data, skipping this class's override,
		// and then hands the row to the owning screen.
		base.OnSelect(null);
		BaseScreen.SelectItem(this);
	}

	public override void OnSelect(PointerEventData eventData)
	{
		base.OnSelect(eventData);
		BaseScreen.SelectItem(this);
	}

	public void OnSelectText()
	{
		// Text click handler; it acts like a selection without pointer data.
		OnSelect(null);
	}
}
