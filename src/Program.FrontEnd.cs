// The start's piece for the front end: the main menu, the new-company screen, saving and loading, game over.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterFrontEnd()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/DifficultyOptionsScreen.prefab", DifficultyOptionsScreen);
		EngineHost.RegisterScene("MainMenu", MainMenuScene);
		EngineHost.RegisterScene("SaveLoad", SaveLoadScene);
		EngineHost.RegisterScene("GameOver", GameOverScene);
	}

	static void MainMenuScene()
	{
		Camera();
		Make(null, "Canvas", "Canvas", "UnityEngine.Canvas");
		GameObject menu = Make(null, "Mainmenu", null, "MainMenu");
		Make<StoryTextAnimation>(menu.transform, "IntroScrollingText").gameObject.SetActive(false);
		Wire(menu, "NewBtn", "MainMenu", "StartNewGameFlow");
		Wire(menu, "ContinueBtn", "MainMenu", "OnContinue");
		Wire(menu, "LoadBtn", "MainMenu", "LoadFile");
		Wire(menu, "SettingsBtn", "MainMenu", "OnSettings");
		Wire(menu, "CreditsBtn", "MainMenu", "OnCredits");
		Wire(menu, "QuitBtn", "MainMenu", "OnQuit");
		Wire(menu, "RoadmapBtn", "MainMenu", "OnRoadmap");
		Wire(menu, "SkipPrologueBtn", "MainMenu", "SkipPrologueButton");
	}

	static GameObject DifficultyOptionsScreen()
	{
		GameObject screen = Make(null, "DifficultyOptionsScreen", null, "DifficultyOptionsScreen");
		Wire(screen, "NewGameButton", "DifficultyOptionsScreen", "StartGame");
		Wire(screen, "RandomButton", "DifficultyOptionsScreen", "RandomFlag");
		foreach (string selector in new[] { "SigilSelector", "SigilColorSelector", "BgSelector", "BgColorSelector", "SkipPrologueSelector", "IronmanSelector", "AgingSelector", "FileDirectorySelector" })
		{
			Selector(screen.transform, selector);
		}
		Make<TextInput>(screen.transform, "CompanyName");
		Make<TextInput>(screen.transform, "Title");
		Make(screen.transform, "RandomizeParty", null, "UnityEngine.UI.Toggle", "UiElementWithTooltip");
		Make(screen.transform, "CampaignTimer", null, "UnityEngine.UI.Toggle", "UiElementWithTooltip");
		// The menu that opens the screen sets its Menu; the prefab holds none of its own.
		Set(screen, "DifficultyOptionsScreen", "Menu", UnityEngine.Object.FindObjectOfType(GameType("MainMenu")));
		return screen;
	}

	/// <summary>An arrow picker: its arrows take held presses; its label and its value have tooltips.</summary>
	static TextSelector Selector(Transform parent, string name)
	{
		TextSelector selector = Make<TextSelector>(parent, name);
		Make<UnityEngine.UI.Button>(selector.transform, "Left").gameObject.AddComponent<ButtonHold>();
		Make<UnityEngine.UI.Button>(selector.transform, "Right").gameObject.AddComponent<ButtonHold>();
		Make<TextWithTooltip>(selector.transform, "Tooltip");
		Make<TextWithTooltip>(selector.transform, "TextTooltip");
		return selector;
	}

	static void SaveLoadScene()
	{
		Make(null, "SaveLoad", null, "SaveLoadScene");
	}

	static void GameOverScene()
	{
		Camera();
		Make(null, "MainText", null, "TMPro.TextMeshProUGUI");
		Make(null, "ContinueText", null, "TMPro.TextMeshProUGUI");
		Make(null, "GameOver", null, "GameOver");
	}
}
