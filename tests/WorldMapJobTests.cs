/*
 * Drives the world map through typed lines given to Program.Do, and checks the outcome either in
 * the text that TypedLines.Screen returns or in the game's singletons (GuildManager, WorldInfo,
 * RealmSimManager). Each test first calls NewCompanyOnTheMap, which starts a company and presses
 * escape until no PrepareForDungeonScreen is left. Opens compares the canvas's objects before and
 * after a line to name the screens it added, then destroys them. Travel reads the day estimate
 * from an open travel pop-up, confirms through the shared Confirm path and waits out the journey,
 * so a destination must be clicked before it is called. Label turns a city's name-text line into
 * its label's path.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world map's jobs, from the start with typed lines: the HUD and hotkeys, the company's date and coin,
/// travel, rest, dungeon sites, faction holds, the map's other parts, month end and the world's events.</summary>
public class WorldMapJobTests
{
	/// <summary>A new company that skips the tutorial mission, on the world map with no screen open over it.</summary>
	static void NewCompanyOnTheMap()
	{
		NewCompany.Start(1, 1000);
		// The loop has no cap: it stops only when FindObjectOfType finds no prepare screen, so
		// each escape is counted on to close one.
		while (Object.FindObjectOfType<PrepareForDungeonScreen>() != null)
		{
			Program.Do("key escape", TextWriter.Null);
		}
	}

	/// <summary>
	/// Names the direct children of the object tagged UiBottom, in child order; an empty array
	/// means no screen is open there.
	/// </summary>
	static string[] UiBottom()
	{
		Transform bottom = GameObject.FindGameObjectWithTag("UiBottom").transform;
		return Enumerable.Range(0, bottom.childCount).Select(i => bottom.GetChild(i).name).ToArray();
	}

	/// <summary>Runs a line and names the screens it opened under the canvas; what it opened is closed again.</summary>
	static string Opens(string line)
	{
		Transform canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
		// GetComponentsInChildren also returns the canvas's own Transform, and by default it skips
		// inactive objects, so only active objects count as already there.
		var before = canvas.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToList();
		Program.Do(line, TextWriter.Null);
		// A new object counts only if its name ends in "(Clone)" and its parent existed before the
		// line ran, so just the outermost new screen is named: a PopupButton(Clone) inside a new
		// screen is dropped because its parent is new too.
		var opened = canvas.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.name.EndsWith("(Clone)") && !before.Contains(g) && before.Contains(g.transform.parent.gameObject)).ToList();
		// Unity's Object.Destroy takes effect at the end of the frame, so the frame run next is
		// what removes the screens before the following line is typed.
		opened.ForEach(Object.Destroy);
		EngineHost.RunFrame();
		// Yields "" when nothing opened, which is what the HUD loop asserts against.
		return string.Join(", ", opened.Select(g => g.name));
	}

	[Fact]
	public void EachHudEntryAndTheKeyItsTooltipNamesOpensItsScreenAndTheReputationScreenClosesByItsButton()
	{
		NewCompanyOnTheMap();
		// For these entries the test checks only that a click opens something, not which screen it
		// is.
		foreach (string entry in new[] { "CharacterSheet", "Inventory", "Storage", "GuildUpgrades", "Journal", "Reputation", "Codex", "OptionsMenu" })
		{
			Assert.NotEqual("", Opens("click Canvas/SystemUi/" + entry));
		}
		Assert.Equal("GuildManagementDetails(Clone)", Opens("key g"));
		Assert.Equal("GuildHistoryNew(Clone)", Opens("key h"));
		Assert.Equal("GuildPerkUpgradesScreen(Clone)", Opens("key u"));
		Assert.Equal("GuildReputationScreen(Clone)", Opens("key r"));
		Assert.Equal("Codex(Clone)", Opens("key o"));
		Assert.Equal("GuildStorageScreen(Clone)", Opens("key i"));
		Assert.Equal("QuestLog(Clone)", Opens("key j"));
		// Unlike Opens, Screen leaves the reputation screen open, so its close button is there for
		// the next click to use.
		Assert.Contains("Canvas/UiBottom/GuildReputationScreen(Clone)/CloseButton", TypedLines.Screen("key r"));
		Assert.DoesNotContain("GuildReputationScreen", TypedLines.Screen("click Canvas/UiBottom/GuildReputationScreen(Clone)/CloseButton"));
	}

	[Fact]
	public void TheRegionAndKingdomButtonsAndTheBordersKeyShowTheRegionsBordersOrTheHousesRegionsWithTheirLegend()
	{
		NewCompanyOnTheMap();
		const string Legend = "Canvas/MapUi/HouseMapLegend/Text: ■ House Arnhold / ■ House Veld";
		// The same button is clicked twice: the first click shows the houses' legend and the
		// second hides it again.
		Assert.Contains(Legend, TypedLines.Screen("click Canvas/WorldUi(Clone)/KingdomButtonTooltip"));
		Assert.DoesNotContain(Legend, TypedLines.Screen("click Canvas/WorldUi(Clone)/KingdomButtonTooltip"));
		Program.Do("click Canvas/WorldUi(Clone)/RegionButtonTooltip", TextWriter.Null);
		RegionBorder[] borders = Object.FindObjectsOfType<RegionBorder>();
		// The borders are gathered once here and checked again after the key, so the later
		// assertion looks at these same objects.
		Assert.Equal(7, borders.Count(b => b.Art.enabled));
		// The key goes on from the borders to the houses' regions, then to neither.
		Assert.Contains(Legend, TypedLines.Screen("key b"));
		Assert.DoesNotContain(borders, b => b.Art.enabled);
		Assert.DoesNotContain(Legend, TypedLines.Screen("key b"));
	}

	[Fact]
	public void TheMapShowsTheCompanysDateCoinAndPlaceAndADayLaterTheNewDateAndCoin()
	{
		NewCompanyOnTheMap();
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/WorldUi(Clone)/DaysText: Day 1 / ", screen);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyLocationText:  Andilon, Northern Hold", screen);
		Assert.Contains("/Text: Andilon\n", screen);
		// The expected coin uses the "N0" format (group separators, no decimals), read from
		// GuildManager at the time of the check.
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyCoinsText: " + GuildManager.Instance.Gold.ToString("N0") + " ", screen);
		Program.Do("key f5", TextWriter.Null);
		Program.Do("giveCoin 100", TextWriter.Null);
		screen = TypedLines.Screen();
		Assert.Contains("Canvas/WorldUi(Clone)/DaysText: Day 2 / ", screen);
		// Gold is read again after the day and the gift, so the test expects the display to match
		// whatever both changed together rather than the old sum plus 100.
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyCoinsText: " + GuildManager.Instance.Gold.ToString("N0") + " ", screen);
	}

	/// <summary>
	/// The confirm button of the travel pop-up, shared by the travel tests and by Travel.
	/// </summary>
	const string Confirm = "click Canvas/UiBottom/TravelConfirmPop(Clone)/Tsr/Content/PopupButton(Clone)";

	[Fact]
	public void TheCompanyTravelsThroughTheConfirmPopUpStopsMidwayAndArrivesAtAnotherCity()
	{
		NewCompanyOnTheMap();
		Program.Do("click PathNodes/Fenwick", TextWriter.Null);
		Assert.Contains("Canvas/UiBottom/TravelConfirmPop(Clone)/Panel/Text: Travel to Fenwick? The journey takes about ", TypedLines.Screen());
		Program.Do(Confirm, TextWriter.Null);
		Assert.True(WorldInfo.Instance.IsSimRunning);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyDestinationText:  Fenwick", TypedLines.Screen());
		// Stopping the simulation mid-journey should leave the date past day 1.
		Program.Do("key n", TextWriter.Null);
		Assert.False(WorldInfo.Instance.IsSimRunning);
		float stoppedOn = WorldInfo.Instance.TotalDaysPlayed;
		Assert.True(stoppedOn > 1);
		// stoppedOn is a float joined by its default formatting, so a whole day of 3 gives "Day 3
		// /"; the check relies on the display showing the same text.
		Assert.Contains("DaysText: Day " + stoppedOn + " /", TypedLines.Screen());

		Program.Do("click PathNodes/Graveswood", TextWriter.Null);
		Program.Do(Confirm, TextWriter.Null);
		Program.Do("wait 600", TextWriter.Null);
		// The company arrives: the town's hub opens; the place shows from the next day.
		Assert.Contains("Canvas/MapUi/TownHubScreen(Clone)/CityNameText: Graveswood", TypedLines.Screen());
		Assert.Equal("graveswood", GuildManager.Instance.GetCurrentCity().UniqueId);
		// One more day is simulated because the place text changes only from the next day.
		Program.Do("key f5", TextWriter.Null);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyLocationText:  Graveswood, Northern Hold", TypedLines.Screen());
		Assert.True(WorldInfo.Instance.TotalDaysPlayed > stoppedOn);
		// After arriving, nothing may remain under UiBottom, the travel pop-up included.
		Assert.Empty(UiBottom());
	}

	[Fact]
	public void TheCompanyRestsOnTheMapADayPassesAndFatigueHealsButNotWhileAScreenIsOpen()
	{
		NewCompanyOnTheMap();
		Program.Do("giveFatigue", TextWriter.Null);
		// The fatigue total is taken before resting so that the one-day rest can be shown to lower
		// it.
		int fatigue = GuildManager.Instance.GetRoster(true).Sum(c => c.FatigueDays);
		Program.Do("key v", TextWriter.Null);
		Assert.Contains("Canvas/RestingPopup(Clone)/Panel/Text: Choose how many days to make camp and rest.", TypedLines.Screen());
		// The pop-up's default choice rests a single day, so the date moves from Day 1 to Day 2.
		Program.Do("click Canvas/RestingPopup(Clone)/Tsr/Content/PopupButton(Clone)", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("DaysText: Day 2 /", screen);
		Assert.DoesNotContain("RestingPopup", screen);
		Assert.True(GuildManager.Instance.GetRoster(true).Sum(c => c.FatigueDays) < fatigue);

		// With the company's history open (it holds the keys), the camp button refuses.
		Program.Do("key h", TextWriter.Null);
		// The company's history is still open from key h, so the camp button is refused.
		Program.Do("click Canvas/WorldUi(Clone)/CampButtonTooltip", TextWriter.Null);
		Assert.Contains("Cannot Rest Right Now", TypedLines.Screen());
	}

	[Fact]
	public void ARestOfThreeDaysChosenInTheCampPopUpMovesTheDateByThreeDays()
	{
		NewCompanyOnTheMap();
		const string popup = "click Canvas/RestingPopup(Clone)/";
		// The daily upkeep is read before resting, since resting can change what it costs.
		int perDay = GuildManager.Instance.GetDailyUpkeepCost();
		Program.Do("key v", TextWriter.Null);
		// Both clicks run before the screen is read: the first opens the dropdown and the second
		// picks Item 2, which the assertion expects to show as "3 Days".
		string chosen = TypedLines.Screen(popup + "DaysToWaitSelector", popup + "DaysToWaitSelector/Dropdown List/Item 2");
		Assert.Contains("Canvas/RestingPopup(Clone)/DaysToWaitSelector: 3 Days", chosen);
		// The cost is three days of upkeep, e.g. an upkeep of 20 gives "Cost: 60 ".
		Assert.Contains("mLowerText: Cost: " + 3 * perDay + " ", chosen);
		// Day 1 plus a three-day rest gives Day 4.
		Assert.Contains("DaysText: Day 4 /", TypedLines.Screen(popup + "Tsr/Content/PopupButton(Clone)"));
	}

	[Fact]
	public void CtrlF5OnTheMapSimulatesADayForEachFrameItIsHeldBesidesThePressOfF5()
	{
		NewCompanyOnTheMap();
		// From Day 1, one ctrl+f5 line reaches Day 3: one day for the F5 press and one for the
		// held frame.
		Assert.Contains("DaysText: Day 3 /", TypedLines.Screen("key ctrl+f5"));
	}

	[Fact]
	public void AContractsDungeonSiteShowsOnTheMapTheQuestLogShowsItAndTravellingThereOpensThePrepareScreenOnce()
	{
		NewCompanyOnTheMap();
		Assert.Empty(Object.FindObjectsOfType<PrepareForDungeonScreen>());
		// The roster count is kept so that leaving the prepare screen with escape can be shown to
		// leave it unchanged.
		int roster = GuildManager.Instance.GetRoster(false).Count;
		Program.Do("runEvent SE.ContractCellarRatsIntro", TextWriter.Null);
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		// The reply's own choice closes the event.
		Program.Do("key 1", TextWriter.Null);
		Assert.Equal("andilon_undercity", GuildManager.Instance.GetActiveQuestByNodeName("Quest.ContractCellarRats").DungeonLocation);
		Assert.Contains("WorldMap/mActiveDungeons/andilon_undercity", TypedLines.Screen());
		// The quest log's destination button shows the contract's site: the camera goes there.
		Vector3 site = GameObject.Find("andilon_undercity").transform.position;
		// Casting to Vector2 drops z, so only the map position is compared and the camera's depth
		// is ignored.
		Assert.NotEqual((Vector2)site, (Vector2)Camera.main.transform.position);
		// Opens the quest log, opens the contract's title in the second category, presses the
		// destination button, then closes the log.
		foreach (string line in new[] { "key j", "click Canvas/UiBottom/QuestLog(Clone)/ContentTransform/QuestCategoryDropDown(Clone)#2/QuestRectContainer/QuestTitle(Clone)",
			"click Canvas/UiBottom/QuestLog(Clone)/mDestinationButton", "click Canvas/UiBottom/QuestLog(Clone)/CloseButton" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Equal((Vector2)site, (Vector2)Camera.main.transform.position);

		Program.Do("click WorldMap/mActiveDungeons/andilon_undercity", TextWriter.Null);
		// The site is on the graph: the way is the few steps from the town, not a detour by the road.
		Assert.Contains("Canvas/UiBottom/TravelConfirmPop(Clone)/Panel/Text: Travel to the crypt under Andilon? The journey takes about 1 days.", TypedLines.Screen());
		Program.Do(Confirm, TextWriter.Null);
		Program.Do("wait 300", TextWriter.Null);
		// Exactly one prepare screen must open on arrival, not one for each frame spent at the
		// site.
		Assert.Single(Object.FindObjectsOfType<PrepareForDungeonScreen>());
		Assert.Contains("PrepareForDungeonScreen(Clone)/SelectPartyScreen/QuestNameText: Rats in the Cellar", TypedLines.Screen());
		Program.Do("key escape", TextWriter.Null);
		Assert.Empty(Object.FindObjectsOfType<PrepareForDungeonScreen>());
		Assert.Equal(roster, GuildManager.Instance.GetRoster(false).Count);
	}

	[Fact]
	public void AFactionHoldsLabelShowsItsNameAndTheVanguardsHoldAnswersWithTheAdvisorUntilTheVanguardSendsWordThenItsHubOpens()
	{
		NewCompanyOnTheMap();
		// Only the start and end of the line are fixed, so the label's path between them may vary.
		Assert.Contains(TypedLines.Screen().Split('\n'), l => l.StartsWith("Canvas/UiTop/FactionOverheadText(Clone)") && l.EndsWith("/Text: Vanguard Keep"));
		Program.Do("click PathNodes/vanguard", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/UiBlocker/AdvisorMessage(Clone)/Text: We should attend to our own affairs before visiting the Vanguard.", screen);
		Assert.Contains("Canvas/UiBlocker/AdvisorMessage(Clone)/Button0/Text: That's a good idea.", screen);
		Program.Do("click Canvas/UiBlocker/AdvisorMessage(Clone)/Button0", TextWriter.Null);
		Assert.DoesNotContain("AdvisorMessage", TypedLines.Screen());

		// The prologue's contract turned in, the company leaves the town: the Vanguard sends word.
		screen = TypedLines.Screen("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "key 1", "key escape",
			"click Canvas/UiTop/InTownHubScreen(Clone)/ExitButton", "click Canvas/UiBlocker/AdvisorMessage(Clone)/Button1");
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Word from the Vanguard", screen);
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		Program.Do("click PathNodes/vanguard", TextWriter.Null);
		// Travel reads the pop-up that the click on the hold opened.
		Travel();
		// The extra wait lets the arrival's event show before the screen is read.
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Vanguard Keep", TypedLines.Screen("wait"));
		screen = TypedLines.Screen("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText");
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Header: Vanguard Keep", screen);
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Text: Welcome! I don't currently have any work for you", screen);
	}

	/// <summary>Confirms the travel pop-up, whose text gives the days the journey takes, and travels until the company
	/// arrives; returns the days that the pop-up gave and the days taken.</summary>
	static (int estimate, int taken) Travel()
	{
		// First throws if no travel pop-up line is on screen, so a destination must have been
		// clicked before.
		string text = TypedLines.Screen().Split('\n').First(l => l.StartsWith("Canvas/UiBottom/TravelConfirmPop(Clone)/Panel/Text: "));
		// Takes the first space-separated word after "takes about ", e.g. "takes about 1 days."
		// gives "1"; int.Parse throws if that word is not a whole number.
		int estimate = int.Parse(text.Substring(text.IndexOf("takes about ") + "takes about ".Length).Split(' ')[0]);
		float start = WorldInfo.Instance.TotalDaysPlayed;
		Program.Do(Confirm, TextWriter.Null);
		// Polls in steps of "wait 100" until the map reports that travel has ended.
		while (WorldInfo.Instance.WorldMap.IsTraveling)
		{
			Program.Do("wait 100", TextWriter.Null);
		}
		// The float difference is truncated, so 3.7 days taken counts as 3.
		return (estimate, (int)(WorldInfo.Instance.TotalDaysPlayed - start));
	}

	[Fact]
	public void AWaypointOnTheRoadLeadsToItsEventAndTheRevealedDragateRuinsAreReachedInTheDaysEstimated()
	{
		NewCompanyOnTheMap();
		Program.Do("revealDragate", TextWriter.Null);
		Program.Do("wait 900", TextWriter.Null);
		Assert.True(RealmSimManager.Instance.GetKingdom("Dragate").IsVisible);
		Program.Do("click PathNodes/dragatedungeon", TextWriter.Null);
		var (estimate, taken) = Travel();
		// Truncation lets the days taken fall one short of the estimate: an estimate of 4 accepts
		// 3 or 4.
		Assert.InRange(taken, estimate - 1, estimate);
		Assert.Equal(GameObject.Find("dragatedungeon").transform.position, WorldInfo.Instance.PlayerMapIconTransform.position);

		// From the ruins, off the road, to a waypoint on it.
		Program.Do("AddWayPointBetweenCities andilon sarhold SE.WorldMapPeddler wp middle", TextWriter.Null);
		Program.Do("click Map/WorldMap/DynamicDestination(Clone)", TextWriter.Null);
		(estimate, taken) = Travel();
		Assert.InRange(taken, estimate - 1, estimate);
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: A Peddler on the Road", TypedLines.Screen());
	}

	[Fact]
	public void TheWorldEventsTourShowsTheTravelEventsAndTheGameGoesOn()
	{
		NewCompanyOnTheMap();
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: A Peddler on the Road", TypedLines.Screen("doWorldEventsTour"));
		// The event window is kept before the click so that its closing can be checked after.
		GameObject shown = GameObject.Find("ScriptedEventUi(Clone)");
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		// The choice closes the event, and the tour goes on to its next: the only travel event, again.
		Assert.True(shown == null);
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: A Peddler on the Road", TypedLines.Screen());
	}

	/// <summary>The label of a city on the map: the path of the label whose name text is the city's.</summary>
	static string Label(string screen, string city)
	{
		// First throws if no line ends with the city's name text and takes the first match if
		// several do.
		string line = screen.Split('\n').First(l => l.EndsWith("/Text: " + city));
		// Cuts the "/Text: city" suffix off, leaving the path of the label that owns the text.
		return line.Substring(0, line.Length - ("/Text: " + city).Length);
	}

	[Fact]
	public void ACitysLabelShowsItsNewContractsAndItsWorldEventsWhenThePointerComesOverIt()
	{
		NewCompanyOnTheMap();
		Program.Do("key f5", TextWriter.Null);
		// Picks the first city other than the company's own that has a contract after the day
		// passed.
		CityDetails city = RealmSimManager.Instance.GetCities().First(c => c.NumQuestsAvailable > 0 && c != GuildManager.Instance.GetCurrentCity());
		string label = Label(TypedLines.Screen(), city.CityNameDisplay);
		// Before the pointer comes over the label, it shows no contracts.
		Assert.Contains(label + "/Contracts: Contracts Available: 0\n", TypedLines.Screen());
		Program.Do("click PathNodes/" + city.CityNameDisplay, TextWriter.Null);
		Assert.Contains(label + "/Contracts: Contracts Available: " + city.NumQuestsAvailable + "\n", TypedLines.Screen());
		Program.Do("click Canvas/UiBottom/TravelConfirmPop(Clone)/Tsr/Content/PopupButton(Clone)#3", TextWriter.Null);

		// The realm's first regional event comes 25 to 27 days in; its icon (if its kind has one) joins the label.
		while (!WorldInfo.Instance.ActiveRegionalWorldEvents.Values.Any(l => l.Count > 0))
		{
			Program.Do("key f5", TextWriter.Null);
		}
		string place = WorldInfo.Instance.ActiveRegionalWorldEvents.First(kv => kv.Value.Count > 0).Key;
		// Only events whose kind has a non-empty icon add one to the label.
		int icons = WorldInfo.Instance.ActiveRegionalWorldEvents[place].Count(e => e.EventData.EventIcon != "");
		string name = RealmSimManager.Instance.GetCityDetails(place).CityNameDisplay;
		label = Label(TypedLines.Screen(), name);
		Program.Do("click PathNodes/" + name, TextWriter.Null);
		string screen = TypedLines.Screen();
		// Each icon adds " / ", so two icons expect "EventIcons:  /  / "; with none, a bare
		// "EventIcons: " line must be absent.
		Assert.Equal(icons > 0, screen.Contains(label + "/EventIcons: " + string.Concat(Enumerable.Repeat(" / ", icons)) + "\n"));
		Assert.Contains(label + "/Contracts: Contracts Available: " + RealmSimManager.Instance.GetCityDetails(place).NumQuestsAvailable + "\n", screen);
	}

	[Fact]
	public void TheMonthEndsAfterItsLastDayAndItsReportIsFiled()
	{
		NewCompanyOnTheMap();
		// A new company has filed no monthly report yet.
		Assert.Null(GuildManager.Instance.GetLatestMonthlyReport());
		// Days 18 to 30 make 13 presses, taking Day 1 to Day 14 across the month's end.
		for (int day = 18; day <= 30; day++)
		{
			Program.Do("key f5", TextWriter.Null);
		}
		Assert.Contains("DaysText: Day 14 / 1st of Harvestmoon, year 386", TypedLines.Screen());
		GuildMonthlyReportData report = GuildManager.Instance.GetLatestMonthlyReport();
		Assert.NotNull(report);
		Assert.Equal(0, report.QuestsCompleted);
		Assert.Equal("We have no battlemaster. A good one would train our people.", report.BattlemasterSuggestion);
		Assert.NotEqual("", report.AdviserSuggestion);
	}
}
