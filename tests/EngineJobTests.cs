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
	public void OnTheWorldMapTheCampKeyReachesTheScenesMap()
	{
		EngineHost.Reset();
		Program.Start(true);
		const string screen = "click Canvas/DifficultyOptionsScreen(Clone)/";
		foreach (string line in new[] { "click Mainmenu/NewBtn", screen + "SkipPrologueSelector/Right", screen + "SkipPrologueSelector/Right",
			"type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", screen + "NewGameButton", screen + "NewGameButton", "key space", "key space", "wait 600",
			"click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "key v" })
		{
			Program.Do(line, TextWriter.Null);
		}
		Assert.Contains("Canvas/RestingPopup(Clone)/Panel/Header: Camp", Screen());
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
