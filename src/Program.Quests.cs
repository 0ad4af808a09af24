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
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterQuests()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventUi.prefab", ScriptedEventUi);
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab", () => new GameObject("DialogueUi").AddComponent<DynamicDialogueUiPanel>().gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/WorldMap/DungeonPrepScreens/PrepareForDungeonScreen.prefab", PrepareScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventTextChoice.prefab", EventTextChoice);
	}

	/// <summary>An event's option: its number and its text (a link text; the base's text is the same one), the trap
	/// buttons with their tooltips, each calling its handler.</summary>
	static GameObject EventTextChoice()
	{
		ScriptedEventTextChoice choice = new GameObject("ScriptedEventTextChoice").AddComponent<ScriptedEventTextChoice>();
		Transform root = choice.transform;
		QuestUi<TextMeshProUGUI>(root, "mIndexText");
		TextMeshProUGUI text = QuestUi<TextMeshProUGUI>(root, "mText");
		SerializedField(choice, "Text", text);
		SerializedField(choice, "LinkText", text.gameObject.AddComponent<LinkText>());
		TrapButton(root, "ToolsButton", c => c.OnToolsButton());
		TrapButton(root, "SpendTimeButton", c => c.OnTimeButton());
		TrapButton(root, "KeyButton", c => c.OnKeyButton());
		TrapButton(root, "MinerButton", c => c.OnMinerButton());
		TrapButton(root, "BlastButton", c => c.OnBlastButton());
		return choice.gameObject;
	}

	static void TrapButton(Transform choice, string name, Action<ScriptedEventTextChoice> call)
	{
		Button button = QuestUi<Button>(choice, name);
		button.gameObject.AddComponent<UiElementWithTooltip>();
		OnClick(button, call);
	}

	/// <summary>A child, named after the serialized field that it fills, carrying a component.</summary>
	static T QuestUi<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	/// <summary>A serialized field that is not public, set to what the editor wired (of two fields that hold one object,
	/// the stand-in's wiring by name fills only one).</summary>
	static void SerializedField<T>(T component, string field, object value) where T : Component
	{
		Type type = typeof(T);
		while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).SetValue(component, value);
	}

	static readonly List<Action<GameObject>> ClickCalls = new List<Action<GameObject>>();

	/// <summary>What the editor's persistent click listener did: a click on the button calls a method of the nearest T at or
	/// above it, so that a clone of a prefab calls its own copy (a clone does not take over run-time listeners).</summary>
	static void OnClick<T>(Button button, Action<T> call) where T : Component
	{
		button.gameObject.AddComponent<ClickCall>().Call = ClickCalls.Count;
		ClickCalls.Add(go =>
		{
			T target = null;
			for (Transform t = go.transform; t != null && target == null; t = t.parent)
			{
				target = t.GetComponent<T>();
			}
			call(target);
		});
	}

	public class ClickCall : MonoBehaviour
	{
		public int Call;

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() => ClickCalls[Call](gameObject));
		}
	}

	/// <summary>The scripted event window: its text panel ("Content"), the scrolling list, the hint bar and the
	/// line template it fills.</summary>
	static GameObject ScriptedEventUi()
	{
		GameObject root = new GameObject("ScriptedEventUi");
		root.AddComponent<CanvasGroup>();
		ScriptedSceneUiPanel panel = root.AddComponent<ScriptedSceneUiPanel>();
		new GameObject("Content").transform.SetParent(root.transform, false);
		TioScrollRect list = QuestUi<TioScrollRect>(root.transform, "List");
		list.verticalScrollbar = QuestUi<Scrollbar>(list.transform, "Scrollbar");
		SerializedField(panel, "TextListPrefab", new GameObject("EventTextListItem").AddComponent<EventTextListItem>().gameObject);
		HintBar hints = QuestUi<HintBar>(root.transform, "HintBar");
		GameObject hint = new GameObject("UiHintObject");
		hint.AddComponent<LayoutElement>();
		hint.AddComponent<UiHintObject>();
		SerializedField(hints, "HintPrefab", hint);
		return root;
	}

	/// <summary>The screen before a dungeon: the party pick and the merchant, both pointing back at the screen, and
	/// the scrolling lists with their content.</summary>
	static GameObject PrepareScreen()
	{
		PrepareForDungeonScreen screen = new GameObject("PrepareForDungeonScreen").AddComponent<PrepareForDungeonScreen>();
		NewMissionPartySelectScreen select = QuestUi<NewMissionPartySelectScreen>(screen.transform, "SelectPartyScreen");
		SerializedField(select, "PrepareForDungeonScreen", screen);
		QuestUi<WanderingMerchantScreen>(screen.transform, "MerchantScreen").PrepareScreen = screen;
		ScrollList(select.gameObject, "Tsr");
		QuestUi<LayoutElement>(select.transform, "TopHint").gameObject.AddComponent<UiHintObject>();
		QuestUi<TextMeshProUGUI>(select.transform.Find("TopHint"), "Text");
		HintBar(select.gameObject);
		// The card templates: a roster line and a party seat.
		PartySelectCompactListItem rosterCard = new GameObject("PartySelectCompactListItem").AddComponent<PartySelectCompactListItem>();
		QuestUi<TextMeshProUGUI>(rosterCard.transform, "ExtraInfo").gameObject.AddComponent<UiElementWithTooltip>();
		QuestUi<Button>(rosterCard.transform, "JobButton").gameObject.AddComponent<UiElementWithTooltip>();
		SerializedField(select, "RosterCardPrefab", rosterCard.gameObject);
		SerializedField(select, "PartyCardPrefab", new GameObject("GuildMemberPartySelectCard").AddComponent<GuildMemberPartySelectCard>().gameObject);
		// The party pick stands hidden: the screen shows it when it wakes, and it reads the roster as it shows.
		select.gameObject.SetActive(false);
		ScrollList(screen.gameObject, "PartyScrollRectList");
		ScrollList(screen.gameObject, "LargePartyScrollRectList");
		return screen.gameObject;
	}
}
