using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using TIO.Quests;
using Xunit;

public class DungeonJobTests
{
	static void NewGameWithThePrologue()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000" })
		{
			Assert.True(Program.Do(line, TextWriter.Null));
		}
	}

	[Fact]
	public void ThePrologueEntersItsDungeonWithItsPartyOnTheFloorsEntrance()
	{
		NewGameWithThePrologue();
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
		Assert.NotEmpty(PartyManager.Instance.GetCurrentParty());
		Assert.Equal(10, TioDungeons.Instance.OccupiedTiles.Count);
		Assert.True(TioDungeons.Instance.MapManager.CurrentTile.TileObject.isEntrance);
	}

	[Fact]
	public void GiveTimeModShowsTheTimeModPopupWhoseConfirmSendsTheModToTheTimeMeter()
	{
		NewGameWithThePrologue();
		StringWriter screen = new StringWriter();
		Program.Do("giveTimeMod 2", TextWriter.Null);
		Program.Do("screen", screen);
		Assert.Contains("TimeModUnlock(Clone)/NameText: Wandering Foes", screen.ToString());
		Program.Do("click Canvas/UiBlocker/TimeModUnlock(Clone)/ConfirmButton", TextWriter.Null);
		screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.DoesNotContain("TimeModUnlock", screen.ToString());
		Assert.True(TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.RANDOM_ENCOUNTER));
	}

	static float PartyHp()
	{
		float hp = 0;
		foreach (BaseClass member in PartyManager.Instance.GetCurrentParty())
		{
			hp += member.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue;
		}
		return hp;
	}

	[Fact]
	public void TheFloorsEventsDoTheirPartAShrineBlessesATrapHurtsACacheAndALockedStrongboxOpenWithTheKey()
	{
		NewGameWithThePrologue();
		string choice = "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice";
		Program.Do("runEvent SE.DungeonWaysideShrine", TextWriter.Null);
		Program.Do(choice + "0/mText", TextWriter.Null);
		Assert.NotEmpty(PartyManager.Instance.ActiveShrineEffects);

		float hp = PartyHp();
		Program.Do("runEvent SE.DungeonTripwire", TextWriter.Null);
		Program.Do(choice + "1/mText", TextWriter.Null);
		Assert.True(PartyHp() < hp);

		Program.Do("runEvent SE.DungeonHiddenCache", TextWriter.Null);
		Assert.NotNull(PartyManager.Instance.GetItemFromInventory("tio_bandage"));

		Program.Do("giveItem tio_DungeonKey", TextWriter.Null);
		Program.Do("runEvent SE.Lock.DungeonStrongbox", TextWriter.Null);
		Program.Do(choice + "0/KeyButton", TextWriter.Null);
		Assert.Equal("true", QuestAndDialogueLoader.Instance.GetVariable("$DungeonStrongboxOpened").ToLowerInvariant());
	}

	/// <summary>The map's tiles in the level's order: the third is the entrance, the fourth the next room on the way.</summary>
	const string NextRoom = "click MapGrid/MapTileNormal(Clone)#4";

	[Fact]
	public void AClickOnTheNextTileMovesThePartyThereAndThePipsAndExploredCountGoUp()
	{
		NewGameWithThePrologue();
		StringWriter screen = new StringWriter();
		Program.Do(NextRoom, TextWriter.Null);
		Program.Do("screen", screen);
		Assert.DoesNotContain("Systems/PipsText: 0/", screen.ToString());
		Assert.Contains("Systems/DungeonUi/UiText4: 2/10", screen.ToString());
		Assert.False(TioDungeons.Instance.MapManager.CurrentTile.TileObject.isEntrance);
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

	/// <summary>A new company takes the cellar contract and enters its dungeon from the prepare screen with its party.</summary>
	static void EnterTheContractsDungeon()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/SkipPrologueSelector/Right", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "runEvent SE.ContractCellarRatsIntro", "key 1" })
		{
			Program.Do(line, TextWriter.Null);
		}
		// What a click on the contract's dungeon site calls (DungeonTravelDestinationObj.AttemptToEnter).
		SystemsManager.Instance.StartEnterDungeonScreenFlow("Quest.ContractCellarRats");
		foreach (string line in new[] { "key return", "key f", "click Canvas/UiBottom/PrepareForDungeonScreen(Clone)/StartButton", "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)", "wait 600" })
		{
			Program.Do(line, TextWriter.Null);
		}
	}

	[Fact]
	public void TheHudsExitLeavesTheContractsDungeonForTheWorldMap()
	{
		EnterTheContractsDungeon();
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Contains("Canvas/WorldInfo/Info: the crypt under Andilon", screen.ToString());
		Assert.NotEmpty(PartyManager.Instance.GetCurrentParty());
		screen = new StringWriter();
		Program.Do("click Canvas/SystemUi/ExitDungeon", TextWriter.Null);
		Program.Do("screen", screen);
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Header: Exit Area?", screen.ToString());
		Program.Do("click Canvas/SimplePopup(Clone)/Tsr/Content/PopupButton(Clone)#2", TextWriter.Null);
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ScoutingAsksForATileAndAClickRevealsIt()
	{
		NewGameWithThePrologue();
		StringWriter screen = new StringWriter();
		Program.Do("key r", TextWriter.Null);
		Program.Do("screen", screen);
		// The floor's random dungeon mods may hold Gloom, which leaves no scouts.
		if (PartyManager.Instance.DungeonMods.Contains(DungeonModsEnum.Gloom))
		{
			Assert.DoesNotContain("Select Tile To Scout", screen.ToString());
			return;
		}
		Assert.Contains("Systems/ScoutingMessage:  Select Tile To Scout", screen.ToString());
		Program.Do(NextRoom, TextWriter.Null);
		Assert.Contains(TioDungeons.Instance.OccupiedTiles, tile => tile.wasScouted);
		Assert.True(TioDungeons.Instance.MapManager.CurrentTile.TileObject.isEntrance);
	}

	[Fact]
	public void IOpensTheProvisionsAndAPotionHeldOverAHurtMemberHealsThem()
	{
		NewGameWithThePrologue();
		BaseClass member = PartyManager.Instance.GetCurrentAliveParty(false, false)[0];
		member.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 10;
		Program.Do("giveItem tio_smallHealthPotion", TextWriter.Null);
		Program.Do("key i", TextWriter.Null);
		Program.Do("click Canvas/UseItemUi/ItemsScrollRect/Content/Item", TextWriter.Null);
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Contains("Canvas/UseItemUi/UseItemText: Costs 1", screen.ToString());
		PlayerStatsUI portrait = CombatEngineTIO.Instance.GetPlayerStatsUI(member);
		Assert.Equal("Thumbnails", portrait.transform.parent.name);
		Program.Do("click Canvas/UseItemUi/Thumbnails/PlayerStats(Clone)#" + (System.Array.IndexOf(portrait.transform.parent.GetComponentsInChildren<PlayerStatsUI>(), portrait) + 1), TextWriter.Null);
		Assert.True(member.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 10);
	}

	[Fact]
	public void VAsksBeforeCampingAndTheConfirmOpensTheCampWhereALookoutIsChosen()
	{
		NewGameWithThePrologue();
		Program.Do("giveItem tio_campsite", TextWriter.Null);
		Program.Do("key v", TextWriter.Null);
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Contains("Canvas/PreCampingScreen(Clone)/ConfirmText: Confirm", screen.ToString());
		foreach (string line in new[] { "click Canvas/PreCampingScreen(Clone)/ConfirmButton", "wait 100", "click Canvas/CampingScreen(Clone)/LookoutList/Content/Lookout0", "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)#2" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Null(PartyManager.Instance.GetItemFromInventory("tio_campsite"));
		CampingScreen camp = Object.FindObjectOfType<CampingScreen>();
		Assert.Equal(PartyManager.Instance.GetCurrentAliveParty(false, true)[1], camp.Lookout0);
	}
}
