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
		Program.Start(true);
		return Run(lines);
	}

	static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
		{
			output.GetStringBuilder().Clear();
			Program.Do(line, output);
		}
		return output.ToString();
	}

	/// <summary>A new company that skips the prologue reaches the world map, where the game saves itself.</summary>
	static void NewGameSkippingThePrologue()
	{
		NewCompany.Start(1, 1000);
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
	public void ANewCompanyNeedsItsNameTakesItsSelectorsAndStartsAfterThePrologueWithItsEventsChoices()
	{
		const string screen = "click Canvas/DifficultyOptionsScreen(Clone)/";
		Assert.Contains("AgingSelector/Text: Off", Start("click Mainmenu/NewBtn", screen + "CompanyListTransform/AgingSelector/Right", "screen"));
		// Without a name the screen goes no further.
		Assert.Contains("Canvas/Popup(Clone)/Panel/Header: Enter Company Name", Run(screen + "NewGameButton", "screen"));
		Run("click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyListTransform/CompanyName The Iron Company");
		string shown = Run(screen + "CompanyListTransform/SkipPrologueSelector/Right", screen + "CompanyListTransform/SkipPrologueSelector/Right", screen + "NewGameButton", screen + "NewGameButton",
			"key space", "key space", "wait 600", "screen");
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText: Let's get to work.", shown);
		Assert.Equal("The Iron Company", GuildManager.Instance.GuildName);
		Assert.True(SystemsManager.Instance.DifficultyOptions.SkipPrologue);
		Assert.True(SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled);
		Assert.False(SystemsManager.Instance.DifficultyOptions.AgingEnabled);
		// The pause menu's Customize, applied, keeps the campaign's Aging Off.
		Run("key escape", "click Canvas/OptionsMenu(Clone)/CustomizeButton", screen + "ApplyButton");
		Assert.False(SystemsManager.Instance.DifficultyOptions.AgingEnabled);
	}

	[Fact]
	public void ACustomCampaignStartsWithTheCoinChosenInItsDropdown()
	{
		const string screen = "click Canvas/DifficultyOptionsScreen(Clone)/";
		// Next shows the difficulty page alone; Back, the company page alone.
		string difficulty = Start("click Mainmenu/NewBtn", screen + "CompanyListTransform/SkipPrologueSelector/Right",
			"type Canvas/DifficultyOptionsScreen(Clone)/CompanyListTransform/CompanyName The Iron Company", screen + "NewGameButton", "screen");
		Assert.Contains("DifficultyListTransform/CustomButton", difficulty);
		Assert.DoesNotContain("CompanyListTransform", difficulty);
		string company = Run(screen + "BackButton", "screen");
		Assert.Contains("CompanyListTransform/SkipPrologueSelector/Text: Skip Tutorial Mission", company);
		Assert.DoesNotContain("DifficultyListTransform", company);
		string list = Run(screen + "NewGameButton", screen + "DifficultyListTransform/CustomButton", screen + "DifficultyListTransform/StartingCoin", "screen");
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/DifficultyListTransform/StartingCoin/Dropdown List/Item 5: 1700", list);
		string chosen = Run(screen + "DifficultyListTransform/StartingCoin/Dropdown List/Item 5", "screen");
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/DifficultyListTransform/StartingCoin: 1700", chosen);
		Assert.DoesNotContain("Dropdown List", chosen);
		Assert.Contains("Canvas/WorldUi(Clone)/CompanyCoinsText: " + 1700.ToString("N0") + " ", Run(screen + "NewGameButton", "key space", "key space", "screen"));
	}

	[Fact]
	public void AnAppliedOptionIsWrittenToTheOptionsFileAndReadBackOnTheNextStart()
	{
		const string options = "click Canvas/OptionsScreen(Clone)/";
		Assert.Contains("MusicVolume/Text: 40", Start("click Mainmenu/SettingsBtn", options + "AudioTab", options + "AudioContentList/MusicVolume/Left", "screen"));
		Assert.DoesNotContain("OptionsScreen", Run(options + "ApplyButton", "screen"));
		Assert.Contains("\"MUSIC\": 40.0", File.ReadAllText(Path.Combine(Folder, "GameOptions.json")));
		Assert.Contains("MusicVolume/Text: 40", Start("click Mainmenu/SettingsBtn", options + "AudioTab", "screen"));
		Assert.Contains("ControlsContentList/EditControls/OpenMenu/ActionLabel: OpenMenu", Run(options + "ControlsTab", "screen"));
		// Run In Background: Off by default (the window's focus required); On, applied, stops requiring it.
		Assert.Contains("OtherContentList/RunInBackgroundSelector/Text: Off", Run(options + "OtherTab", "screen"));
		Run(options + "OtherContentList/RunInBackgroundSelector/Right", options + "ApplyButton");
		Assert.Contains("\"RequireWindowFocus\": 0", File.ReadAllText(Path.Combine(Folder, "GameOptions.json")));
	}

	[Fact]
	public void APartyWipedInTheProloguesFirstFightEndsTheGameAndAKeyReturnsToTheMenu()
	{
		// On the prologue's map every member is knocked down (no HP left); the neighbouring tile holds its first fight, which
		// finds nobody up when its first turn comes and lets them all die: the company is wiped.
		NewCompany.Start(0, 600);
		Run("setPartyHp 0 0", "setPartyHp 1 0", "setPartyHp 2 0", "setPartyHp 3 0", "click MapGrid/MapTileNormal(Clone)#4");
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().name != "GameOver"; i++)
		{
			Run("wait");
		}
		string shown = Run("wait", "screen");
		Assert.Contains("MainText: Your oath has been severed, and with it the end to your time as the leader of The Iron Company.", shown);
		Assert.Contains("ContinueText: Press any key to continue...", shown);
		Assert.Equal(1f, GameObject.Find("ContinueText").GetComponent<CanvasGroup>().alpha);
		Run("key space", "wait 100");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void APauseMenuSaveWritesANewFileThatTheMenusLoadListShowsAndDeletes()
	{
		NewGameSkippingThePrologue();
		Assert.Contains("Canvas/PopupSaveLoad(Clone)/Tsr2/Content/PopupButton(Clone)/Text: Create New Save File",
			Run("giveCoin 1234", "key escape", "click Canvas/OptionsMenu(Clone)/SaveButton", "screen"));
		int saved = GuildManager.Instance.Gold;
		Run("click Canvas/PopupSaveLoad(Clone)/Tsr2/Content/PopupButton(Clone)", "click Canvas/PopupSaveLoad(Clone)/InputContainer/OkButton");
		Assert.Single(Directory.GetFiles(Path.Combine(Folder, "saves"), "*_1.tio"));
		// Quit to the main menu; its Load lists the campaign with both files, the autosave and the new one.
		Run("click Canvas/OptionsMenu(Clone)/QuitButton", "click Canvas/PopupWithHeader(Clone)/Tsr/Content/PopupButton(Clone)", "wait");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		// Continue reads the newest file back: the coin as it was saved.
		Run("click Mainmenu/ContinueBtn", "wait 1000");
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
		Assert.Equal(saved, GuildManager.Instance.Gold);
		// The map's void portals stay hidden, as on a new company.
		Assert.DoesNotContain("voidportal", Run("screen"));
		Run("key escape", "click Canvas/OptionsMenu(Clone)/QuitButton", "click Canvas/PopupWithHeader(Clone)/Tsr/Content/PopupButton(Clone)", "wait");
		Assert.Contains("SaveLoadListItem(Clone)/Info: Battle-Hardened - 2 save files", Run("click Mainmenu/LoadBtn", "screen"));
		// The campaign's files, newest first; deleting the new one (the simple pop-up puts its Cancel first) leaves the autosave.
		const string list = "click Canvas/PopupWithHeader(Clone)/Tsr/Content/SaveLoadListItem(Clone)";
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Header: Delete File?", Run(list, list + "/DeleteButton", "screen"));
		Assert.Contains("SaveLoadListItem(Clone)/Info: Battle-Hardened - 1 save files", Run("click Canvas/SimplePopup(Clone)/Tsr/Content/PopupButton(Clone)#2", "screen"));
		Assert.Empty(Directory.GetFiles(Path.Combine(Folder, "saves"), "*_1.tio"));
	}

	[Fact]
	public void ThePauseMenuOpensOnEscapeAndItsEntriesOpenTheSettingsTheLoadListAndTheBugReport()
	{
		NewGameSkippingThePrologue();
		const string menu = "click Canvas/OptionsMenu(Clone)/";
		Assert.Contains("Canvas/OptionsMenu(Clone)/VersionNumber: Version 1.10.0.12", Run("key escape", "screen"));
		Assert.Contains("Canvas/OptionsScreen(Clone)/Header: Settings", Run(menu + "SettingsButton", "screen"));
		Assert.Contains("Canvas/PopupWithHeader(Clone)/Panel/Header: Choose Campaign", Run("click Canvas/OptionsScreen(Clone)/CloseButton", menu + "LoadButton", "screen"));
		Assert.DoesNotContain("OptionsMenu(Clone)", Run("click Canvas/PopupWithHeader(Clone)/CloseXButton", menu + "ReportBugButton", "screen"));
		Assert.True(GlobalPrefabs.Instance.Feedback.gameObject.activeSelf);
		Assert.DoesNotContain("OptionsMenu(Clone)", Run("key escape", menu + "ResumeButton", "screen"));
		// Customize: the campaign's difficulty page alone, whose Apply replaces the campaign's options (Warlord chosen here).
		string customize = Run("key escape", menu + "CustomizeButton", "screen");
		Assert.Contains("Canvas/DifficultyOptionsScreen(Clone)/Header: Difficulty Settings", customize);
		Assert.DoesNotContain("CompanyListTransform", customize);
		Assert.DoesNotContain("DifficultyOptionsScreen", Run("click Canvas/DifficultyOptionsScreen(Clone)/DifficultyListTransform/WarlordButton", "click Canvas/DifficultyOptionsScreen(Clone)/ApplyButton", "screen"));
		Assert.Equal(DifficultyPresetEnum.Warlord, SystemsManager.Instance.DifficultyOptions.DifficultyPreset);
		// The combat engine the world map holds, idle.
		Assert.Contains("Current Combat State : WAITING", Run("debugCombat"));
	}

	[Fact]
	public void InTheProloguesDungeonThePauseMenuSavesANewFileAndQuitsToTheMenu()
	{
		const string menu = "click Canvas/OptionsMenu(Clone)/";
		NewCompany.Start(0, 600);
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
		Run("key escape", menu + "SaveButton", "click Canvas/PopupSaveLoad(Clone)/Tsr2/Content/PopupButton(Clone)", "click Canvas/PopupSaveLoad(Clone)/InputContainer/OkButton");
		Assert.Single(Directory.GetFiles(Path.Combine(Folder, "saves"), "*_1.tio"));
		Assert.Contains("SaveLoadListItem(Clone)/Info: Battle-Hardened - 1 save files", Run(menu + "LoadButton", "screen"));
		Run("click Canvas/PopupWithHeader(Clone)/CloseXButton", menu + "QuitButton", "click Canvas/PopupWithHeader(Clone)/Tsr/Content/PopupButton(Clone)", "wait");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}
}
