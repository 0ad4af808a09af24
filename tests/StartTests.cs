/*
 * Boots the game and checks the two ways a new company can start. Past the tutorial mission it
 * reaches the world map, where loading has finished and a console line adds coin. Through the
 * prologue it enters the dungeon, where the combat engine has built its grid and keeps its combat
 * UI hidden.
 */
using System.IO;
using TIO.Quests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one set of statics, as the engine is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void BootsToTheMenuAndANewGameReachesTheWorldMapWhereTheConsoleGivesCoin()
	{
		Program.Start(true);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		string screen = TypedLines.Screen();
		Assert.Contains("Mainmenu/NewBtn", screen);

		// One click on the starting-point arrow skips the tutorial mission. Both NewGameButton
		// clicks and both space presses carry the new company through the opening screens, and
		// 1000 frames give loading time to finish.
		foreach (string line in new[] { "click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/CompanyListTransform/SkipPrologueSelector/Right", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyListTransform/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
		Assert.True(DynamicDataManager.Instance.FinishedLoading);
		Assert.True(QuestAndDialogueLoader.IS_FULLY_LOADED);
		Assert.True(RealmSimManager.Instance.WorldFinishedLoading);
		Assert.NotEmpty(GuildManager.Instance.GetRoster(true));
		Assert.Equal("andilon", GuildManager.Instance.GetCurrentCity().UniqueId);

		int gold = GuildManager.Instance.Gold;
		// The console line adds the exact amount: 100 more than before.
		Program.Do("giveCoin 100", TextWriter.Null);
		Assert.Equal(gold + 100, GuildManager.Instance.Gold);
	}

	[Fact]
	public void ANewGameWithThePrologueEntersTheDungeonWhereTheCombatEngineHoldsItsGridAndScreens()
	{
		NewCompany.Start(0, 1000);
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
		CombatEngineTIO combat = Object.FindObjectOfType<CombatEngineTIO>();
		// Cells[19], the corner from which a tile's combat area is measured: row 2, column 1.
		Assert.Equal(new Vector3(134, -150, 0), combat.CellGrid.Cells[19].transform.localPosition);
		Assert.Equal(2, combat.CellGrid.Players.Count);
		Assert.NotNull(combat.SkillBarUiObject);
		Assert.Equal(0, GameObject.FindGameObjectWithTag("CombatUI").GetComponent<CanvasGroup>().alpha);
	}
}
