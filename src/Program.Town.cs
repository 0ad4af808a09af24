// The start's piece for the towns and the company.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterTown()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/City/TownHubScreen.prefab", TownHubScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/InTownHubScreen.prefab", InTownHubScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/TownInnScreen.prefab", TownInnScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/ContractNegotiationsScreen.prefab", ContractNegotiationsScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/MerchantScreen.prefab", MerchantScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/InfirmaryScreen.prefab", InfirmaryScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/RepairItemScreen.prefab", RepairItemScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Inventory/InvItemGraphic.prefab", () => ItemSlot(new GameObject("InvItemGraphic")).gameObject);
	}

	/// <summary>The town prefabs that the world map's canvas and the Global prefab's city viewer hold.</summary>
	static void TownPrefabs(WorldMapCanvasUi mapUi)
	{
		Wired(mapUi, "TownHubScreenPrefab", Prefab("Prefabs/UI/City/TownHubScreen.prefab"));
	}

	static void TownPrefabs(CityViewerController viewer)
	{
		Wired(viewer, "InsideTownHubScreenPrefab", Prefab("Prefabs/UI/City/InTownHubScreen.prefab"));
	}

	/// <summary>The town's overview pop-up on the world map: its texts, rows, meters and buttons.</summary>
	static GameObject TownHubScreen()
	{
		GameObject go = new GameObject("TownHubScreen");
		TownHubScreen screen = go.AddComponent<TownHubScreen>();
		screen.Status = Child<LabelAndValueButton>(go, "Status");
		screen.RulingHouse = Child<LabelAndValueButton>(go, "RulingHouse");
		screen.Ruler = Child<LabelAndValueButton>(go, "Ruler");
		screen.Location = Child<LabelAndValueButton>(go, "Location");
		screen.Religion = Child<LabelAndValueButton>(go, "Religion");
		screen.Culture = Child<LabelAndValueButton>(go, "Culture");
		screen.MainExport = Child<LabelAndValueButton>(go, "MainExport");
		screen.KnownFor = Child<LabelAndValueButton>(go, "KnownFor");
		screen.CommonClasses = Child<LabelAndValueButton>(go, "CommonClasses");
		Part<TioMeter>(screen, "HouseMeter");
		Part<TioMeter>(screen, "CitizenMeter");
		Part<LinkText>(screen, "EventIconsLinkText");
		screen.EnterCityButton = Button<TownHubScreen>(go, "EnterCityButton", s => s.OnEnterCityButtonClicked());
		Child<TextMeshProUGUI>(screen.EnterCityButton.gameObject, "Text");
		screen.CloseButton = Button<TownHubScreen>(go, "CloseButton", s => s.OnClosePressed());
		screen.DetailsButton = Button<TownHubScreen>(go, "DetailsButton", s => s.OnHistoryButton());
		Child<TextMeshProUGUI>(screen.DetailsButton.gameObject, "Text");
		return go;
	}

	/// <summary>The hub inside a town: a button for each of its screens and the way back out to the map.</summary>
	static GameObject InTownHubScreen()
	{
		GameObject go = new GameObject("InTownHubScreen");
		InTownHubScreen screen = go.AddComponent<InTownHubScreen>();
		screen.CityAnimator = go.AddComponent<Animator>();
		Wired(screen, "TavernScreenPrefab", Prefab("Prefabs/UI/City/TownInnScreen.prefab"));
		Wired(screen, "MerchantScreenPrefab", Prefab("Prefabs/UI/City/MerchantScreen.prefab"));
		Wired(screen, "InfirmaryScreenPrefab", Prefab("Prefabs/UI/City/InfirmaryScreen.prefab"));
		Button<InTownHubScreen>(go, "TavernButton", s => s.OnTavernButtonClicked());
		Button<InTownHubScreen>(go, "MerchantButton", s => s.OnMerchantButtonClicked());
		Button<InTownHubScreen>(go, "InfirmaryButton", s => s.OnInfirmaryButtonClicked());
		Button<InTownHubScreen>(go, "ContractsButton", s => s.OnContractsButtonClicked());
		Button<InTownHubScreen>(go, "BountyButton", s => s.OnBountyButtonClicked());
		Button<InTownHubScreen>(go, "ExitButton", s => CityViewerController.Instance.ExitCity());
		return go;
	}

	/// <summary>The inn: the list of the town's recruits and the recruit card it fills.</summary>
	static GameObject TownInnScreen()
	{
		GameObject go = new GameObject("TownInnScreen");
		TownInnScreen screen = go.AddComponent<TownInnScreen>();
		List(screen, "RecruitList");
		Hints(screen);
		GameObject row = new GameObject("RecruitCompactListItem");
		RecruitCompactListItem item = row.AddComponent<RecruitCompactListItem>();
		Part<TextWithTooltip>(item, "Cost").gameObject.AddComponent<TextMeshProUGUI>();
		Part<CharacterLevelObject>(item, "Level");
		Part<TioPortraits>(item, "Portrait");
		Part<UiElementWithTooltip>(item, "Details");
		Wired(screen, "RecruitListItemPrefab", row);
		return go;
	}

	/// <summary>The contract talk with a recruit or a member: the card, the list of offers and the choice it fills.</summary>
	static GameObject ContractNegotiationsScreen()
	{
		GameObject go = new GameObject("ContractNegotiationsScreen");
		ContractNegotiationsScreen screen = go.AddComponent<ContractNegotiationsScreen>();
		List(screen, "Tsr");
		Wired(screen, "RosterCard", RosterCard(Node(go, "RosterCard")));
		Wired(screen, "CloseButton", Button<ContractNegotiationsScreen>(go, "CloseButton", s => s.OnCloseButtonPressed()));
		Wired(screen, "ListItemPrefab", Prefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventTextChoice.prefab"));
		return go;
	}

	/// <summary>The infirmary: the wounded and the beds, each row with its portrait, and the patient's details.</summary>
	static GameObject InfirmaryScreen()
	{
		GameObject go = new GameObject("InfirmaryScreen");
		InfirmaryScreen screen = go.AddComponent<InfirmaryScreen>();
		Hints(screen);
		List(screen, "PatientList");
		List(screen, "BedList");
		InfirmaryPatientListItem patient = new GameObject("InfirmaryPatientListItem").AddComponent<InfirmaryPatientListItem>();
		Part<TioPortraits>(patient, "Portrait");
		Wired(screen, "PatientListItemPrefab", patient.gameObject);
		InfirmaryBedListitem bed = new GameObject("InfirmaryBedListitem").AddComponent<InfirmaryBedListitem>();
		Part<TioPortraits>(bed, "Portrait");
		Part<LinkText>(bed, "InjuriesLinkText");
		Wired(screen, "BedListItemPrefab", bed.gameObject);
		return go;
	}

	/// <summary>The merchant: the store, the stash and the roster's gear side by side, the coin, the sort hint, the
	/// filter tabs, repair-all and close.</summary>
	static GameObject MerchantScreen()
	{
		GameObject go = new GameObject("MerchantScreen");
		MerchantScreen screen = go.AddComponent<MerchantScreen>();
		Hints(screen);
		List(screen, "StoreScrollList");
		List(screen, "StashScrollList");
		List(screen, "CompareScrollList");
		// The merchant's speech bubble: the text's parent shows and hides.
		Wired(screen, "DialogueText", Child<TextMeshProUGUI>(Node(go, "DialogueBubble"), "DialogueText"));
		Child<TextMeshProUGUI>(Part<UiHintObject>(screen, "SortHint").gameObject, "Text");
		Part<TioTabs>(screen, "Tabs");
		foreach (string tip in new[] { "StashIcon", "StoreIcon", "StoreMoney", "CurrentMoney" })
		{
			Part<UiElementWithTooltip>(screen, tip);
		}
		Wired(screen, "ListItemPrefab", Prefab("Prefabs/UI/Inventory/InvItemGraphic.prefab"));
		RosterMarketCompareListItem compare = new GameObject("RosterMarketCompareListItem").AddComponent<RosterMarketCompareListItem>();
		Part<TioPortraits>(compare, "Portrait").gameObject.AddComponent<UiElementWithTooltip>();
		foreach (string slot in new[] { "Armor", "Weapon", "Offhand", "Other" })
		{
			Wired(compare, slot, ItemSlot(Node(compare.gameObject, slot)));
		}
		Wired(screen, "MerchantCompareListItemPrefab", compare.gameObject);
		Wired(screen, "RepairPrefab", Prefab("Prefabs/UI/Screens/RepairItemScreen.prefab"));
		Button<MerchantScreen>(go, "FilterAll", s => s.OnFilterAll());
		Button<MerchantScreen>(go, "FilterWeapons", s => s.OnFilterWeapons());
		Button<MerchantScreen>(go, "FilterArmor", s => s.OnFilterArmor());
		Button<MerchantScreen>(go, "FilterRelics", s => s.OnFilterRelics());
		Button<MerchantScreen>(go, "FilterOffhand", s => s.OnFilterOffhand());
		Button<MerchantScreen>(go, "FilterMaterials", s => s.OnFilterMaterials());
		Button<MerchantScreen>(go, "RepairAllButton", s => s.OnRepairAll());
		Button<MerchantScreen>(go, "CloseButton", s => s.OnClose());
		return go;
	}

	/// <summary>An item's slot: its icon, count, broken mark (an image) and the repair button shown on hover; the
	/// hover tooltip is the item description prefab.</summary>
	static InvItemGraphic ItemSlot(GameObject go)
	{
		InvItemGraphic slot = go.AddComponent<InvItemGraphic>();
		slot.BrokenIcon = Child<Image>(go, "BrokenIcon").gameObject;
		slot.RepairButton = Button<InvItemGraphic>(go, "RepairButton", i => i.OnRepair()).gameObject;
		slot.TooltipPrefab = Prefab("Prefabs/UI/Tooltips/ItemDescriptionCondensedHover.prefab");
		slot.EnchantmentTooltipPrefab = Prefab("Prefabs/UI/Tooltips/ItemDescriptionEnchantmentHover.prefab");
		return slot;
	}

	/// <summary>The repair of one item: the item, its material and scrap with their pickers, apply and close.</summary>
	static GameObject RepairItemScreen()
	{
		GameObject go = new GameObject("RepairItemScreen");
		RepairItemScreen screen = go.AddComponent<RepairItemScreen>();
		foreach (string slot in new[] { "ItemGraphic", "RepairMat", "ScrapItem" })
		{
			Wired(screen, slot, ItemSlot(Node(go, slot)));
		}
		foreach (string picker in new[] { "MatSelector", "ScrapSelector" })
		{
			TextSelector selector = Part<TextSelector>(screen, picker);
			selector.Left = Child<Button>(selector.gameObject, "Left");
			selector.Left.gameObject.AddComponent<ButtonHold>();
			selector.Right = Child<Button>(selector.gameObject, "Right");
			selector.Right.gameObject.AddComponent<ButtonHold>();
		}
		Wired(screen, "RepairButton", Button<RepairItemScreen>(go, "RepairButton", s => s.OnApply()));
		Button<RepairItemScreen>(go, "CloseButton", s => s.OnClose());
		return go;
	}

	// ---------- helpers of this piece ----------
	/// <summary>A prefab through the asset bundle, as the game loads its own.</summary>
	static GameObject Prefab(string path)
	{
		return AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "global")).LoadAsset<GameObject>(path);
	}

	/// <summary>A child object.</summary>
	static GameObject Node(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A child object carrying a component.</summary>
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Node(parent, name).AddComponent<T>();
	}

	/// <summary>A child named after a serialized field of the owner, carrying T, wired to that field (the texts,
	/// images and buttons of the engine's own types inside it are filled by the engine as the editor's were).</summary>
	static T Part<T>(Component owner, string field) where T : Component
	{
		T part = Child<T>(owner.gameObject, field);
		Wired(owner, field, part);
		return part;
	}

	/// <summary>A screen's hint bar with the hint it copies.</summary>
	static void Hints(InputHandlerBase screen)
	{
		GameObject hint = new GameObject("UiHintObject");
		hint.AddComponent<LayoutElement>();
		hint.AddComponent<UiHintObject>();
		Child<TextMeshProUGUI>(hint, "Text");
		screen.HintBar = Child<HintBar>(screen.gameObject, "HintBar");
		Wired(screen.HintBar, "HintPrefab", hint);
	}

	/// <summary>A scrolling list of a serialized field, with the content its rows go under.</summary>
	static TioScrollRect List(Component owner, string field)
	{
		TioScrollRect list = Part<TioScrollRect>(owner, field);
		list.content = (RectTransform)new GameObject("Content").transform;
		list.content.SetParent(list.transform, false);
		return list;
	}

	/// <summary>A roster card: its texts with their tooltips, meter, portrait, level-up icon and the job button
	/// that opens the job pop-up.</summary>
	static GuildMemberRosterCard RosterCard(GameObject go)
	{
		GuildMemberRosterCard card = go.AddComponent<GuildMemberRosterCard>();
		Part<TextMeshProUGUI>(card, "ExtraInfo").gameObject.AddComponent<UiElementWithTooltip>();
		Part<TextMeshProUGUI>(card, "CostAndLoyalty").gameObject.AddComponent<UiElementWithTooltip>();
		Part<LinkText>(card, "InjuriesLinkText");
		Part<TioMeter>(card, "XpMeter");
		Part<TioPortraits>(card, "Portrait");
		Part<PlayerStatsUiLevelUpIcon>(card, "LevelUpIcon");
		Button job = Button<GuildMemberRosterCard>(go, "JobButton", c => c.OnChangeJob());
		job.gameObject.AddComponent<UiElementWithTooltip>();
		Wired(card, "JobButton", job);
		Wired(card, "EditButton", Button<GuildMemberRosterCard>(go, "EditButton", c => c.OnEditButton()));
		return card;
	}

	/// <summary>A button child whose click, like the editor's click listener, calls the handler on the nearest T
	/// above it, found when the button wakes, so that a clone of a prefab calls its own copy.</summary>
	static Button Button<T>(GameObject parent, string name, Action<T> handler) where T : Component
	{
		Button button = Child<Button>(parent, name);
		button.gameObject.AddComponent<Click<T>>().Handler = ClickHandlers.Count;
		ClickHandlers.Add(c => handler((T)c));
		return button;
	}

	static readonly List<Action<Component>> ClickHandlers = new List<Action<Component>>();

	public class Click<T> : MonoBehaviour where T : Component
	{
		public int Handler;

		void Awake()
		{
			T target = GetComponentInParent<T>();
			Action<Component> handler = ClickHandlers[Handler];
			GetComponent<Button>().onClick.AddListener(() => handler(target));
		}
	}

	/// <summary>Sets a serialized field that the editor wired and the class keeps private.</summary>
	static void Wired(Component target, string field, object value)
	{
		Type type = target.GetType();
		while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}
}
