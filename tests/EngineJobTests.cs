using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineJobTests
{
	static string Screen()
	{
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		return screen.ToString();
	}

	[Fact]
	public void ThePrologueMapGoesIdleAndAClickOnTheNeighbouringTileByItsPlaceMovesTheParty()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 600" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.False(TioDungeons.Instance.MapManager.DungeonTime.IsBlockingInput());
		string screen = Screen();
		Assert.Contains("Systems/PipsText: 0/", screen);
		Assert.Contains("MapGrid/MapTileNormal(Clone)#4", screen);
		// The party stands on the third tile; the fourth is next to it.
		Program.Do("click MapGrid/MapTileNormal(Clone)#4", TextWriter.Null);
		Assert.Contains("Systems/PipsText: 2/", Screen());
	}

	[Fact]
	public void TypeFillsTheNewCompanysName()
	{
		EngineHost.Reset();
		Program.Start(true);
		Program.Do("click Mainmenu/NewBtn", TextWriter.Null);
		Program.Do("type Canvas/DifficultyOptionsScreen(Clone)/CompanyName Iron Wolves", TextWriter.Null);
		string screen = Screen();
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/CompanyName/InputField/Text: Iron Wolves", screen);
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/CompanyNameHeader: Iron Wolves", screen);
	}
}
