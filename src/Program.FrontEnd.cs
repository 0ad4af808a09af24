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
		GameObject prologue = Make(screen.transform, "SkipPrologueSelector", null, "TextSelector");
		Make(prologue.transform, "Left", null, "UnityEngine.UI.Button", "ButtonHold");
		Make(prologue.transform, "Right", null, "UnityEngine.UI.Button", "ButtonHold");
		Make(screen.transform, "RandomizeParty", null, "UnityEngine.UI.Toggle", "UiElementWithTooltip");
		Make(screen.transform, "CampaignTimer", null, "UnityEngine.UI.Toggle", "UiElementWithTooltip");
		// The menu that opens the screen sets its Menu; the prefab holds none of its own.
		Set(screen, "DifficultyOptionsScreen", "Menu", UnityEngine.Object.FindObjectOfType(GameType("MainMenu")));
		return screen;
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
