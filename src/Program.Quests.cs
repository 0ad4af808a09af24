// The start's piece for quests and dialogue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	/// <summary>
	/// Builds the quest, dialogue, dungeon-preparation and mission-end UI in code. RegisterQuests
	/// pairs each prefab path with a factory. Each factory adds the game's component to a new root,
	/// creates named children and wires buttons and serialized fields. Row templates, such as the
	/// party-select cards and the event text line, are built inside the factory and stored in the
	/// screen's prefab fields, so one call yields the screen together with its templates.
	/// PrepareScreen hands the wandering merchant pane to Merchant, and the contract screen's Exit
	/// clip event is registered here as well.
	/// </summary>
	static void RegisterQuests()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventUi.prefab", ScriptedEventUi);
		// The dialogue panel is a bare component with no children built for it.
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab", () => new GameObject("DialogueUi").AddComponent<DynamicDialogueUiPanel>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/WorldMap/DungeonPrepScreens/PrepareForDungeonScreen.prefab", PrepareScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventTextChoice.prefab", EventTextChoice);
		EngineHost.RegisterPrefab("Prefabs/UI/Dungeon/MissionComplete/MissionCompleteScreen.prefab", MissionCompleteScreen);
		// The end screen's exit clip ends by removing the screen.
		EngineHost.RegisterClipEvent<ContractCompletedUI>("Exit", 10, screen => screen.OnExit());
		EngineHost.RegisterPrefab("Prefabs/UI/QuestLog/QuestLog.prefab", QuestLog);
		EngineHost.RegisterPrefab("Prefabs/UI/City/QuestContractButton.prefab", QuestContractButton);
		EngineHost.RegisterPrefab("Prefabs/UI/QuestLog/QuestCategoryDropDown.prefab", QuestCategory);
		// The quest title is only its component, with no children.
		EngineHost.RegisterPrefab("Prefabs/UI/QuestLog/QuestTitle.prefab", () => new GameObject("QuestTitle").AddComponent<QuestTitleUI>().gameObject);
	}

	static GameObject QuestContractButton()
	{
		// The contract button's only child is the Difficulty text with a tooltip.
		QuestContractButton button = new GameObject("QuestContractButton").AddComponent<QuestContractButton>();
		Make<TextMeshProUGUI>(button.transform, "Difficulty").gameObject.AddComponent<TextWithTooltip>();
		return button.gameObject;
	}

	/// <summary>Tagged as its rows look it up.</summary>
	static GameObject QuestLog()
	{
		GameObject root = new GameObject("QuestLog");
		root.tag = "QuestLogUi";
		root.AddComponent<CanvasGroup>();
		root.AddComponent<QuestLogUi>();
		Make<VerticalLayoutGroup>(root.transform, "ContentTransform");
		// Placeholders receives the root GameObject and a child name, here DifficultyText.
		Placeholders(root, "DifficultyText");
		Make<LayoutElement>(root.transform, "SortHint").gameObject.AddComponent<UiHintObject>();
		// Find("SortHint") needs the LayoutElement object made on the line above.
		Make<TextMeshProUGUI>(root.transform.Find("SortHint"), "Text");
		HintBar(root);
		// The button's GameObject is made first, and the returned Button is then bound to the
		// log's handler.
		OnClick<QuestLogUi>(Make<Button>(root.transform, "mDestinationButton"), log => log.OnDestinationButtonClicked());
		OnClick<QuestLogUi>(Make<Button>(root.transform, "mAbandonButton"), log => log.OnAbandon());
		OnClick<QuestLogUi>(Make<Button>(root.transform, "CloseButton"), log => log.OnCloseXPressed());
		// The objective template is a bare TextMeshPro object that is not parented under the log.
		SerializedField(root.GetComponent<QuestLogUi>(), "ObjectivesPrefab", new GameObject("Objective").AddComponent<TextMeshProUGUI>().gameObject);
		return root;
	}

	static GameObject QuestCategory()
	{
		QuestCategoryDropDown category = new GameObject("QuestCategoryDropDown").AddComponent<QuestCategoryDropDown>();
		category.CategoryText = Make<TextMeshProUGUI>(category.transform, "CategoryText").gameObject;
		category.CategoryTextAlt = Make<TextMeshProUGUI>(category.transform, "CategoryTextAlt").gameObject;
		category.CategoryTextAlt.AddComponent<UiElementWithTooltip>();
		category.ArrowExpanded = Make<Image>(category.transform, "ArrowExpanded").gameObject;
		category.ArrowCollapsed = Make<Image>(category.transform, "ArrowCollapsed").gameObject;
		return category.gameObject;
	}

	static GameObject MissionCompleteScreen()
	{
		ContractCompletedUI screen = new GameObject("MissionCompleteScreen").AddComponent<ContractCompletedUI>();
		// The Animator is what the Exit clip event registered in RegisterQuests is tied to on this
		// screen.
		screen.gameObject.AddComponent<Animator>();
		TioScrollRect list = Make<TioScrollRect>(screen.transform, "ScrollRect");
		// Content is parented with worldPositionStays false, so it keeps its local defaults under
		// the scroll rect.
		list.content = (RectTransform)new GameObject("Content").transform;
		list.content.SetParent(list.transform, false);
		// The reward row template is a bare InvItemGraphic, built here rather than taken from the
		// registered InvItemGraphic prefab.
		SerializedField(screen, "ListItemPrefab", new GameObject("InvItemGraphic").AddComponent<InvItemGraphic>().gameObject);
		return screen.gameObject;
	}

	/// <summary>Its text is its link text too: the base's Text is the same one.</summary>
	static GameObject EventTextChoice()
	{
		ScriptedEventTextChoice choice = new GameObject("ScriptedEventTextChoice").AddComponent<ScriptedEventTextChoice>();
		Transform root = choice.transform;
		Make<TextMeshProUGUI>(root, "mIndexText");
		TextMeshProUGUI text = Make<TextMeshProUGUI>(root, "mText");
		SerializedField(choice, "Text", text);
		SerializedField(choice, "LinkText", text.gameObject.AddComponent<LinkText>());
		// Five trap-handling buttons. Each is built by TrapButton with a tooltip and bound to one
		// handler of the choice.
		TrapButton(root, "ToolsButton", c => c.OnToolsButton());
		TrapButton(root, "SpendTimeButton", c => c.OnTimeButton());
		TrapButton(root, "KeyButton", c => c.OnKeyButton());
		TrapButton(root, "MinerButton", c => c.OnMinerButton());
		TrapButton(root, "BlastButton", c => c.OnBlastButton());
		Placeholders(choice.gameObject, "Portrait");
		return choice.gameObject;
	}

	/// <summary>
	/// Adds a Button child with a tooltip and binds it through the OnClick overload that takes the
	/// Button directly.
	/// </summary>
	static void TrapButton(Transform choice, string name, Action<ScriptedEventTextChoice> call)
	{
		Button button = Make<Button>(choice, name);
		button.gameObject.AddComponent<UiElementWithTooltip>();
		OnClick(button, call);
	}

	static GameObject ScriptedEventUi()
	{
		GameObject root = new GameObject("ScriptedEventUi");
		root.AddComponent<CanvasGroup>();
		ScriptedSceneUiPanel panel = root.AddComponent<ScriptedSceneUiPanel>();
		// An empty Content child on the root, made before the List scroll rect.
		new GameObject("Content").transform.SetParent(root.transform, false);
		TioScrollRect list = Make<TioScrollRect>(root.transform, "List");
		list.verticalScrollbar = Make<Scrollbar>(list.transform, "Scrollbar");
		// The line template holds a portrait, link text and its own scroll rect, and is stored as
		// TextListPrefab instead of being parented under the root.
		EventTextListItem line = new GameObject("EventTextListItem").AddComponent<EventTextListItem>();
		Make<TioPortraits>(line.transform, "Portrait");
		Make<LinkText>(line.transform, "LinkText");
		Make<TioScrollRect>(line.transform, "TioSR");
		SerializedField(panel, "TextListPrefab", line.gameObject);
		HintBar hints = Make<HintBar>(root.transform, "HintBar");
		// The hint template is built by hand here: a root object with a LayoutElement and a
		// UiHintObject, stored as the hint bar's HintPrefab.
		GameObject hint = new GameObject("UiHintObject");
		hint.AddComponent<LayoutElement>();
		hint.AddComponent<UiHintObject>();
		SerializedField(hints, "HintPrefab", hint);
		return root;
	}

	/// <summary>
	/// Builds the dungeon preparation screen with two sub-screens: the party selection (child
	/// SelectPartyScreen) and, through Merchant, the wandering merchant pane. The party selection
	/// receives a reference back to this screen and the templates for its roster and party cards.
	/// </summary>
	static GameObject PrepareScreen()
	{
		PrepareForDungeonScreen screen = new GameObject("PrepareForDungeonScreen").AddComponent<PrepareForDungeonScreen>();
		NewMissionPartySelectScreen select = Make<NewMissionPartySelectScreen>(screen.transform, "SelectPartyScreen");
		// The party selection's PrepareForDungeonScreen field points back at its parent screen.
		SerializedField(select, "PrepareForDungeonScreen", screen);
		Merchant(screen);
		ScrollList(select.gameObject, "Tsr");
		TextMeshProUGUI advance = Make<TextMeshProUGUI>(select.transform, "AdvanceButtonText");
		// The advance control is a Button added onto the text object itself, calling the parent
		// screen's handler.
		OnClick<PrepareForDungeonScreen>(advance.gameObject.AddComponent<Button>(), s => s.OnPartySelectedContinue());
		Make<LayoutElement>(select.transform, "TopHint").gameObject.AddComponent<UiHintObject>();
		// Find("TopHint") needs the object made on the line above.
		Make<TextMeshProUGUI>(select.transform.Find("TopHint"), "Text");
		HintBar(select.gameObject);
		Placeholders(select.gameObject, "QuestDescriptionText");
		PartySelectCompactListItem rosterCard = new GameObject("PartySelectCompactListItem").AddComponent<PartySelectCompactListItem>();
		Make<TextMeshProUGUI>(rosterCard.transform, "ExtraInfo").gameObject.AddComponent<UiElementWithTooltip>();
		Button jobButton = Make<Button>(rosterCard.transform, "JobButton");
		jobButton.gameObject.AddComponent<UiElementWithTooltip>();
		OnClick<PartySelectCompactListItem>(jobButton, c => c.OnEditJob());
		// The roster card's job pop-up is loaded through the asset bundle by the path registered
		// in the town piece.
		SerializedField(rosterCard, "AssignJobPrefab", Prefab("Prefabs/UI/Guild/AssignJobPopup.prefab"));
		Placeholders(rosterCard.gameObject, "DetailsButton", "XpMeter", "Portrait", "TioSR");
		SerializedField(select, "RosterCardPrefab", rosterCard.gameObject);
		GuildMemberPartySelectCard partyCard = new GameObject("GuildMemberPartySelectCard").AddComponent<GuildMemberPartySelectCard>();
		Make<TextMeshProUGUI>(partyCard.transform, "Job").gameObject.AddComponent<UiElementWithTooltip>();
		Placeholders(partyCard.gameObject, "Portrait", "Details");
		SerializedField(select, "PartyCardPrefab", partyCard.gameObject);
		// The party pick stands hidden: the screen shows it when it wakes, and it reads the roster as it shows.
		select.gameObject.SetActive(false);
		// Two party lists on the screen itself, apart from the selection sub-screen's Tsr.
		ScrollList(screen.gameObject, "PartyScrollRectList");
		ScrollList(screen.gameObject, "LargePartyScrollRectList");
		OnClick<PrepareForDungeonScreen>(Make<Button>(screen.transform, "StartButton"), s => s.OnVentureForthPressed());
		return screen.gameObject;
	}

	/// <summary>
	/// Builds the merchant pane under the preparation screen and links it back through
	/// PrepareScreen, with store and provisions lists and a coin text.
	/// </summary>
	static void Merchant(PrepareForDungeonScreen screen)
	{
		WanderingMerchantScreen merchant = Make<WanderingMerchantScreen>(screen.transform, "MerchantScreen");
		merchant.PrepareScreen = screen;
		Placeholders(merchant.gameObject, "CoinSlider");
		ScrollList(merchant.gameObject, "StoreScrollList");
		ScrollList(merchant.gameObject, "DungeonprovisionsScrollList");
		Make<TextMeshProUGUI>(merchant.transform, "CoinOnHand").gameObject.AddComponent<UiElementWithTooltip>();
		HintBar(merchant.gameObject);
		Placeholders(merchant.gameObject, "CoinSlider");
		EquipScreenItemGraphic item = new GameObject("EquipScreenItemGraphic").AddComponent<EquipScreenItemGraphic>();
		new GameObject("Frame").transform.SetParent(item.transform, false);
		// Opens the "global" bundle from StreamingAssets and takes both tooltip prefabs for the
		// item template from it.
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "global"));
		item.TooltipPrefab = bundle.LoadAsset<GameObject>("Prefabs/UI/Tooltips/ItemDescriptionCondensedHover.prefab");
		item.EnchantmentTooltipPrefab = bundle.LoadAsset<GameObject>("Prefabs/UI/Tooltips/ItemDescriptionEnchantmentHover.prefab");
		// The item template is built here and stored as the merchant's ListItemPrefab, not
		// parented under the pane.
		SerializedField(merchant, "ListItemPrefab", item.gameObject);
	}
}
