/*
 * A card summarizing one guild member on roster-style screens: name, class and job, XP meter,
 * portrait, availability with injury icons, and age with pay or profit cut and loyalty.
 * SetCharacter fills everything and records the owning screen, which receives OnSelect and decides
 * whether editing is possible. UpdateClassAndJob is public and refreshes only the class/job line
 * and its tooltips. While enabled, the card listens for level-up completion so it can hide its
 * level-up icon for its own member. The job button opens an AssignJobPopup that is handed this
 * card.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuildMemberRosterCard : GridListItem
{
	[SerializeField]
	private GameObject FrameHighlight;

	[SerializeField]
	private TMPro.TextMeshProUGUI Name;

	[SerializeField]
	protected TMPro.TextMeshProUGUI ExtraInfo;

	[SerializeField]
	private TMPro.TextMeshProUGUI Available;

	[SerializeField]
	private TMPro.TextMeshProUGUI Injuries;

	[SerializeField]
	private LinkText InjuriesLinkText;

	[SerializeField]
	private TMPro.TextMeshProUGUI CostAndLoyalty;

	[SerializeField]
	private TMPro.TextMeshProUGUI ClassIcon;

	[SerializeField]
	private TioMeter XpMeter;

	[SerializeField]
	private TioPortraits Portrait;

	[SerializeField]
	private Button EditButton;

	[SerializeField]
	private Button JobButton;

	[SerializeField]
	private PlayerStatsUiLevelUpIcon LevelUpIcon;

	[SerializeField]
	private GameObject AssignJobPrefab;

	private InputHandlerBase BaseScreen;

	public BaseClass Character { get; private set; }

	public override void SetHighlight(bool visible, bool updateFocusPos)
	{
		base.SetHighlight(visible, updateFocusPos);
		if (FrameHighlight != null)
		{
			FrameHighlight.SetActive(visible);
			FrameHighlight.SetActive(visible);
		}
	}

	public void UpdateClassAndJob()
	{
		// The label and tooltip depend on two things: whether a job is assigned, and whether
		// GuildManager allows job training now. With no job, the tooltip prompts the player to
		// pick one, or shows the red city note. With a job, it shows the name and first two bonus
		// descriptions, prefixed by the red note when training is unavailable.
		string jobName = "Job Unassigned";
		if (Character.Job != CharacterJobEnum.None)
		{
			jobName = DynamicDataManager.Instance.CharacterJobs[Character.Job].Name;
		}
		string jobTooltip = "";
		jobTooltip = ((Character.Job == CharacterJobEnum.None) ? (GuildManager.Instance.CanWeTrainInJobs() ? "Click to select an available job" : "<color=red>Must be in a city to change jobs</color>") : ((!GuildManager.Instance.CanWeTrainInJobs()) ? ("<color=red>Must be in a city to change jobs</color>\n\n" + DynamicDataManager.Instance.CharacterJobs[Character.Job].Name + "\n\n" + DynamicDataManager.Instance.CharacterJobs[Character.Job].BonusDescriptions[0] + "\n\n" + DynamicDataManager.Instance.CharacterJobs[Character.Job].BonusDescriptions[1]) : (DynamicDataManager.Instance.CharacterJobs[Character.Job].Name + "\n\n" + DynamicDataManager.Instance.CharacterJobs[Character.Job].BonusDescriptions[0] + "\n\n" + DynamicDataManager.Instance.CharacterJobs[Character.Job].BonusDescriptions[1])));
		ExtraInfo.GetComponent<UiElementWithTooltip>().SetTooltip(jobTooltip);
		if (JobButton != null)
		{
			JobButton.GetComponent<UiElementWithTooltip>().SetTooltip(jobTooltip);
		}
		ExtraInfo.SetText(Character.ClassIcon + " - " + jobName);
		if (JobButton != null)
		{
			// Places the job button 10 units past the end of the rendered class/job text, keeping
			// the button's own y. For example, text at x=20 with a preferred width of 150 puts the
			// button at x=180.
			JobButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(ExtraInfo.GetComponent<RectTransform>().anchoredPosition.x + ExtraInfo.preferredWidth + 10f, JobButton.GetComponent<RectTransform>().anchoredPosition.y);
		}
	}

	public void OnEditButton()
	{
		// Opens the customizer only when the owning screen is a GuildManagementDetails; from any
		// other owner the click does nothing.
		if (BaseScreen is GuildManagementDetails)
		{
			GuildManager.Instance.ShowCharacterCustomizer(Character, BaseScreen as GuildManagementDetails);
		}
	}

	private void OnEnable()
	{
		// Subscribed on enable and removed in OnDisable, so a disabled card receives no callbacks.
		EventManager.Instance.OnCharacterFinishedLevelingUp += Instance_OnCharacterFinishedLevelingUp;
	}

	private void Instance_OnCharacterFinishedLevelingUp(BaseClass character)
	{
		// The event fires for any character, so only this card's own member hides the icon.
		if (character == Character)
		{
			LevelUpIcon?.gameObject.SetActive(value: false);
		}
	}

	public void OnChangeJob()
	{
		// The popup is parented under the object tagged UiBottom, which must exist in the scene.
		AssignJobPopup jobPopup = UnityEngine.Object.Instantiate(AssignJobPrefab, GameObject.FindGameObjectWithTag("UiBottom").transform).GetComponent<AssignJobPopup>();
		jobPopup.RosterCard = this;
		jobPopup.SetCurrentJob(Character.Job, Character);
	}

	private void OnDisable()
	{
		EventManager.Instance.OnCharacterFinishedLevelingUp -= Instance_OnCharacterFinishedLevelingUp;
	}

	public void SetEditButtonVisibility(bool editButtonVisibility)
	{
		EditButton.gameObject.SetActive(editButtonVisibility);
		if (JobButton != null)
		{
			JobButton.gameObject.SetActive(editButtonVisibility);
		}
	}

	public virtual void SetCharacter(BaseClass character, InputHandlerBase screen)
	{
		// minimalMode comes only from guild management screens and suppresses the cost/loyalty
		// tooltips below. On the contract negotiation screen, the cost/loyalty line is hidden
		// instead.
		bool minimalMode = false;
		if (screen is BaseGuildManagementScreen)
		{
			minimalMode = (screen as BaseGuildManagementScreen).MinimalMode;
		}
		else if (screen is ContractNegotiationsScreen)
		{
			CostAndLoyalty.gameObject.SetActive(value: false);
		}
		if (LevelUpIcon != null)
		{
			// The level-up icon appears only for living members who have unspent points.
			if (character.IsAlive && character.HasLevelUpPointsToSpend)
			{
				LevelUpIcon.gameObject.SetActive(value: true);
				LevelUpIcon.Character = character;
			}
			else
			{
				LevelUpIcon.gameObject.SetActive(value: false);
			}
		}
		BaseScreen = screen;
		Character = character;
		Name.SetText(character.CharacterInfo.FirstLastName);
		// Name is refreshed straight after its text changes, before its preferredWidth is used to
		// place the edit button.
		Name.UpdateVertexData();
		if (EditButton != null)
		{
			// The edit button sits 10 units past the end of the name, at a fixed y of -5.
			EditButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(Name.GetComponent<RectTransform>().anchoredPosition.x + Name.preferredWidth + 10f, -5f);
			// Inside a dungeon, both the edit button and the job button are hidden.
			if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
			{
				EditButton.gameObject.SetActive(value: false);
				if (JobButton != null)
				{
					JobButton.gameObject.SetActive(value: false);
				}
			}
		}
		UpdateClassAndJob();
		ClassIcon.SetText(Character.ClassIcon);
		XpMeter.SetFillPercent(Character.CurrentCharacterLevel.ToString(), Character.GetXpToLevelPercent(), Character.GetXpTooltip());
		Portrait.SetCharacter(character);
		if (Available != null)
		{
			// Availability is checked in priority order. An injury needing treatment with no
			// recovery time running shows CRITICAL. No recovery time and no fatigue shows Rested
			// or Available. Otherwise, remaining infirmary days show in red, and failing that,
			// fatigue days show in yellow. For example, recovery 0 with FatigueDays 3 fails the
			// first three tests and takes the Fatigued branch.
			string availabilityText = Utility.CalendarIcon;
			int totalInjuryRecoveryTime = character.GetTotalInjuryRecoveryTime(InjuryStatus.IS_BEING_TREATED);
			if (Character.HasInjuryThatRequiresTreatment() && totalInjuryRecoveryTime <= 0)
			{
				availabilityText += "<color=red>CRITICAL</color> ";
				Available.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Requires immediate treatment at an infirmary in town");
			}
			else if (totalInjuryRecoveryTime <= 0 && character.FatigueDays <= 0)
			{
				if (character.AreWeRested())
				{
					availabilityText += I2.Loc.LocalizationManager.GetTranslation("tio_RestedState");
					Available.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Ready for Duty. Well-Rested buff +25% XP and +5% Power");
				}
				else
				{
					availabilityText += "Available ";
					// A member can be Available while still carrying injuries with no recovery
					// time running. In that case the tooltip points to the infirmary instead of
					// the rest countdown.
					if (character.GetInjuries().Count > 0)
					{
						Available.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Needs to heal from " + character.CharacterInfo.pronounPossessive + " injuries at an infirmary");
					}
					else
					{
						Available.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Ready for duty. " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", character.DaysUntilRested.ToString()) + " until " + character.CharacterInfo.pronounSingular + " is Well-Rested");
					}
				}
			}
			else if (totalInjuryRecoveryTime > 0)
			{
				availabilityText = availabilityText + "Infirmary " + Globals.GlobalStyles.ColoredTextWithTags(totalInjuryRecoveryTime + " days", Color.red);
			}
			else if (character.FatigueDays > 0)
			{
				availabilityText = availabilityText + "Fatigued " + Globals.GlobalStyles.ColoredTextWithTags(I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", character.FatigueDays.ToString()), Color.yellow);
				Available.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip(character.GetFatiguedDebuffText());
			}
			int count = Character.GetInjuryCategories().Count;
			Injuries.SetText("");
			// The text is moved back to a fixed position on every call.
			Available.rectTransform.anchoredPosition = new Vector2(116f, -100f);
			// Injury icons are appended only when the member has at least one injury category, and
			// the call receives Available's LinkText.
			if (count > 0)
			{
				availabilityText += character.GetInjuryIconString(Available.GetComponent<LinkText>());
			}
			Available.SetText(availabilityText);
		}
		if (CostAndLoyalty != null)
		{
			// Only current roster members get cost/loyalty text; anyone else gets a blank line. A
			// member with an ownership contract and a positive cut shows it as a percentage, so
			// 0.25 shows "25%". Otherwise the yearly salary is shown.
			if (GuildManager.Instance.GetRoster().Contains(Character))
			{
				OwnershipContract ownershipContract = GuildManager.Instance.OwnershipContracts.Find((OwnershipContract c) => c.Character == Character);
				if (ownershipContract != null)
				{
					if (ownershipContract.CutOfProfits > 0f)
					{
						CostAndLoyalty.SetText("Age " + Character.CharacterInfo.GetAge() + "  " + ownershipContract.CutOfProfits * 100f + "% " + Utility.CoinAbbrev + "  " + Character.Loyalty + " " + Utility.LoyaltyIcon);
						if (!minimalMode)
						{
							// "Joined" is the current day minus Contract.HireDate, so day 400
							// minus hire day 370 gives 30.
							CostAndLoyalty.GetComponent<UiElementWithTooltip>().SetTooltip("Cut of profits and loyalty for " + character.CharacterInfo.FirstLastName + ".\nJoined " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", (WorldInfo.Instance.CurrentDaySinceStartOfTime - character.Contract.HireDate).ToString()).ToLowerInvariant() + " ago.");
						}
					}
					else
					{
						CostAndLoyalty.SetText("Age " + Character.CharacterInfo.GetAge() + "  " + Character.Loyalty + " " + Utility.LoyaltyIcon);
						if (!minimalMode)
						{
							CostAndLoyalty.GetComponent<UiElementWithTooltip>().SetTooltip("Loyalty for " + character.CharacterInfo.FirstLastName + ".\nJoined " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", (WorldInfo.Instance.CurrentDaySinceStartOfTime - character.Contract.HireDate).ToString()).ToLowerInvariant() + " ago.");
						}
					}
				}
				else
				{
					CostAndLoyalty.SetText("Age " + Character.CharacterInfo.GetAge() + "  " + Character.Contract.YearlySalaryDisplay + "  " + Character.Loyalty + " " + Utility.LoyaltyIcon);
					if (!minimalMode)
					{
						CostAndLoyalty.GetComponent<UiElementWithTooltip>().SetTooltip("Yearly salary and loyalty for " + character.CharacterInfo.FirstLastName + ".\nJoined " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", (WorldInfo.Instance.CurrentDaySinceStartOfTime - character.Contract.HireDate).ToString()).ToLowerInvariant() + " ago.");
					}
				}
			}
			else
			{
				CostAndLoyalty.SetText("");
			}
		}
	}

	public override void OnSelect(PointerEventData eventData)
	{
		base.OnSelect(eventData);
		// Reports the selection to the owning screen, so SetCharacter must have run first to set
		// BaseScreen.
		BaseScreen.SelectItem(this);
	}
}
