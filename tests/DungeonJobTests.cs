using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TIO.Quests;
using Xunit;

public class DungeonJobTests
{
	static void NewGameWithThePrologue()
	{
		NewCompany.Start(0, 1000);
	}

	[Fact]
	public void GiveTimeModShowsTheTimeModPopupWhoseConfirmSendsTheModToTheTimeMeter()
	{
		NewGameWithThePrologue();
		string screen = TypedLines.Screen("giveTimeMod 2");
		Assert.Contains("TimeModUnlock(Clone)/NameText: Wandering Foes", screen);
		Program.Do("click Canvas/UiBlocker/TimeModUnlock(Clone)/ConfirmButton", TextWriter.Null);
		screen = TypedLines.Screen();
		Assert.DoesNotContain("TimeModUnlock", screen);
		Assert.True(TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.RANDOM_ENCOUNTER));
	}

	[Fact]
	public void TheFloorsEventsDoTheirPartAShrineHealsATrapHurtsACacheAndALockOpenedWithToolsKeepsTheKeyThatTheLockedStrongboxUsesUp()
	{
		NewGameWithThePrologue();
		string choice = "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice";
		BaseClass hurt = PartyManager.Instance.GetCurrentParty()[0];
		Program.Do("setPartyHp 0 10", TextWriter.Null);
		Program.Do("runEvent SE.DungeonMossyShrine", TextWriter.Null);
		Program.Do(choice + "0/mText", TextWriter.Null);
		Program.Do(choice + "0#2/mText", TextWriter.Null);
		Assert.Equal("restoreHp", Assert.Single(PartyManager.Instance.ActiveShrineEffects));
		Assert.True(hurt.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 10);

		float hp = TypedLines.PartyHealth();
		Program.Do("runEvent SE.DungeonTripwire", TextWriter.Null);
		Program.Do(choice + "1/mText", TextWriter.Null);
		Assert.True(TypedLines.PartyHealth() < hp);

		Program.Do("runEvent SE.DungeonHiddenCache", TextWriter.Null);
		Assert.NotNull(PartyManager.Instance.GetItemFromInventory("tio_bandage"));
		Program.Do("key 1", TextWriter.Null);

		// A lock opened with tools leaves the key; one opened with the key uses it up.
		Program.Do("giveItem tio_DungeonKey", TextWriter.Null);
		Program.Do("giveItem tio_tools", TextWriter.Null);
		Program.Do("runEvent SE.Lock.DungeonIronChest", TextWriter.Null);
		Assert.Contains("The lid creaks open.", TypedLines.Screen(choice + "0/ToolsButton"));
		Assert.NotNull(PartyManager.Instance.GetItemFromInventory("tio_DungeonKey"));
		Program.Do("key 1", TextWriter.Null);
		Program.Do("runEvent SE.Lock.DungeonStrongbox", TextWriter.Null);
		Program.Do(choice + "0/KeyButton", TextWriter.Null);
		Assert.Equal("true", QuestAndDialogueLoader.Instance.GetVariable("$DungeonStrongboxOpened").ToLowerInvariant());
		Assert.Null(PartyManager.Instance.GetItemFromInventory("tio_DungeonKey"));
	}

	/// <summary>The map's tiles in the level's order: the third is the entrance, the fourth the next room on the way.</summary>
	const string NextRoom = "click MapGrid/MapTileNormal(Clone)#4";

	/// <summary>The party's provisions and finds, each stack counted by its size.</summary>
	static int ItemsCarried() => PartyManager.Instance.InventoryItems.Sum(item => item.itenCount);

	[Fact]
	public void ThePrologueFloorsEventsAreMetByWalkingPastItsFirstFight()
	{
		NewGameWithThePrologue();
		const string Tile = "click MapGrid/MapTileNormal(Clone)#";
		const string Choice = "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice";
		// The side room off the first fight's room (the first tile) holds one of the floor's repeatable events, drawn at random.
		TioDungeonTile side = GameObject.Find("MapGrid").GetComponentsInChildren<TioDungeonTile>()[0];
		ScriptedEventObject sideEvent = ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(side.TileObject.scriptedEventName);
		Program.Do(NextRoom, TextWriter.Null);
		TypedLines.WinTheFight();
		Program.Do("key f", TextWriter.Null);
		int items = ItemsCarried();
		string screen = TypedLines.Screen(Tile + "1");
		switch (sideEvent.EventIcon)
		{
			case TileEventIcon.Shrine:
				// A prayer offers the shrine's own blessing (its ShrineData) and two unknown ones; the first is taken.
				Assert.Contains("/TextChoice0#2/mText: Grants ", TypedLines.Screen(Choice + "0/mText"));
				Program.Do(Choice + "0#2/mText", TextWriter.Null);
				Assert.Single(PartyManager.Instance.ActiveShrineEffects);
				break;
			case TileEventIcon.LootLocked:
				// The locked strongbox's choice is taken by blasting it open (its loot is rolled: coin, provisions, or scrap,
				// enchantments and gear for the company's stores).
				Assert.Contains(Choice.Substring(6) + "0/BlastButton", screen);
				Program.Do(Choice + "0/BlastButton", TextWriter.Null);
				Assert.Equal("true", TIO.Quests.QuestAndDialogueLoader.Instance.GetVariable("$DungeonStrongboxOpened"));
				break;
			default:
				// Another event shows its title and choices (the first is taken), or gives its find at once.
				Assert.True(screen.Contains("ScriptedEventUi(Clone)/HeaderText: " + sideEvent.EventTitle) || ItemsCarried() > items, sideEvent.EventNameId + "\n" + screen);
				Program.Do(Choice + "0/mText", TextWriter.Null);
				break;
		}
		// An outcome's last line stays on screen with its choice to move on.
		if (TypedLines.Screen().Contains("/mText: Move on."))
		{
			Program.Do("key 1", TextWriter.Null);
		}
		Assert.DoesNotContain("ScriptedEventUi", TypedLines.Screen());
		// The side room, visited again, holds nothing more: its event is finished.
		items = ItemsCarried();
		int coin = PartyManager.Instance.CoinOnHand;
		Assert.DoesNotContain("ScriptedEventUi", TypedLines.Screen(NextRoom, Tile + "1"));
		Assert.Equal(items, ItemsCarried());
		Assert.Equal(coin, PartyManager.Instance.CoinOnHand);
		Assert.True(PartyManager.Instance.ActiveShrineEffects.Count < 2);
		// Rubble blocks the way on from the first fight's room: time is spent to clear it, then the way on is open.
		screen = TypedLines.Screen(NextRoom, Tile + "5");
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Fallen Rubble", screen);
		int time = TioDungeons.Instance.MapManager.CurrentTime;
		Program.Do(Choice + "0/SpendTimeButton", TextWriter.Null);
		Assert.True(TioDungeons.Instance.MapManager.CurrentTime > time);
		Program.Do("key 1", TextWriter.Null);
		// The next room's scripted event is the ambush: its choice opens the next fight at its deployment.
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Ambush on the Road", TypedLines.Screen(Tile + "5"));
		screen = TypedLines.Screen(Choice + "0/mText");
		Assert.Contains("Canvas/DeploymentUi(Clone)/HintBar/UiHintObject(Clone)#2: Start Combat", screen);
		Assert.Contains("Canvas/CombatUIOther/EnemyTeamStats/EnemyStats(Clone)#1/CharacterName: Outlaw", screen);
	}

	[Fact]
	public void AClickOnTheNextTileMovesThePartyThereAndThePipsAndExploredCountGoUp()
	{
		NewGameWithThePrologue();
		string screen = TypedLines.Screen(NextRoom);
		Assert.DoesNotContain("Systems/PipsText: 0/", screen);
		Assert.Contains("Systems/DungeonUi/UiText4: 2/10", screen);
		Assert.False(TioDungeons.Instance.MapManager.CurrentTile.TileObject.isEntrance);
	}

	[Fact]
	public void TheMapsHintBarHidBeforeTheRoomOpensIsRefilledWithItsHints()
	{
		NewGameWithThePrologue();
		Assert.Contains("Systems/HintBar/UiDungeonHintObject(Clone)#2: Toggle Scouting", TypedLines.Screen());
		Program.Do(NextRoom, TextWriter.Null);
		Assert.False(TioDungeons.Instance.HintBar.gameObject.activeSelf);
		string[] hints = System.Array.ConvertAll(TioDungeons.Instance.HintBar.gameObject.GetComponentsInChildren<UiHintObject>(true), hint => hint.GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.Equal(new[] { "Move", "Toggle Scouting", "Camp", "Legend" }, hints);
	}

	[Fact]
	public void VWithoutACampsiteShowsThePreCampScreensRefusalWithOnlyItsCancel()
	{
		NewGameWithThePrologue();
		string screen = TypedLines.Screen("key v");
		Assert.Contains("Canvas/PreCampingScreen(Clone)/RemainingCamps: Campsites left: 0 ", screen);
		Assert.Contains("Canvas/PreCampingScreen(Clone)/CancelButton/CancelText: Cancel", screen);
		Assert.DoesNotContain("ConfirmButton", screen);
	}

	[Fact]
	public void TheMapsHintBarShowsTheScoutsAndCampsLeftAndItsCampAndLegendEntriesAct()
	{
		NewGameWithThePrologue();
		const string Hint = "Systems/HintBar/UiDungeonHintObject(Clone)#";
		string screen = TypedLines.Screen();
		Assert.Contains(Hint + "2/Number: " + PartyManager.Instance.GetScoutsRemaining(), screen);
		Assert.Contains(Hint + "3/Number: 0", screen);
		Assert.Contains("Canvas/PreCampingScreen(Clone)/Header: Make Camp", TypedLines.Screen("click " + Hint + "3"));
		Program.Do("click Canvas/PreCampingScreen(Clone)/CancelButton", TextWriter.Null);
		// `L` shows the legend; the bar's Legend entry hides it again.
		Assert.Contains("Canvas/Legend/Row#4/Label: Loot", TypedLines.Screen("key l"));
		Assert.DoesNotContain("Canvas/Legend", TypedLines.Screen("click " + Hint + "4"));
	}

	[Fact]
	public void TheRoomOfTheEnteredTileStandsWithItsCombatAreaSpawnPointsAndDeploymentSpots()
	{
		NewGameWithThePrologue();
		Program.Do(NextRoom, TextWriter.Null);
		DungeonTile room = TioDungeons.Instance.CurrentCombatTile;
		Assert.NotNull(room.transform.Find("COMBAT_AREA").GetComponent<CombatAreaCollider>());
		Assert.Single(room.UnitSpawnCollectionsLeft);
		Assert.Equal(6, room.UnitSpawnCollectionsAmbushed[0].Villains[0].Positions.Count);
		Assert.Contains(CombatEngineTIO.Instance.CellGrid.Cells, cell => ((MyHexagon)cell).ValidHexInCombat);
	}

	/// <summary>A new company buys the lavender incense (the Alchemy tab's third perk), takes the cellar contract, travels to
	/// its dungeon site, picks its party on the prepare screen and enters with it.</summary>
	internal static void EnterTheContractsDungeon()
	{
		NewCompany.Start(1, 0);
		const string Perks = "click Canvas/UiBottom/GuildPerkUpgradesScreen(Clone)/";
		foreach (string line in new[] { "givePerkPoint 1", "click Canvas/SystemUi/GuildUpgrades", Perks + "AlchemyTab", Perks + "PerkScrollList/Content/PerkScreenItem(Clone)#3", Perks + "ApplyButton", Perks + "CloseButton",
			"runEvent SE.ContractCellarRatsIntro", "key 1", "key 1", "click WorldMap/mActiveDungeons/andilon_undercity", "click Canvas/UiBottom/TravelConfirmPop(Clone)/Tsr/Content/PopupButton(Clone)", "wait 600",
			"key return", "key return", "key return", "key f", "click Canvas/UiBottom/PrepareForDungeonScreen(Clone)/StartButton", "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)#1", "wait 600" })
		{
			Program.Do(line, TextWriter.Null);
		}
	}

	[Fact]
	public void TheHudsExitLeavesTheContractsDungeonForTheWorldMap()
	{
		EnterTheContractsDungeon();
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/WorldInfo/Info: the crypt under Andilon", screen);
		Assert.NotEmpty(PartyManager.Instance.GetCurrentParty());
		screen = TypedLines.Screen("click Canvas/SystemUi/ExitDungeon");
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Header: Exit Area?", screen);
		Program.Do("click Canvas/SimplePopup(Clone)/Tsr/Content/PopupButton(Clone)#2", TextWriter.Null);
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AFinishedDungeonsWayOutOpensTheSummaryWhoseContinueTakesTheRefundsLootAndQuestsStateToTheWorldMap()
	{
		EnterTheContractsDungeon();
		Program.Do("giveItem tio_bandage 2", TextWriter.Null);
		Program.Do("giveItem tio_sword", TextWriter.Null);
		int coin = GuildManager.Instance.Gold;
		// The contract's fights are the combat helper's: the console finishes the dungeon, as its last fight would.
		string screen = TypedLines.Screen("DungeonComplete", "click Canvas/ExitDungeonUi/ExitDungeonAnim(Clone)/Button");
		Assert.Contains("Canvas/ExpeditionSummary(Clone)/CombatsCleared/Label: Combats Cleared", screen);
		Assert.Contains("RefundList/Content/RefundRow(Clone)#2/RefundedItemText: x2", screen);
		Program.Do("click Canvas/ExpeditionSummary(Clone)/ContinueButton", TextWriter.Null);
		Program.Do("wait 600", TextWriter.Null);
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
		Assert.True(GuildManager.Instance.Gold > coin);
		Assert.Equal(QuestObjectiveStatus.SUCCESS, GuildManager.Instance.GetActiveQuestByNodeName("Quest.ContractCellarRats").Objectives[0].Status);
		// The sword the party carried is in the company's storage.
		Assert.Contains("Canvas/UiBottom/GuildStorageScreen(Clone)/FilterName: Total (1/", TypedLines.Screen("click Canvas/SystemUi/Storage"));
	}

	[Fact]
	public void ScoutingAsksForATileAndAClickRevealsIt()
	{
		NewGameWithThePrologue();
		string screen = TypedLines.Screen("key k");
		// The floor's random dungeon mods may hold Gloom, which leaves no scouts.
		if (PartyManager.Instance.DungeonMods.Contains(DungeonModsEnum.Gloom))
		{
			Assert.DoesNotContain("Select Tile To Scout", screen);
			return;
		}
		// The floor may put a fight, which no scout reaches, on each tile in reach: a new floor is drawn (the console's newDun)
		// until a tile is in reach.
		for (int i = 0; i < 10 && screen.Contains("No tiles to Scout in range"); i++)
		{
			screen = TypedLines.Screen("key k", "newDun", "key k");
		}
		Assert.Contains("Systems/ScoutingMessage:  Select Tile To Scout", screen);
		TioDungeonTile[] tiles = GameObject.Find("MapGrid").GetComponentsInChildren<TioDungeonTile>();
		int place = System.Array.FindIndex(tiles, tile => tile.ScoutingIcon.activeSelf);
		Program.Do("click MapGrid/MapTileNormal(Clone)#" + (place + 1), TextWriter.Null);
		Assert.True(tiles[place].TileObject.wasScouted);
		Assert.True(TioDungeons.Instance.MapManager.CurrentTile.TileObject.isEntrance);
	}

	[Fact]
	public void IOpensTheProvisionsAPotionHeldOverAHurtMemberHealsThemAndABandageBindsAnInjuredOne()
	{
		NewGameWithThePrologue();
		BaseClass member = PartyManager.Instance.GetCurrentAliveParty(false, false)[0];
		member.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 10;
		Program.Do("giveItem tio_smallHealthPotion", TextWriter.Null);
		Program.Do("key i", TextWriter.Null);
		Program.Do("click Canvas/UseItemUi/ItemsScrollRect/Content/Item", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/UseItemUi/UseItemText: Costs 1", screen);
		PlayerStatsUI portrait = CombatEngineTIO.Instance.GetPlayerStatsUI(member);
		Assert.Equal("Thumbnails", portrait.transform.parent.name);
		Program.Do("click Canvas/UseItemUi/Thumbnails/PlayerStats(Clone)" + TypedLines.Place(portrait), TextWriter.Null);
		Assert.True(member.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 10);
		// A bandage held over an injured member binds the wounds, and one is used up.
		Program.Do("giveItem tio_bandage 2", TextWriter.Null);
		Program.Do("applyInjury", TextWriter.Null);
		BaseClass injured = PartyManager.Instance.GetCurrentAliveParty(true, true)[0];
		Program.Do("key escape", TextWriter.Null);
		Program.Do("key i", TextWriter.Null);
		Program.Do("click Canvas/UseItemUi/ItemsScrollRect/Content/Item(Clone)#1", TextWriter.Null);
		Program.Do("click Canvas/UseItemUi/Thumbnails/PlayerStats(Clone)" + TypedLines.Place(CombatEngineTIO.Instance.GetPlayerStatsUI(injured)), TextWriter.Null);
		Assert.True(injured.IsBandaged);
		Assert.Equal(1, PartyManager.Instance.GetItemFromInventory("tio_bandage").itenCount);
	}

	[Fact]
	public void ACampWithALookoutAndLavenderIncenseHealsThePartyAndItsSecondPressClosesIt()
	{
		EnterTheContractsDungeon();
		Assert.Equal(3, PartyManager.Instance.GetCurrentParty().Count);
		BaseClass hurt = PartyManager.Instance.GetCurrentParty()[0];
		const string Camp = "click Canvas/CampingScreen(Clone)/";
		foreach (string line in new[] { "setPartyHp 0 10", "giveItem tio_campsite", "key v", "click Canvas/PreCampingScreen(Clone)/ConfirmButton", "wait 100",
			Camp + "LookoutList/Content/Lookout0", "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)#2", Camp + "IncenseButton",
			"click Canvas/UiBottom/CampingIncenseSelectionPop(Clone)/ScrollRect/Content/Incense(Clone)", "click Canvas/UiBottom/CampingIncenseSelectionPop(Clone)/CloseButton", Camp + "BeginCampButton" })
		{
			Program.Do(line, TextWriter.Null);
		}
		CampingScreen camp = Object.FindObjectOfType<CampingScreen>();
		Assert.Equal(PartyManager.Instance.GetCurrentAliveParty(false, true)[1], camp.Lookout0);
		Assert.Equal("Lavender Incense", Assert.Single(camp.IncenseSelected).Name);
		Assert.True(hurt.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 10);
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/CampingScreen(Clone)/EffectsOfIncenseText: Recover 25% of max health.", screen);
		Assert.Contains("Canvas/CampingScreen(Clone)/Portrait0/Health: " + hurt.GetSubStatDisplayValueOverMax(CharacterEnums.CharacterSubStats.HP), screen);
		Program.Do(Camp + "BeginCampButton", TextWriter.Null);
		Assert.Null(Object.FindObjectOfType<CampingScreen>());
	}

	/// <summary>A room the party walks to from the floor's entrance without a fight, a lock or another event on the way.</summary>
	internal static bool InReach(TileObject room)
	{
		TileObject entrance = TioDungeons.Instance.MapManager.CurrentTile.TileObject;
		var route = TioDungeons.Instance.MapManager.GetTilesToDestination(entrance, room, true);
		return route.Count > 0 && route.All(t => t == room || t == entrance || (t.battleEncounter.Count == 0 && (t.scriptedEventName == "" || !t.showScriptedEvents)));
	}

	[Fact]
	public void AContractsFloorHoldsATrapAndASecretThatActWhenThePartyStepsOnThem()
	{
		EnterTheContractsDungeon();
		// A new floor (the console's newDun) is drawn until a trap and a secret lie in reach of the entrance.
		TioDungeonTile[] rooms = null;
		int trap = -1, secret = -1;
		for (int i = 0; i < 150 && (trap < 0 || secret < 0); i++)
		{
			Program.Do("newDun", TextWriter.Null);
			rooms = GameObject.Find("MapGrid").GetComponentsInChildren<TioDungeonTile>();
			trap = System.Array.FindIndex(rooms, r => ScriptedDialogueSceneManager.Instance.GetIconForEvent(r.TileObject.scriptedEventName) == TileEventIcon.Trap && InReach(r.TileObject));
			secret = System.Array.FindIndex(rooms, r => ScriptedDialogueSceneManager.Instance.GetIconForEvent(r.TileObject.scriptedEventName) == TileEventIcon.Secret && InReach(r.TileObject));
		}
		Assert.True(trap >= 0 && secret >= 0);
		// A trap disarmed with tools spares the party.
		float hp = TypedLines.PartyHealth();
		Program.Do("giveItem tio_tools", TextWriter.Null);
		Program.Do("runEvent SE.DungeonArrowSlits", TextWriter.Null);
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/ToolsButton", TextWriter.Null);
		Assert.Equal(hp, TypedLines.PartyHealth());
		// Each outcome's last line stays on screen until its choice to move on.
		Program.Do("key 1", TextWriter.Null);
		string screen = TypedLines.Screen("click MapGrid/MapTileNormal(Clone)#" + (trap + 1));
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText: ", screen);
		Assert.Contains(" Disarm trap.", screen);
		// The second choice walks into the floor's trap: it springs on the party.
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice1/mText", TextWriter.Null);
		Assert.True(TypedLines.PartyHealth() < hp);
		Program.Do("key 1", TextWriter.Null);
		Assert.Null(PartyManager.Instance.GetItemFromInventory("tio_bandage"));
		// The secret's stash is found when the party steps on it.
		Program.Do("click MapGrid/MapTileNormal(Clone)#" + (secret + 1), TextWriter.Null);
		Assert.Equal(rooms[secret], TioDungeons.Instance.MapManager.CurrentTile);
		Assert.NotNull(PartyManager.Instance.GetItemFromInventory("tio_bandage"));
	}
}
