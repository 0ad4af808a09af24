using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DungeonJobTests
{
	static void NewGameWithThePrologue()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000" })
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
	public void GiveTimeModShowsTheTimeModPopupWithItsNameAndDescription()
	{
		NewGameWithThePrologue();
		StringWriter screen = new StringWriter();
		Program.Do("giveTimeMod 2", TextWriter.Null);
		Program.Do("screen", screen);
		Assert.Contains("TimeModUnlock(Clone)/NameText: Wandering Foes", screen.ToString());
		Assert.Contains("TimeModUnlock(Clone)/ConfirmButton", screen.ToString());
	}
}
