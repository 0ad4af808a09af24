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
		// The game's autosave clock outlives the engine's reset: an earlier test's autosave, less than 30 s of game time before, would hold back this one's.
		SaveLoadManager.Instance.AllowAutosaveImmediately();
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
}
