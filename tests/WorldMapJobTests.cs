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
		while (Object.FindObjectOfType<PrepareForDungeonScreen>() != null)
		{
			Program.Do("key escape", TextWriter.Null);
		}
	}

	static string[] UiBottom()
	{
		Transform bottom = GameObject.FindGameObjectWithTag("UiBottom").transform;
		return Enumerable.Range(0, bottom.childCount).Select(i => bottom.GetChild(i).name).ToArray();
	}

	/// <summary>Runs a line and tells whether it opened a screen under the canvas; what it opened is closed again.</summary>
	static bool Opens(string line)
	{
		Transform canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
		var before = canvas.GetComponentsInChildren<Transform>().Select(t => t.gameObject).ToList();
		Program.Do(line, TextWriter.Null);
		var opened = canvas.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.name.EndsWith("(Clone)") && !before.Contains(g) && before.Contains(g.transform.parent.gameObject)).ToList();
		opened.ForEach(Object.Destroy);
		EngineHost.RunFrame();
		return opened.Count > 0;
	}

	[Fact]
	public void EachHudEntryAndHotkeyOfTheMapOpensItsScreen()
	{
		NewCompanyOnTheMap();
		foreach (string entry in new[] { "CharacterSheet", "Inventory", "Storage", "GuildUpgrades", "Journal", "Reputation", "Codex", "OptionsMenu" })
		{
			Assert.True(Opens("click Canvas/SystemUi/" + entry), entry);
		}
		foreach (string key in new[] { "k", "h", "u", "p", "b", "i", "j" })
		{
			Assert.True(Opens("key " + key), key);
		}
	}

	[Fact]
	public void TheMapShowsTheCompanysDateCoinAndPlaceAndADayLaterTheNewDateAndCoin()
	{
		NewCompanyOnTheMap();
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/WorldUi(Clone)/DaysText: Day 1 / ", screen);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyLocationText:  Andilon, Northern Hold", screen);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyCoinsText: " + GuildManager.Instance.Gold.ToString("N0") + " ", screen);
		Program.Do("key f5", TextWriter.Null);
		Program.Do("giveCoin 100", TextWriter.Null);
		screen = TypedLines.Screen();
		Assert.Contains("Canvas/WorldUi(Clone)/DaysText: Day 2 / ", screen);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyCoinsText: " + GuildManager.Instance.Gold.ToString("N0") + " ", screen);
	}

	const string Confirm = "click Canvas/UiBottom/TravelConfirmPop(Clone)/Tsr/Content/PopupButton(Clone)";

	[Fact]
	public void TheCompanyTravelsThroughTheConfirmPopUpStopsMidwayAndArrivesAtAnotherCity()
	{
		NewCompanyOnTheMap();
		Program.Do("click PathNodes/fenwick", TextWriter.Null);
		Assert.Contains("Canvas/UiBottom/TravelConfirmPop(Clone)/Panel/Text: Travel to Fenwick? The journey takes about ", TypedLines.Screen());
		Program.Do(Confirm, TextWriter.Null);
		Assert.True(WorldInfo.Instance.IsSimRunning);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyDestinationText:  fenwick", TypedLines.Screen());
		Program.Do("key n", TextWriter.Null);
		Assert.False(WorldInfo.Instance.IsSimRunning);
		float stoppedOn = WorldInfo.Instance.TotalDaysPlayed;
		Assert.True(stoppedOn > 1);
		Assert.Contains("DaysText: Day " + stoppedOn + " /", TypedLines.Screen());

		Program.Do("click PathNodes/graveswood", TextWriter.Null);
		Program.Do(Confirm, TextWriter.Null);
		Program.Do("wait 600", TextWriter.Null);
		// The company arrives: the town's hub opens; the place shows from the next day.
		Assert.Contains("Canvas/MapUi/TownHubScreen(Clone)/CityNameText: Graveswood", TypedLines.Screen());
		Assert.Equal("graveswood", GuildManager.Instance.GetCurrentCity().UniqueId);
		Program.Do("key f5", TextWriter.Null);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyLocationText:  Graveswood, Northern Hold", TypedLines.Screen());
		Assert.True(WorldInfo.Instance.TotalDaysPlayed > stoppedOn);
		Assert.Empty(UiBottom());
	}

	[Fact]
	public void TheCompanyRestsOnTheMapADayPassesAndFatigueHealsButNotWhileAScreenIsOpen()
	{
		NewCompanyOnTheMap();
		Program.Do("giveFatigue", TextWriter.Null);
		int fatigue = GuildManager.Instance.GetRoster(true).Sum(c => c.FatigueDays);
		Program.Do("key v", TextWriter.Null);
		Assert.Contains("Canvas/RestingPopup(Clone)/Panel/Text: Choose how many days to make camp and rest.", TypedLines.Screen());
		Program.Do("click Canvas/RestingPopup(Clone)/Tsr/Content/PopupButton(Clone)", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("DaysText: Day 2 /", screen);
		Assert.DoesNotContain("RestingPopup", screen);
		Assert.True(GuildManager.Instance.GetRoster(true).Sum(c => c.FatigueDays) < fatigue);

		// With the company's history open (it holds the keys), the camp button refuses.
		Program.Do("key h", TextWriter.Null);
		Program.Do("click Canvas/WorldUi(Clone)/CampButtonTooltip", TextWriter.Null);
		Assert.Contains("Cannot Rest Right Now", TypedLines.Screen());
	}

	[Fact]
	public void AContractsDungeonSiteShowsOnTheMapAndTravellingThereOpensThePrepareScreenOnce()
	{
		NewCompanyOnTheMap();
		Assert.Empty(Object.FindObjectsOfType<PrepareForDungeonScreen>());
		int roster = GuildManager.Instance.GetRoster(false).Count;
		Program.Do("runEvent SE.ContractCellarRatsIntro", TextWriter.Null);
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		// The reply's own choice closes the event.
		Program.Do("key 1", TextWriter.Null);
		Assert.Equal("andilon_undercity", GuildManager.Instance.GetActiveQuestByNodeName("Quest.ContractCellarRats").DungeonLocation);
		Assert.Contains("WorldMap/mActiveDungeons/andilon_undercity", TypedLines.Screen());

		Program.Do("click WorldMap/mActiveDungeons/andilon_undercity", TextWriter.Null);
		Assert.Contains("Canvas/UiBottom/TravelConfirmPop(Clone)/Panel/Text: Travel to the crypt under Andilon?", TypedLines.Screen());
		Program.Do(Confirm, TextWriter.Null);
		Program.Do("wait 300", TextWriter.Null);
		Assert.Single(Object.FindObjectsOfType<PrepareForDungeonScreen>());
		Assert.Contains("PrepareForDungeonScreen(Clone)/SelectPartyScreen/QuestNameText: Rats in the Cellar", TypedLines.Screen());
		Program.Do("key escape", TextWriter.Null);
		Assert.Empty(Object.FindObjectsOfType<PrepareForDungeonScreen>());
		Assert.Equal(roster, GuildManager.Instance.GetRoster(false).Count);
	}

	[Fact]
	public void AFactionHoldAnswersWithTheAdvisorsMessageWhichItsButtonCloses()
	{
		NewCompanyOnTheMap();
		Program.Do("click PathNodes/vanguard", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/UiBlocker/AdvisorMessage(Clone)/Text: We should attend to our own affairs before visiting the Vanguard.", screen);
		Assert.Contains("Canvas/UiBlocker/AdvisorMessage(Clone)/Button0/Text: That's a good idea.", screen);
		Program.Do("click Canvas/UiBlocker/AdvisorMessage(Clone)/Button0", TextWriter.Null);
		Assert.DoesNotContain("AdvisorMessage", TypedLines.Screen());
	}

	[Fact]
	public void DragateIsRevealedAndEventsArePlacedOnTheRoadBetweenTwoCities()
	{
		NewCompanyOnTheMap();
		Program.Do("revealDragate", TextWriter.Null);
		Program.Do("wait 900", TextWriter.Null);
		Assert.True(RealmSimManager.Instance.GetKingdom("Dragate").IsVisible);
		Assert.False(WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera);

		Program.Do("AddWayPointBetweenCities andilon veldmar SE.Test1,SE.Test2 wp none", TextWriter.Null);
		Assert.Equal(2, WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes.Count);
		Assert.True(WorldInfo.Instance.WorldMap.gameObject.activeInHierarchy);
		Assert.Contains("Map/WorldMap/DynamicDestination(Clone)", TypedLines.Screen());
	}

	[Fact]
	public void TheWorldEventsTourShowsTheTravelEventsAndTheGameGoesOn()
	{
		NewCompanyOnTheMap();
		Assert.True(Program.Do("doWorldEventsTour", TextWriter.Null));
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: A Peddler on the Road", TypedLines.Screen());
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		Assert.True(Program.Do("wait 60", TextWriter.Null));
	}

	/// <summary>The label of a city on the map: the path of the label whose name text is the city's.</summary>
	static string Label(string screen, string city)
	{
		string line = screen.Split('\n').First(l => l.EndsWith("/Text: " + city));
		return line.Substring(0, line.Length - ("/Text: " + city).Length);
	}

	[Fact]
	public void ACitysLabelShowsItsNewContractsAndItsWorldEventsWhenThePointerComesOverIt()
	{
		NewCompanyOnTheMap();
		Program.Do("key f5", TextWriter.Null);
		CityDetails city = RealmSimManager.Instance.GetCities().First(c => c.NumQuestsAvailable > 0 && c != GuildManager.Instance.GetCurrentCity());
		string label = Label(TypedLines.Screen(), city.UniqueId);
		Assert.Contains(label + "/Contracts: Contracts Available: 0\n", TypedLines.Screen());
		Program.Do("click PathNodes/" + city.UniqueId, TextWriter.Null);
		Assert.Contains(label + "/Contracts: Contracts Available: " + city.NumQuestsAvailable + "\n", TypedLines.Screen());
		Program.Do("click Canvas/UiBottom/TravelConfirmPop(Clone)/Tsr/Content/PopupButton(Clone)#3", TextWriter.Null);

		// The realm's first regional event comes 25 to 27 days in; its icon (if its kind has one) joins the label.
		while (!WorldInfo.Instance.ActiveRegionalWorldEvents.Values.Any(l => l.Count > 0))
		{
			Program.Do("key f5", TextWriter.Null);
		}
		string place = WorldInfo.Instance.ActiveRegionalWorldEvents.First(kv => kv.Value.Count > 0).Key;
		int icons = WorldInfo.Instance.ActiveRegionalWorldEvents[place].Count(e => e.EventData.EventIcon != "");
		label = Label(TypedLines.Screen(), place);
		Program.Do("click PathNodes/" + place, TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Equal(icons > 0, screen.Contains(label + "/EventIcons: " + string.Concat(Enumerable.Repeat(" / ", icons)) + "\n"));
		Assert.Contains(label + "/Contracts: Contracts Available: " + RealmSimManager.Instance.GetCityDetails(place).NumQuestsAvailable + "\n", screen);
	}

	[Fact]
	public void TheMonthEndsAfterItsLastDayAndItsReportIsFiled()
	{
		NewCompanyOnTheMap();
		Assert.Null(GuildManager.Instance.GetLatestMonthlyReport());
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
