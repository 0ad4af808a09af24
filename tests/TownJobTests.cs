using System.IO;
using UnityEngine;
using Xunit;

public class TownJobTests
{
	/// <summary>A new company that skips the prologue, on the world map, then the given lines; what the screen shows.</summary>
	static string Play(params string[] lines)
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/SkipPrologueSelector/Right", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space" })
		{
			Program.Do(line, TextWriter.Null);
		}
		StringWriter output = new StringWriter();
		foreach (string line in lines)
		{
			Program.Do(line, output);
		}
		return output.ToString();
	}

	[Fact]
	public void EntersAndilonFromTheMapAndLeavesIt()
	{
		string screen = Play("click PathNodes/andilon", "screen", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "screen");
		Assert.Contains("TownHubScreen(Clone)/CityNameText: Andilon", screen);
		Assert.Contains("InTownHubScreen(Clone)/CityNameText: Andilon", screen);
		Assert.True(CityViewerController.Instance.IsInCity);
		Program.Do("addPlayer guardian", TextWriter.Null);
		Program.Do("click Canvas/UiTop/InTownHubScreen(Clone)/ExitButton", TextWriter.Null);
		Assert.False(CityViewerController.Instance.IsInCity);
		Assert.Null(GameObject.Find("Canvas/UiTop/InTownHubScreen(Clone)"));
	}
}
