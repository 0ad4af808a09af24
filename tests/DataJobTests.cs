using System.IO;
using TIO.Quests;
using UnityEngine;
using Xunit;

/// <summary>Jobs that rest on the data folder: the cellar contract's floor and foes, a tracks room, the console's tileset tour.</summary>
public class DataJobTests
{
	const string Tile = "click MapGrid/MapTileNormal(Clone)#";

	[Fact]
	public void TheCellarContractsFightsAreWonByPlayAndItsNestCompletesIt()
	{
		DungeonJobTests.EnterTheContractsDungeon();
		// The crypt's first fight: its undead foes are named as the data names them, and it is won by play to the rewards.
		Assert.Matches(@"EnemyStats\(Clone\)#1/CharacterName: \w+\r?\n", TypedLines.Screen(Tile + "4"));
		TypedLines.WinTheFight();
		Assert.Contains("Canvas/UiBlocker/PostCombatScreen(Clone)/VictoryText: Victory", TypedLines.Screen());
		Program.Do("key f", TextWriter.Null);
		// The contract's first event (past rubble, if the floor drew it, cleared with time): its last line stays on screen
		// with its choice to move on.
		string screen = TypedLines.Screen(Tile + "5");
		if (screen.Contains("HeaderText: Fallen Rubble"))
		{
			screen = TypedLines.Screen("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/SpendTimeButton", "key 1", Tile + "5");
		}
		Assert.Contains("EventTextListItem(Clone)/Text: Grain sacks lie torn open, a trail of husks leading deeper into the crypt.", screen);
		Assert.Contains("ListContentTransform/TextChoice0/mText: Move on.", screen);
		Program.Do("key 1", TextWriter.Null);
		// The second fight, the bones, then the nest: it completes the contract, and the way out opens the summary.
		Program.Do(Tile + "6", TextWriter.Null);
		TypedLines.WinTheFight();
		foreach (string line in new[] { "key f", Tile + "7", "key 1", Tile + "8" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: The Nest", TypedLines.Screen());
		Program.Do("key 1", TextWriter.Null);
		Assert.Equal(QuestObjectiveStatus.SUCCESS, GuildManager.Instance.GetActiveQuestByNodeName("Quest.ContractCellarRats").Objectives[0].Status);
		Assert.Contains("Canvas/ExpeditionSummary(Clone)/BannerText: Area Cleared", TypedLines.Screen("click Canvas/ExitDungeonUi/ExitDungeonAnim(Clone)/Button"));
	}

	[Fact]
	public void ATracksRoomShowsItsTracksAndScoutsTheFightTheyLeadTo()
	{
		DungeonJobTests.EnterTheContractsDungeon();
		// The floor leaves tracks in rooms that hold nothing else: the console's fort floor is drawn until one lies in reach.
		TioDungeonTile[] rooms = null;
		int tracks = -1;
		for (int i = 0; i < 100 && tracks < 0; i++)
		{
			Program.Do("useLevel Short_Fort", TextWriter.Null);
			Program.Do("newDun", TextWriter.Null);
			rooms = GameObject.Find("MapGrid").GetComponentsInChildren<TioDungeonTile>();
			tracks = System.Array.FindIndex(rooms, r => r.TileObject.scriptedEventName == "SE.DungeonTracks" && DungeonJobTests.InReach(r.TileObject));
		}
		Assert.True(tracks >= 0);
		string screen = TypedLines.Screen(Tile + (tracks + 1));
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Tracks", screen);
		Assert.Contains(rooms, r => r.TileObject.battleEncounter.Count > 0 && r.TileObject.wasScouted);
	}

	[Fact]
	public void TheConsolesTilesetTourFightsItsFoesInOneLayoutAfterAnother()
	{
		NewCompany.Start(0, 600);
		// The tour's fixed foes (Dreadknight, Anguished, SpectralSoulpiercer, Temptress) stand in its first layout.
		Assert.Matches(@"EnemyStats\(Clone\)#1/CharacterName: (Dreadknight|Anguished|SpectralSoulpiercer|Temptress)\r?\n", TypedLines.Screen("doTilesetTour Basic"));
		TypedLines.WinTheFight();
		// The rewards closed, the tour brings them on in its next layout.
		Program.Do("key f", TextWriter.Null);
		Assert.True(CombatEngineTIO.Instance.IsCombatActive);
		Assert.Contains("Canvas/DeploymentUi(Clone)/HintBar/UiHintObject(Clone)#2: Start Combat", TypedLines.Screen());
	}
}
