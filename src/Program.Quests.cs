// The start's piece for quests and dialogue.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterQuests()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventUi.prefab", ScriptedEventUi);
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab", () => Make(null, "DialogueUi", null, "DynamicDialogueUiPanel"));
		EngineHost.RegisterPrefab("Prefabs/UI/WorldMap/DungeonPrepScreens/PrepareForDungeonScreen.prefab", PrepareForDungeonScreen);
	}

	/// <summary>The scripted event window: its text panel ("Content"), the scrolling list, the hint bar and the
	/// line template it fills.</summary>
	static GameObject ScriptedEventUi()
	{
		GameObject root = Make(null, "ScriptedEventUi", null, "UnityEngine.CanvasGroup", "ScriptedSceneUiPanel");
		Make(root.transform, "Content", null);
		GameObject list = Make(root.transform, "List", null, "TioScrollRect");
		UnityEngine.UI.ScrollRect scroll = list.GetComponent<UnityEngine.UI.ScrollRect>();
		if (scroll != null)
		{
			scroll.verticalScrollbar = Make(list.transform, "Scrollbar", null, "UnityEngine.UI.Scrollbar").GetComponent<UnityEngine.UI.Scrollbar>();
		}
		GameObject line = Make(null, "EventTextListItem", null, "EventTextListItem");
		Make<TioPortraits>(line.transform, "Portrait");
		Make<LinkText>(line.transform, "LinkText");
		Make<TioScrollRect>(line.transform, "TioSR");
		SetField(root, "ScriptedSceneUiPanel", "TextListPrefab", line);
		SetField(Make(root.transform, "HintBar", null, "HintBar"), "HintBar", "HintPrefab", Make(null, "UiHintObject", null, "UnityEngine.UI.LayoutElement", "UiHintObject"));
		return root;
	}

	/// <summary>The screen before a dungeon: the party pick and the merchant, both pointing back at the screen, and
	/// the scrolling lists with their content.</summary>
	static GameObject PrepareForDungeonScreen()
	{
		GameObject screen = Make(null, "PrepareForDungeonScreen", null, "PrepareForDungeonScreen");
		GameObject select = Make(screen.transform, "SelectPartyScreen", null, "NewMissionPartySelectScreen");
		Set(select, "NewMissionPartySelectScreen", "PrepareForDungeonScreen", screen.GetComponent<PrepareForDungeonScreen>());
		Set(Make(screen.transform, "MerchantScreen", null, "WanderingMerchantScreen"), "WanderingMerchantScreen", "PrepareScreen", screen.GetComponent<PrepareForDungeonScreen>());
		ScrollList(select, "Tsr");
		Placeholders(select, "QuestDescriptionText");
		Make(Make(select.transform, "TopHint", null, "UnityEngine.UI.LayoutElement", "UiHintObject").transform, "Text", null, "TMPro.TextMeshProUGUI");
		HintBar(select);
		// The card templates: a roster line and a party seat.
		GameObject rosterCard = Make(null, "PartySelectCompactListItem", null, "PartySelectCompactListItem");
		Make(rosterCard.transform, "ExtraInfo", null, "TMPro.TextMeshProUGUI", "UiElementWithTooltip");
		Make(rosterCard.transform, "JobButton", null, "UnityEngine.UI.Button", "UiElementWithTooltip");
		Placeholders(rosterCard, "DetailsButton", "XpMeter", "Portrait", "TioSR");
		Set(select, "NewMissionPartySelectScreen", "RosterCardPrefab", rosterCard);
		Set(select, "NewMissionPartySelectScreen", "PartyCardPrefab", Make(null, "GuildMemberPartySelectCard", null, "GuildMemberPartySelectCard"));
		// The party pick stands hidden: the screen shows it when it wakes, and it reads the roster as it shows.
		select.SetActive(false);
		ScrollList(screen, "PartyScrollRectList");
		ScrollList(screen, "LargePartyScrollRectList");
		return screen;
	}
}
