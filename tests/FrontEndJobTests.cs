using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The front end's jobs, each driven from the start by typed lines; saves and options go to a fresh folder.</summary>
public class FrontEndJobTests : IDisposable
{
	readonly string Folder = Path.Combine(Path.GetTempPath(), "frontend-" + Guid.NewGuid().ToString("N"));

	public FrontEndJobTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Folder);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
		Directory.Delete(Folder, true);
	}

	/// <summary>Starts the game afresh and runs the lines; what the last line printed.</summary>
	static string Start(params string[] lines)
	{
		EngineHost.Reset();
		Program.Start(true);
		return Run(lines);
	}

	static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
		{
			output.GetStringBuilder().Clear();
			Assert.True(Program.Do(line, output));
		}
		return output.ToString();
	}

	/// <summary>A new company that skips the prologue reaches the world map, where the game saves itself.</summary>
	static void NewGameSkippingThePrologue()
	{
		// The save manager is one for the process, as in the game; its last autosave time is of an earlier test's clock.
		SaveLoadManager.Instance.AllowAutosaveImmediately();
		Start("click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/SkipPrologueSelector/Right", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000");
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void APopupShowsItsTextAndItsButtonsAndCloses()
	{
		NewGameSkippingThePrologue();
		string screen = Start("click Mainmenu/LoadBtn", "screen");
		Assert.Contains("Canvas/PopupWithHeader(Clone)/Panel/Header: Choose Campaign", screen);
		Assert.Contains("Canvas/PopupWithHeader(Clone)/Tsr/Content/SaveLoadListItem(Clone)/DeleteButton", screen);
		Assert.DoesNotContain("PopupWithHeader", Run("click Canvas/PopupWithHeader(Clone)/CloseXButton", "screen"));
	}

	[Fact]
	public void TheMainMenuStandsWithoutTheIntroAndShowsTheCreditsAndTheRoadmap()
	{
		string screen = Start("screen");
		Assert.DoesNotContain("IntroScrollingText", screen);
		Assert.Contains("Mainmenu/DiscordBtn", screen);
		Assert.Contains("Mainmenu/CreditsContainer/Text: Design, code, art and sound", Run("click Mainmenu/CreditsBtn", "screen"));
		Assert.Contains("Mainmenu/RoadmapContainer/Header: Roadmap", Run("click Mainmenu/CreditsContainer/CloseBtn", "click Mainmenu/RoadmapBtn", "screen"));
	}

	[Fact]
	public void ANewCompanyTakesItsSelectorsAndStartsAfterThePrologueWithItsEventsChoices()
	{
		const string screen = "click Canvas/DifficultyOptionsScreen(Clone)/";
		Assert.Contains("AgingSelector/Text: Off", Start("click Mainmenu/NewBtn", screen + "AgingSelector/Right", "screen"));
		string shown = Run(screen + "SkipPrologueSelector/Right", screen + "SkipPrologueSelector/Right", screen + "NewGameButton", "key space", "key space", "wait 600", "screen");
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText: Let's get to work.", shown);
		Assert.True(SystemsManager.Instance.DifficultyOptions.SkipPrologue);
		Assert.True(SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled);
		Assert.False(SystemsManager.Instance.DifficultyOptions.AgingEnabled);
	}
}
