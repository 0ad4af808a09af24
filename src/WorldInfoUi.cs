/*
 * Drives the world-map HUD: the coin, renown, perk-point, roster, location and date readouts, the
 * warning icons with their tooltips, the travel-speed button and a wheel that spins while the
 * simulation runs. Awake hides the warnings and sets fixed button tooltips. PostInit then waits
 * for quest data, the world map and the realm simulation to finish loading before the first
 * UpdateUiInfo. UpdateUiInfo refreshes every readout, schedules the warning recheck one frame
 * later, rebuilds the regional event icons, recomputes the coin tooltip and resizes the text
 * panels. All figures are read fresh from the GuildManager and WorldInfo singletons on each
 * refresh, and the button handlers forward to WorldInfo.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TinyTween;
using UnityEngine;
using UnityEngine.UI;

public class WorldInfoUi : MonoBehaviour
{
	[SerializeField]
	private TextWithTooltip CompanyCoinsText;

	[SerializeField]
	private TextWithTooltip CompanyRenownText;

	[SerializeField]
	private TextWithTooltip CompanyPerkPointsText;

	[SerializeField]
	private TextWithTooltip CompanyRosterText;

	[SerializeField]
	private TextWithTooltip CompanyLocationText;

	[SerializeField]
	private TextWithTooltip CompanyDestinationText;

	[SerializeField]
	private TextWithTooltip DaysText;

	[SerializeField]
	private Transform EventIcons;

	[SerializeField]
	private RectTransform LeftUiGroup;

	[SerializeField]
	private RectTransform RightUiGroup;

	[SerializeField]
	private RectTransform WheelIcon;

	[SerializeField]
	private GameObject EventIconPrefab;

	[SerializeField]
	private UiElementWithTooltip Overencumbered;

	[SerializeField]
	private UiElementWithTooltip LatePayment;

	[SerializeField]
	private UiElementWithTooltip LowFunds;

	[SerializeField]
	private UiElementWithTooltip LowLoyalty;

	[SerializeField]
	private UiElementWithTooltip LowRosterCount;

	[SerializeField]
	private UiElementWithTooltip MissionsExpiring;

	[SerializeField]
	private UiElementWithTooltip CriticalInjuries;

	[SerializeField]
	private UiElementWithTooltip CampButtonTooltip;

	[SerializeField]
	private UiElementWithTooltip StopButtonTooltip;

	[SerializeField]
	private UiElementWithTooltip SpeedButtonTooltip;

	[SerializeField]
	private UiElementWithTooltip RegionButtonTooltip;

	[SerializeField]
	private UiElementWithTooltip KingdomButtonTooltip;

	[SerializeField]
	private UiElementWithTooltip CompanyRenownIconTooltip;

	[SerializeField]
	private UiElementWithTooltip CompanyPerkIconTooltip;

	[SerializeField]
	private UiElementWithTooltip CompanyRosterIconTooltip;

	[SerializeField]
	private GameObject TravelSpeedButton1;

	[SerializeField]
	private GameObject TravelSpeedButton2;

	[SerializeField]
	private GameObject TravelSpeedButton3;

	public void Awake()
	{
		// Warning icons start hidden; _UpdateWarningIcons later shows only those whose condition
		// holds.
		Overencumbered.gameObject.SetActive(false);
		LatePayment.gameObject.SetActive(false);
		LowFunds.gameObject.SetActive(false);
		LowLoyalty.gameObject.SetActive(false);
		LowRosterCount.gameObject.SetActive(false);
		MissionsExpiring.gameObject.SetActive(false);
		CriticalInjuries.gameObject.SetActive(false);
		CampButtonTooltip.SetTooltip("Make camp");
		StopButtonTooltip.SetTooltip("Stop moving if you are currently traveling");
		SpeedButtonTooltip.SetTooltip("Travel speed");
		RegionButtonTooltip.SetTooltip("Toggle the borders of regions");
		KingdomButtonTooltip.SetTooltip("View who controls the various regions");
		// The first refresh is deferred to PostInit because it reads quest, map and realm data
		// that the loading flags there gate.
		StartCoroutine(PostInit());
	}

	private void OnDisable()
	{
	}

	private IEnumerator PostInit()
	{
		// This polls once per frame until all three loading flags are set; if one never sets, the
		// HUD is never filled.
		while (!TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED || !WorldInfo.Instance.WorldMap.IsLoaded || !RealmSimManager.Instance.WorldFinishedLoading)
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();
		UpdateUiInfo();
	}

	public void SpinWheelAnim()
	{
		// Each call starts a new coroutine, and that coroutine ends on its own once IsSimRunning
		// is false, checked only between full turns.
		StartCoroutine(_spinWheel());
	}

	private IEnumerator _spinWheel()
	{
		while (WorldInfo.Instance.IsSimRunning)
		{
			// Each pass tweens the icon one full turn in the negative z direction, linearly over
			// 1.5 seconds; for example, from 0 to -360.
			float degrees = 360f;
			float z = WheelIcon.eulerAngles.z;
			FloatTween tween = new FloatTween();
			tween.Start(z, z - degrees, 1.5f, ScaleFuncs.Linear);
			while (tween.State == TweenState.Running)
			{
				tween.Update(Time.deltaTime);
				WheelIcon.rotation = Quaternion.Euler(0f, 0f, tween.CurrentValue);
				yield return null;
			}
			// The icon snaps back to zero after each turn, so the next pass starts from 0 and the
			// icon rests at 0 when the loop ends.
			WheelIcon.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
	}

	public void UpdateWarningIcons()
	{
		StartCoroutine(_UpdateWarningIcons());
	}

	private IEnumerator _UpdateWarningIcons()
	{
		// The checks run one frame after the request, so they read state as of the next frame
		// rather than the calling frame.
		yield return null;
		int totalSalary = 0;
		List<BaseClass> unhappyMembers = new List<BaseClass>();
		List<BaseClass> injuredMembers = new List<BaseClass>();
		int rosterCount = 0;
		// GetRoster(false) feeds the salary total, loyalty check and head count; GetRoster(true)
		// feeds the injury check, and UpdateUiInfo uses it as the available-for-duty count.
		foreach (BaseClass member in GuildManager.Instance.GetRoster(false))
		{
			rosterCount++;
			totalSalary += member.Contract.YearlySalaryAfterPerks;
			// A loyalty of exactly 25 still counts as unhappy.
			if (member.Loyalty <= 25f)
			{
				unhappyMembers.Add(member);
			}
		}
		foreach (BaseClass member in GuildManager.Instance.GetRoster(true))
		{
			// Only members whose location is PARTY are listed as injured.
			if (member.CurrentLocation == PlayerLocation.PARTY && member.HasInjuryThatRequiresTreatment())
			{
				injuredMembers.Add(member);
			}
		}
		// This warns when gold is below 125% of the summed yearly salaries; salaries totalling 800
		// give a threshold of 1000, so 999 gold warns. The tooltip quotes the unscaled total.
		if (GuildManager.Instance.Gold < (float)totalSalary * 1.25f)
		{
			LowFunds.gameObject.SetActive(true);
			LowFunds.SetTooltip("Your funds are running low. You need at least " + totalSalary + Utility.CoinAbbrev + " to cover the costs of paying your company contracts at the end of the year.");
		}
		else
		{
			LowFunds.gameObject.SetActive(false);
		}
		if (GuildManager.Instance.AreWeOverencumbered())
		{
			Overencumbered.gameObject.SetActive(true);
			Overencumbered.SetTooltip("You have too many items in storage. You will travel at 50% speed when over-encumbered.");
		}
		else
		{
			Overencumbered.gameObject.SetActive(false);
		}
		// The icon shows for 30 days after the last late payment, both ends included: a payment
		// missed on day 100 keeps it visible through day 130.
		if (WorldInfo.Instance.CurrentDaySinceStartOfTime - GuildManager.Instance.LastLatePayment <= 30)
		{
			LatePayment.gameObject.SetActive(true);
			LatePayment.SetTooltip("You recently were late on payments for your company contracts. You need at least " + totalSalary + Utility.CoinAbbrev + " to cover the costs. People will abandon you quickly if you continue to miss payments.");
		}
		else
		{
			LatePayment.gameObject.SetActive(false);
		}
		if (unhappyMembers.Count > 0)
		{
			string loyaltyText = "";
			for (int i = 0; i < unhappyMembers.Count; i++)
			{
				BaseClass member = unhappyMembers[i];
				// One line per unhappy member, name then loyalty, with a newline between lines but
				// none after the last.
				loyaltyText = loyaltyText + member.CharacterInfo.FirstLastName + " " + member.Loyalty + Utility.LoyaltyIcon;
				if (i < unhappyMembers.Count - 1)
				{
					loyaltyText += "\n";
				}
			}
			LowLoyalty.gameObject.SetActive(true);
			LowLoyalty.SetTooltip("The following company members are unhappy and might decide to leave if things don't improve.\n\n" + loyaltyText);
		}
		else
		{
			LowLoyalty.gameObject.SetActive(false);
		}
		// The whole roster from GetRoster(false) is counted, so a roster of 3 warns and a roster
		// of 4 does not.
		if (rosterCount < 4)
		{
			LowRosterCount.gameObject.SetActive(true);
			LowRosterCount.SetTooltip("Having less than 4 people in your company is risky. You should try and have enough to fill out an entire team and, ideally, a few to keep in reserves to cover for injured or fatigued teammates.");
		}
		else
		{
			LowRosterCount.gameObject.SetActive(false);
		}
		IList<CachedQuest> allActiveQuests = GuildManager.Instance.GetAllActiveQuests();
		string expiringText = "";
		for (int j = 0; j < allActiveQuests.Count; j++)
		{
			// A value of -1 is skipped explicitly; otherwise quests with fewer than 60 days left
			// are listed, so 59 shows and 60 does not.
			if (allActiveQuests[j].DaysUntilExpiring != -1 && allActiveQuests[j].DaysUntilExpiring < 60)
			{
				if (expiringText != "")
				{
					expiringText += "\n";
				}
				expiringText = expiringText + ScriptedSceneUiPanel.ParseText(allActiveQuests[j].Name, allActiveQuests[j]) + " " + LocalizationManager.GetTranslation("tio_DaysX", allActiveQuests[j].DaysUntilExpiring.ToString(), true, 0, true);
			}
		}
		if (expiringText != "")
		{
			MissionsExpiring.gameObject.SetActive(true);
			MissionsExpiring.SetTooltip("The following mission contracts will be expiring soon.\n\n" + expiringText);
		}
		else
		{
			MissionsExpiring.gameObject.SetActive(false);
		}
		if (injuredMembers.Count > 0)
		{
			string injuryText = "The following people need immediate medical attention or their injuries will worsen.";
			for (int k = 0; k < injuredMembers.Count; k++)
			{
				IList<BodyPartInjuryTier> injuries = injuredMembers[k].GetInjuries();
				injuryText = injuryText + "\n\n" + injuredMembers[k].CharacterInfo.FirstLastName;
				foreach (BodyPartInjuryTier injury in injuries)
				{
					// Only injuries with a positive DaysUntilInjuryWorsens are itemised, and the
					// figure shown subtracts the days already injured; worsens at 10 with 4 days
					// injured shows 6 days left.
					if (injury.DaysUntilInjuryWorsens > 0)
					{
						string translation = LocalizationManager.GetTranslation("tio_DaysX", (injury.DaysUntilInjuryWorsens - injury.NumDaysInjured).ToString());
						injuryText = injuryText + "\n" + injury.InjuryLabel + " : " + translation + " left";
					}
				}
			}
			CriticalInjuries.gameObject.SetActive(true);
			CriticalInjuries.SetTooltip(injuryText);
		}
		else
		{
			CriticalInjuries.gameObject.SetActive(false);
		}
	}

	public void NextTravelSpeedPressed()
	{
		// Cycles Normal to Fast to Extreme and back to Normal; any other value is left unchanged,
		// but the buttons are refreshed either way.
		switch (GuildManager.Instance.WorldTravelSpeed)
		{
		case WorldTravelSpeedAugment.Normal:
			GuildManager.Instance.WorldTravelSpeed = WorldTravelSpeedAugment.Fast;
			break;
		case WorldTravelSpeedAugment.Fast:
			GuildManager.Instance.WorldTravelSpeed = WorldTravelSpeedAugment.Extreme;
			break;
		case WorldTravelSpeedAugment.Extreme:
			GuildManager.Instance.WorldTravelSpeed = WorldTravelSpeedAugment.Normal;
			break;
		}
		UpdateTravelSpeedButton();
	}

	private void UpdateTravelSpeedButton()
	{
		// All three buttons are hidden first, so exactly one stays visible for the three known
		// speeds and none for any other value.
		TravelSpeedButton1.SetActive(false);
		TravelSpeedButton2.SetActive(false);
		TravelSpeedButton3.SetActive(false);
		switch (GuildManager.Instance.WorldTravelSpeed)
		{
		case WorldTravelSpeedAugment.Normal:
			TravelSpeedButton1.SetActive(true);
			break;
		case WorldTravelSpeedAugment.Fast:
			TravelSpeedButton2.SetActive(true);
			break;
		case WorldTravelSpeedAugment.Extreme:
			TravelSpeedButton3.SetActive(true);
			break;
		}
	}

	public void UpdateUiInfo()
	{
		UpdateTravelSpeedButton();
		CompanyRenownText.SetText(GuildManager.Instance.Upgrades.RenownPoints.ToString("N0"), "Total renown earned");
		CompanyRenownIconTooltip.SetTooltip("Total renown earned");
		CompanyPerkPointsText.SetText(GuildManager.Instance.Upgrades.PerkPoints.ToString(), "Company upgrade points");
		CompanyPerkIconTooltip.SetTooltip("Company upgrade points");
		// The roster text reads total/max (available); five members with a maximum of 8, three of
		// them available, show 5/8 (3).
		int availableCount = GuildManager.Instance.GetRoster(true).Count;
		CompanyRosterText.SetText(GuildManager.Instance.GetRoster(false).Count + "/" + GuildManager.Instance.MaxRosterSize + " (" + availableCount + Utility.CheckMarkCircleIcon + ")", availableCount + " people available for active duty");
		CompanyRosterIconTooltip.SetTooltip(availableCount + " people available for active duty");
		CityDetails currentCity = GuildManager.Instance.GetCurrentCity();
		string currentlyTravelingTo = WorldInfo.Instance.CurrentlyTravelingTo;
		// With no current city, both location texts are blanked, but the destination text's active
		// state is left as it was.
		if (currentCity != null)
		{
			CompanyLocationText.SetText(Utility.LocationIcon + " " + currentCity.CityNameDisplay + ", " + currentCity.kingdom.Name, "");
			// The destination shows only when the travel target is neither null nor empty.
			if (currentlyTravelingTo != null && currentlyTravelingTo != "")
			{
				CompanyDestinationText.gameObject.SetActive(true);
				CompanyDestinationText.SetText(Utility.DestinationIcon + " " + currentlyTravelingTo, "");
			}
			else
			{
				CompanyDestinationText.gameObject.SetActive(false);
			}
		}
		else
		{
			CompanyLocationText.SetText("", "");
			CompanyDestinationText.SetText("", "");
		}
		UpdateWarningIcons();
		// The tooltip states fixed month and year lengths of 30 and 120 days; string.Concat joins
		// the mixed strings and ints.
		DaysText.SetText(WorldInfo.Instance.GetMonthIcon() + LocalizationManager.GetTranslation("tio_DayX", WorldInfo.Instance.TotalDaysPlayed.ToString(), true) + "\n" + WorldInfo.Instance.GetDateString(false), string.Concat(new object[6]
		{
			WorldInfo.Instance.GetDateString(false),
			"\n\n",
			30,
			" days in a month\n",
			120,
			" days in a year"
		}));
		// Old event icons are destroyed before new ones are added; Unity's Destroy takes effect at
		// the end of the frame, so the old children still exist until then.
		foreach (Transform child in EventIcons)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		// Regional events show only outside the city view and are looked up by the current city's
		// UniqueId; events with an empty icon name are skipped.
		if (currentCity != null && !CityViewerController.Instance.IsInCity)
		{
			Dictionary<string, List<RegionalWorldEvent>> activeRegionalWorldEvents = WorldInfo.Instance.ActiveRegionalWorldEvents;
			List<RegionalWorldEvent> regionalEvents;
			if (activeRegionalWorldEvents.TryGetValue(currentCity.UniqueId, out regionalEvents))
			{
				foreach (RegionalWorldEvent regionalEvent in regionalEvents)
				{
					if (regionalEvent.EventData.EventIcon != "")
					{
						// Each icon is a rich-text sprite tag naming the event icon, with the
						// event description as its tooltip.
						UnityEngine.Object.Instantiate(EventIconPrefab, EventIcons).GetComponentInChildren<TextWithTooltip>().SetText("<sprite name=\"" + regionalEvent.EventData.EventIcon + "\">", regionalEvent.EventData.Description);
					}
				}
			}
		}
		// UpdateTooltips runs before the resize because it sets the coin text whose width is
		// measured below.
		UpdateTooltips();
		// The texts are forced to update before their preferredWidth is read below, so the widths
		// reflect the new text.
		CompanyCoinsText.ForceUpdate();
		CompanyRenownText.ForceUpdate();
		CompanyRosterText.ForceUpdate();
		CompanyLocationText.ForceUpdate();
		RectTransform coinsRect = CompanyCoinsText.transform.parent.GetComponent<RectTransform>();
		// Each text's parent panel is widened to the text's preferred width plus fixed padding of
		// 50, 40 or 20, and its height is kept.
		coinsRect.sizeDelta = new Vector2(CompanyCoinsText.preferredWidth + 50f, coinsRect.sizeDelta.y);
		RectTransform renownRect = CompanyRenownText.transform.parent.GetComponent<RectTransform>();
		renownRect.sizeDelta = new Vector2(CompanyRenownText.preferredWidth + 40f, renownRect.sizeDelta.y);
		RectTransform rosterRect = CompanyRosterText.transform.parent.GetComponent<RectTransform>();
		rosterRect.sizeDelta = new Vector2(CompanyRosterText.preferredWidth + 20f, rosterRect.sizeDelta.y);
		// Both HUD groups are rebuilt immediately so the resized panels are laid out in this
		// frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(LeftUiGroup);
		LayoutRebuilder.ForceRebuildLayoutImmediate(RightUiGroup);
	}

	public void UpdateTooltips()
	{
		string coinText = GuildManager.Instance.Gold.ToString("N0");
		int dailyUpkeepCost = GuildManager.Instance.GetDailyUpkeepCost();
		string labels = "";
		string values = "";
		labels += "Current Coin:\n";
		labels += "Daily Upkeep:\n";
		labels += "Salary Costs:\n";
		int totalSalary = 0;
		string salaryLabels = "";
		string salaryValues = "";
		// 999 marks that no salaried member has been found yet; the loop lowers it to the smallest
		// RemainingDaysUntilPayment.
		int nextPaymentDays = 999;
		int nextPaymentTotal = 0;
		// Members are sorted by days until payment, so the salary lines read soonest first.
		foreach (BaseClass member in GuildManager.Instance.GetRoster(false).OrderBy((BaseClass d) => d.Contract.RemainingDaysUntilPayment))
		{
			// Members without a positive base salary are left out of the totals and the lines.
			if (member.Contract.YearlySalaryBase > 0)
			{
				int yearlySalaryAfterPerks = member.Contract.YearlySalaryAfterPerks;
				totalSalary += yearlySalaryAfterPerks;
				salaryLabels = salaryLabels + member.CharacterInfo.FirstName + " (" + member.Contract.ContractMonthsRemainingDisplayShort + "):\n";
				salaryValues = salaryValues + member.Contract.RemainingDaysUntilPayment + "d " + Utility.CoinAbbrev + yearlySalaryAfterPerks + "\n";
				// Tracks the soonest due date and sums the salaries due on it: a strictly smaller
				// day count resets the sum, and an equal one adds to it. Due days 5, 5 and 12 with
				// salaries 100, 200 and 50 give 5 days and a total of 300.
				if (member.Contract.RemainingDaysUntilPayment <= nextPaymentDays)
				{
					if (member.Contract.RemainingDaysUntilPayment < nextPaymentDays)
					{
						nextPaymentTotal = 0;
					}
					nextPaymentDays = member.Contract.RemainingDaysUntilPayment;
					nextPaymentTotal += yearlySalaryAfterPerks;
				}
			}
		}
		values = values + Utility.CoinAbbrev + coinText + "\n";
		values = values + Utility.CoinAbbrev + dailyUpkeepCost + "\n";
		values = values + Utility.CoinAbbrev + totalSalary.ToString("N0") + "\n";
		values = values + "\n\n" + salaryValues;
		labels = labels + "\n\n" + salaryLabels;
		if (nextPaymentDays != 999)
		{
			// A due-day count of 0 is displayed as 120, the year length shown in the date tooltip.
			if (nextPaymentDays == 0)
			{
				nextPaymentDays = 120;
			}
			// Exactly one day uses the singular wording; every other count uses the plural form.
			if (nextPaymentDays == 1)
			{
				coinText += " <sprite name=div> " + Utility.SalaryIcon + " 1 Day (" + Utility.CoinAbbrev + nextPaymentTotal + ")";
			}
			else
			{
				coinText += " <sprite name=div> " + Utility.SalaryIcon + nextPaymentDays + " Days (" + Utility.CoinAbbrev + nextPaymentTotal + ")";
			}
		}
		// The labels and values columns are built with matching line counts, three summary lines,
		// a blank gap, then one line per salaried member, so each label lines up with its value.
		CompanyCoinsText.GetComponent<TextWithTooltip>().SetText(Utility.CoinBigAbbrev + coinText, labels, values, "Salaries Due", -90f);
	}

	public void OnWait()
	{
		// Camping is started through WorldInfo; this and the handlers below only forward to it and
		// do not refresh the HUD themselves.
		WorldInfo.Instance.StartCamping();
	}

	public void OnCountyBorder()
	{
		WorldInfo.Instance.WorldMap.ToggleBorderVisibility();
	}

	public void OnKingdomBorder()
	{
		WorldInfo.Instance.WorldMap.ToggleFactionRegions();
	}

	public void StopTravel()
	{
		WorldInfo.Instance.StopSim();
	}
}
