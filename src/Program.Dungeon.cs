// The start's piece for the dungeon.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Program
{
	static void RegisterDungeon()
	{
		EngineHost.RegisterPrefab("Prefabs/Dungeons/_Tiles/MapTileNormal.prefab", MapTile);
		// The dungeon map's tile pictures and the paths between tiles, for each tile set that TileEngineHelper loads.
		foreach (string set in new[] { "Crypt", "Fort", "Cave", "Dragate", "Marsh" })
		{
			// Each of the five sets gets one path. For example, "Cave" gives
			// "Prefabs/Dungeons/Cave/_TILES/Tile0.prefab", and every such path uses the same
			// TileImage builder.
			EngineHost.RegisterPrefab("Prefabs/Dungeons/" + set + "/_TILES/Tile0.prefab", TileImage);
		}
		foreach (string set in new[] { "Cave", "Crypt", "Fort", "Ruins" })
		{
			// Four sets get a path here; for example, "Ruins" gives
			// "Prefabs/Dungeons/_Exploration/TilePathRuins.prefab". The tile-image list above has
			// no Ruins entry, so that set gets only a path prefab.
			EngineHost.RegisterPrefab("Prefabs/Dungeons/_Exploration/TilePath" + set + ".prefab", TilePath);
		}
		// The rooms a map tile opens into, every Basic layout that TileEngineHelper names.
		foreach (string set in new[] { "Cave/cave0", "CityGreen/cityGreen0", "CitySnow/citySnow0", "Crypt/crypt0", "Dragate/dragate0", "Fort/fort0", "Fort/fort1", "Fort/fort2",
			"Marsh/marsh0", "Plains/plains0", "Sand/sand0", "Sewer/sewer0", "Snow/snow0" })
		{
			// Thirteen layouts times ten indices register 130 paths, and the same Room builder
			// builds all of them.
			for (int k = 0; k < 10; k++)
			{
				// Replace puts the layout folder in place of the single slash. For example,
				// "Fort/fort1" with k = 3 becomes
				// "Prefabs/Dungeons/Fort/_SCENES/Layouts/Basic/fort1_layout3_ThemeBasic.prefab".
				EngineHost.RegisterPrefab("Prefabs/Dungeons/" + set.Replace("/", "/_SCENES/Layouts/Basic/") + "_layout" + k + "_ThemeBasic.prefab", Room);
			}
		}
		EngineHost.RegisterPrefab("Prefabs/UI/Dungeon/TimeModUnlock.prefab", TimeModUnlock);
		EngineHost.RegisterPrefab("Prefabs/UI/Camping/PreCampingScreen.prefab", PreCampingScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Camping/CampingScreen.prefab", CampingScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Dungeon/ExitDungeonAnim.prefab", ExitDungeonAnim);
		EngineHost.RegisterPrefab("Prefabs/UI/Dungeon/ExpeditionSummary/ExpeditionSummary.prefab", ExpeditionSummary);
		// The scene is registered by its name, not by an asset path, and DungeonScene builds it.
		EngineHost.RegisterScene("Dungeon", DungeonScene);
	}

	static GameObject TimeModUnlock()
	{
		// A null parent makes the popup a root object, and the children and fields wired below all
		// hang off it.
		NewTimeModPop pop = Make<NewTimeModPop>(null, "TimeModUnlock");
		pop.gameObject.AddComponent<Animator>();
		pop.NameText = Make<TextMeshProUGUI>(pop.transform, "NameText");
		pop.DescriptionText = Make<TextMeshProUGUI>(pop.transform, "DescriptionText");
		pop.Icon = Make<Image>(pop.transform, "Icon");
		// The explicit cast throws InvalidCastException unless the object Empty creates carries a
		// RectTransform. The same holds for FrameRect on the next line.
		pop.MaskRect = (RectTransform)Empty(pop.transform, "MaskRect").transform;
		pop.FrameRect = (RectTransform)Empty(pop.transform, "FrameRect").transform;
		pop.ConfirmButton = OnClick<NewTimeModPop>(pop.transform, "ConfirmButton", p => p.OnConfirmClick());
		return pop.gameObject;
	}

	/// <summary>Root coordinates: the combat engine puts the hex grid at (-1071, -1717), so its cell (1, 2) is at
	/// (-937, -1867); the combat area covers columns 1-7 and rows 2-9 of the grid.</summary>
	static GameObject Room()
	{
		// The root theme holds the layout, and the layout holds both the tile and the deployment
		// tree built further down.
		TioDungeonSceneTheme theme = Make<TioDungeonSceneTheme>(null, "Room");
		theme.Layout = Make<TioDungeonSceneLayout>(theme.transform, "SceneLayout");
		DungeonTile tile = Make<DungeonTile>(theme.Layout.transform, "Scene");
		theme.Layout.Scene = tile;
		// Seven columns and eight rows match the combat area in the summary above: columns 1-7
		// give seven and rows 2-9 give eight.
		tile.NumCols = 7;
		tile.NumRows = 8;
		BoxCollider2D area = Make<BoxCollider2D>(tile.transform, "COMBAT_AREA");
		area.isTrigger = true;
		// The box is centred at (-500, -2130) and is 920 by 580, so it spans x from -960 to -40
		// and y from -2420 to -1840 in the tile's space.
		area.transform.localPosition = new Vector3(-500, -2130, 0);
		area.size = new Vector2(920, 580);
		// Unity raises 2D trigger events only when one of the two colliders has a Rigidbody2D.
		// Kinematic keeps physics from moving the area.
		area.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		area.gameObject.AddComponent<CombatAreaCollider>();
		tile.SpawnLocation = Empty(tile.transform, "SpawnLocation").transform;
		tile.SpawnLocationAlt = Empty(tile.transform, "SpawnLocationAlt").transform;
		// Only SpawnLocationAlt is moved here. SpawnLocation keeps the position Empty gives it,
		// and its PC and NPC children carry the offsets.
		tile.SpawnLocationAlt.localPosition = new Vector3(-200, -2100, 0);
		for (int i = 0; i < 4; i++)
		{
			// The rows are 100 apart: i = 2 puts PC2 at (-870, -2150) and NPC2 at (-300, -2150).
			Empty(tile.SpawnLocation, "PC" + i).transform.localPosition = new Vector3(-870, -1950 - 100 * i, 0);
			Empty(tile.SpawnLocation, "NPC" + i).transform.localPosition = new Vector3(-300, -1950 - 100 * i, 0);
		}
		// The deployment tree sits under SceneLayout/Layout/_DEPLOYMENT, beside the Scene tile and
		// not inside it.
		Transform deployment = Empty(Empty(theme.Layout.transform, "Layout").transform, "_DEPLOYMENT").transform;
		foreach (string side in new[] { "Left", "Standard", "Ambushed" })
		{
			Transform set = Empty(Empty(deployment, side).transform, "Set0").transform;
			// Standard puts allies on the right at -200 and villains on the left at -870. Left and
			// Ambushed both use the swapped sides.
			float allyX = side == "Standard" ? -200 : -870;
			float villainX = side == "Standard" ? -870 : -200;
			Transform allies = Empty(Empty(set, "Ally").transform, "Group0").transform;
			Transform villains = Empty(Empty(set, "Villain").transform, "Group0").transform;
			for (int i = 0; i < 6; i++)
			{
				// The six spots form two columns and three rows. i % 2 adds 0 or 134 to x, and i /
				// 2 steps y down by 150, so Spot3 of the Standard allies lands at (-66, -2100).
				Empty(allies, "Spot" + i).transform.localPosition = new Vector3(allyX + 134 * (i % 2), -1950 - 150 * (i / 2), 0);
				Empty(villains, "Spot" + i).transform.localPosition = new Vector3(villainX + 134 * (i % 2), -1950 - 150 * (i / 2), 0);
			}
		}
		return theme.gameObject;
	}

	static GameObject MapTile()
	{
		// This is the root of the normal map tile, and the flash renderer and the EventIcon holder
		// are its direct children.
		TioDungeonTile tile = Make<TioDungeonTile>(null, "MapTileNormal");
		Make<SpriteRenderer>(tile.transform, "IconFlash");
		DungeonTileEventIcon icons = Make<DungeonTileEventIcon>(tile.transform, "EventIcon");
		// There are twenty-two icons, each a SpriteRenderer child of EventIcon named with an Icon
		// suffix, so "Boss" gives "BossIcon".
		foreach (string icon in new[] { "Boss", "Combat", "Dialogue", "Entrance", "Fortified", "Hazard", "Knowledge", "Loot", "LootLocked", "MapFragment", "Mining",
			"PrimaryObjective", "Runes", "SecondaryObjective", "Shrine", "Tracks", "Trap", "Unexplored", "Unknown", "VoidBreach", "Explored", "Visited" })
		{
			// Its first child marks the event finished.
			Empty(Make<SpriteRenderer>(icons.transform, icon + "Icon").transform, "Finished");
		}
		return tile.gameObject;
	}

	static GameObject TileImage()
	{
		GameObject tile = Empty(null, "Tile0");
		Make<SpriteRenderer>(tile.transform, "Variant0");
		Make<SpriteRenderer>(tile.transform, "Variant1");
		Make<SpriteRenderer>(tile.transform, "Light");
		// The component is added after the three renderers, so they already exist when Unity runs
		// its Awake, which AddComponent does at once on an active object.
		tile.AddComponent<TioTileImage>();
		return tile;
	}

	static GameObject TilePath()
	{
		// The Animator is the root, and the four part renderers are its children, one for each
		// name.
		Animator path = Make<Animator>(null, "TilePath");
		foreach (string part in new[] { "Picture", "Horizontal", "Vertical", "VerticalEnd" })
		{
			Make<SpriteRenderer>(path.transform, part);
		}
		return path.gameObject;
	}

	static void DungeonScene()
	{
		Camera();
		Make<Camera>(null, "ReflectionCamera");
		// The combat engine looks these up when it wakes.
		Canvas canvas = Make<Canvas>(null, "Canvas");
		// Unity throws if a tag is not defined in the project's tag list. The same holds for the
		// DungeonFloor, Units, Systems and UiBottom tags below.
		canvas.tag = "Canvas";
		// The Fader's CanvasGroup and Image share one object, so the group's alpha also fades that
		// image.
		Make<CanvasGroup>(canvas.transform, "Fader").gameObject.AddComponent<Image>();
		// The dungeon's name and the party's supplies, which WorldInfo writes.
		Make<TextMeshProUGUI>(Empty(canvas.transform, "WorldInfo").transform, "Info");
		Make<TextMeshProUGUI>(Empty(canvas.transform, "Resources").transform, "Info");
		Make<SpriteRenderer>(Empty(null, "Lighting").transform, "PlayerTurnLight");
		Empty(null, "DungeonFloor").tag = "DungeonFloor";
		Empty(null, "Units").tag = "Units";
		Empty(null, "_DeadUnits");
		Empty(null, "CombatEncounters");
		Empty(null, "MapGrid");
		// The objective tracker lookup below runs after this call. It needs an ObjectiveTrackerUi
		// under the canvas by then; otherwise GetComponentInChildren returns null and reading
		// .transform throws.
		TurnOrderUI turnOrder = CombatScene(canvas.gameObject);
		// The objective tracker's quest title, which entering the dungeon fills.
		ObjectiveTitleUI title = Make<ObjectiveTitleUI>(canvas.GetComponentInChildren<ObjectiveTrackerUi>().transform, "QuestTitle");
		// This second lookup finds the same tracker as the first, because only the title, not
		// another tracker, was added in between.
		canvas.GetComponentInChildren<ObjectiveTrackerUi>().QuestTitle = title;
		title.Difficulty = Make<TextMeshProUGUI>(title.transform, "Difficulty").gameObject.AddComponent<TextWithTooltip>();
		GameObject systems = Empty(null, "Systems");
		systems.tag = "Systems";
		systems.AddComponent<PlayerControl>();
		systems.AddComponent<CombatEngine>();
		// The TurnOrderUI from CombatScene is handed to the TIO engine, which goes on the same
		// Systems object after CombatEngine.
		systems.AddComponent<CombatEngineTIO>().TurnOrderUI = turnOrder;
		systems.AddComponent<DungeonTime>();
		TioDungeons dungeons = systems.AddComponent<TioDungeons>();
		// The party figures are an Animator child of Systems, and TioDungeons keeps only its
		// transform.
		dungeons.PartyFigures = Make<Animator>(systems.transform, "PartyFigures").transform;
		dungeons.DungeonUi = Make<DungeonUi>(systems.transform, "DungeonUi");
		foreach (string label in new[] { "UiText1", "UiText2", "UiText3", "UiText4" })
		{
			// Each of the four text labels gets its own tooltip component on its own object.
			Make<TextMeshProUGUI>(dungeons.DungeonUi.transform, label).gameObject.AddComponent<UiElementWithTooltip>();
		}
		Button codexNote = Make<Button>(canvas.transform, "NewCodexEntry");
		codexNote.gameObject.AddComponent<UiElementWithTooltip>();
		// The listener is added in code, so it exists only on this built object and calls this
		// scene's TioDungeons.
		codexNote.onClick.AddListener(dungeons.OnNewCodexClicked);
		dungeons.NewCodexEntry = codexNote.gameObject;
		CombatSystems(systems, canvas.gameObject);
		SystemHud(canvas.transform, SystemHudItem.HUD_SHEET, SystemHudItem.HUD_INVENTORY, SystemHudItem.HUD_JOURNAL, SystemHudItem.HUD_EXIT_DUNGEON, SystemHudItem.HUD_OPTIONS);
		// UseItemPanel writes to PlayerInventory.Instance, so that instance must be set before
		// this call or the write throws NullReferenceException.
		UseItemPanel(canvas.transform);
		Empty(canvas.transform, "UiBottom").tag = "UiBottom";
		dungeons.ExitDungeonUi = Make<ExitDungeonUi>(canvas.transform, "ExitDungeonUi");
		// ExitDungeonUi's Group is filled with a CanvasGroup that the same statement adds to the
		// ExitDungeonUi object.
		SerializedField(dungeons.ExitDungeonUi, "Group", dungeons.ExitDungeonUi.gameObject.AddComponent<CanvasGroup>());
		// This is the same path that RegisterDungeon maps to the ExitDungeonAnim builder.
		dungeons.ExitDungeonUi.ExitAnimPrefab = Prefab("Prefabs/UI/Dungeon/ExitDungeonAnim.prefab");
		// The legend's rows are named as the tile's tooltip names each icon.
		dungeons.Legend = Empty(canvas.transform, "Legend");
		foreach (string icon in new[] { "Entrance", "Enemies Detected", "Boss Battle", "Loot", "Locked", "Shrine", "Trap Detected", "Hazard Detected",
			"Event", "Reading", "Runes", "Fortified", "Goal", "Void Breach", "Unknown", "Unexplored" })
		{
			// There are sixteen rows, each an Image named Row with a Label child holding one of
			// the names above.
			Make<TextMeshProUGUI>(Make<Image>(dungeons.Legend.transform, "Row").transform, "Label").text = icon;
		}
		Placeholders(systems, "Weather", "WorldInfoUi", "Tooltip");
		// DungeonHint builds the hint object as a root before HintBar receives it.
		HintBar(systems, DungeonHint());
	}

	static UiDungeonHintObject DungeonHint()
	{
		// The hint is a root object whose children are a camp icon image and a Tooltip
		// placeholder.
		UiDungeonHintObject hint = Make<UiDungeonHintObject>(null, "UiDungeonHintObject");
		Make<Image>(hint.transform, "CampIcon");
		Placeholders(hint.gameObject, "Tooltip");
		return hint;
	}

	static GameObject ExitDungeonAnim()
	{
		GameObject anim = Empty(null, "ExitDungeonAnim");
		Make<Button>(anim.transform, "Button");
		return anim;
	}

	static GameObject ExpeditionSummary()
	{
		ExpeditionSummary summary = Make<ExpeditionSummary>(null, "ExpeditionSummary");
		GameObject go = summary.gameObject;
		SerializedField(summary, "CG", go.AddComponent<CanvasGroup>());
		// Each of the five lists is made by ScrollList on the summary's root object.
		foreach (string list in new[] { "Tsr", "ObjectiveList", "ItemsList", "RefundList", "BreakdownList" })
		{
			ScrollList(go, list);
		}
		Placeholders(go, "BannerText", "Summary");
		// One statement builds the continue button, wires its click to OnContinueButton, puts the
		// text inside it and stores that text in ContinueButtonText.
		SerializedField(summary, "ContinueButtonText", Make<TextMeshProUGUI>(OnClick<ExpeditionSummary>(go.transform, "ContinueButton", s => s.OnContinueButton()).transform, "ContinueButtonText"));
		// Each string names both the child row and the summary field the row fills. The string
		// must therefore match the field name letter for letter.
		foreach (string count in new[] { "TilesEpxlored", "CombatsCleared", "TimeSpent", "CoinTotal", "RenownTotal" })
		{
			LabelAndValueButton row = Make<LabelAndValueButton>(go.transform, count);
			row.Label = Make<TextMeshProUGUI>(row.transform, "Label");
			row.Value = Make<TextMeshProUGUI>(row.transform, "Value");
			SerializedField(summary, count, row);
		}
		summary.PartyListScreen = Empty(go.transform, "PartyListScreen");
		summary.ObjectiveListScreen = Empty(go.transform, "ObjectiveListScreen");
		summary.ListItemPrefab = Prefab("Prefabs/UI/Inventory/InvItemGraphic.prefab");
		// The roster card is built as a separate root, not under the summary, and is stored as the
		// RosterCardPrefab template.
		ExpeditionSummaryRosterCard card = Make<ExpeditionSummaryRosterCard>(null, "RosterCard");
		Placeholders(card.gameObject, "FrameHighlight", "Name", "ExtraInfo", "XpMeter", "Portrait", "HeadInjury", "TorsoInjury", "LegInjury", "ArmInjury", "BrokenGear");
		foreach (string text in new[] { "FatigueLength", "KillsText", "DmgDealtText", "DmgTaken", "HealText", "LoyaltyChange", "ClassIcon" })
		{
			SerializedField(card, text, Make<TextMeshProUGUI>(card.transform, text));
			// Find looks only at direct children, which is where the Make call just above created
			// this text under the same name.
			card.transform.Find(text).gameObject.AddComponent<UiElementWithTooltip>();
		}
		SerializedField(summary, "RosterCardPrefab", card.gameObject);
		// Like the roster card, the refund row is a separate root and ends up as
		// RefundListItemPrefab.
		RefundRowItem refund = Make<RefundRowItem>(null, "RefundRow");
		refund.gameObject.AddComponent<Animator>();
		Empty(Empty(refund.transform, "Container").transform, "BG");
		Placeholders(refund.gameObject, "RefundedItemText", "ExchangedIntoItemText", "CurDurabilityText", "CoinImage", "ArrowImage");
		foreach (string item in new[] { "RefundedItem", "ExchangedIntoItem" })
		{
			// The row shows its items in minimal mode: their highlight's image off and their frame hidden.
			InvItemGraphic slot = ItemSlot(Empty(refund.transform, item));
			SerializedField(slot, "HighlightBG", Make<Image>(slot.transform, "HighlightBG").gameObject);
			Empty(slot.transform, "Frame");
			SerializedField(refund, item, slot);
		}
		summary.RefundListItemPrefab = refund.gameObject;
		return go;
	}

	/// <summary>The list's first row is the row it copies; the party's inventory keeps the panel.</summary>
	static void UseItemPanel(Transform canvas)
	{
		// The panel hangs off the canvas, with its list, thumbnails and skills as children.
		// UseItemBG is made on the canvas itself, beside the panel.
		UseItemUi panel = Make<UseItemUi>(canvas, "UseItemUi");
		TioScrollRect list = Make<TioScrollRect>(panel.transform, "ItemsScrollRect");
		list.content = (RectTransform)Empty(list.transform, "Content").transform;
		SerializedField(panel, "ItemsScrollRect", list);
		SerializedField(panel, "RT", (RectTransform)list.transform);
		// The row template is the Item child of Content, and it gets a CanvasGroup on its own
		// object.
		panel.prefabItem = ItemSlot<EquipScreenItemGraphic>(Empty(list.content, "Item")).gameObject;
		panel.prefabItem.AddComponent<CanvasGroup>();
		panel.Thumbnails = (RectTransform)Empty(panel.transform, "Thumbnails").transform;
		panel.BG = Empty(canvas, "UseItemBG");
		// There are twelve skill slots, filled in index order as Skill0 to Skill11. Each slot gets
		// an Image, a SelectedFrame child and a tooltip.
		panel.Skills = new OutOfCombatSkillUI[12];
		for (int i = 0; i < panel.Skills.Length; i++)
		{
			panel.Skills[i] = Make<OutOfCombatSkillUI>(panel.transform, "Skill" + i);
			panel.Skills[i].gameObject.AddComponent<Image>();
			SerializedField(panel.Skills[i], "SelectedFrame", Empty(panel.Skills[i].transform, "SelectedFrame"));
			SerializedField(panel.Skills[i], "Tooltip", panel.Skills[i].gameObject.AddComponent<UiElementWithTooltip>());
		}
		SerializedField(panel, "AbilityDraggablePrefab", Make<Image>(panel.transform, "AbilityDraggable").gameObject);
		SerializedField(panel, "UseItemText", Make<TextMeshProUGUI>(panel.transform, "UseItemText"));
		panel.Warning = Make<TextMeshProUGUI>(panel.transform, "Warning");
		// This sets the inventory singleton's reference, so building the panel again replaces it
		// with the newer panel's object.
		PlayerInventory.Instance.useItemUi = panel.gameObject;
	}

	/// <summary>The editor's click trigger of a unit's stats panel.</summary>
	public class ClicksStatsPanel : MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			// A PlayerStatsUI must sit on the same object. Otherwise GetComponent returns null and
			// the call throws NullReferenceException.
			GetComponent<PlayerStatsUI>().OnClick(eventData);
		}
	}

	/// <summary>The confirm text sits in its button, which goes when no camp is left.</summary>
	static GameObject PreCampingScreen()
	{
		PreCampingScreen screen = Make<PreCampingScreen>(null, "PreCampingScreen");
		// Each button is wired to its handler and gets its text as a child, and that child is what
		// the screen's text field holds.
		SerializedField(screen, "ConfirmText", Make<TextMeshProUGUI>(OnClick<PreCampingScreen>(screen.transform, "ConfirmButton", s => s.OnConfirm()).transform, "ConfirmText"));
		SerializedField(screen, "CancelText", Make<TextMeshProUGUI>(OnClick<PreCampingScreen>(screen.transform, "CancelButton", s => s.OnCancel()).transform, "CancelText"));
		Placeholders(screen.gameObject, "Header", "Description", "RemainingCamps", "ItemsScrollRect");
		return screen.gameObject;
	}

	static GameObject IncensePop()
	{
		// The incense popup is not registered as a prefab; CampingScreen builds one each time it
		// runs and keeps it as its popup template.
		CampingIncenseSelectionPop pop = Make<CampingIncenseSelectionPop>(null, "CampingIncenseSelectionPop");
		TioScrollRect list = Make<TioScrollRect>(pop.transform, "ScrollRect");
		list.content = (RectTransform)Empty(list.transform, "Content").transform;
		SerializedField(pop, "ScrollRect", list);
		// The list row is its own root object, filled in and stored as ListItemPrefab rather than
		// placed in the scroll content.
		CampingIncenseListItem row = Make<CampingIncenseListItem>(null, "Incense");
		SerializedField(row, "Name", Make<TextMeshProUGUI>(row.transform, "Name"));
		SerializedField(row, "Cost", Make<TextMeshProUGUI>(row.transform, "Cost"));
		SerializedField(row, "BG", Empty(row.transform, "BG"));
		SerializedField(pop, "ListItemPrefab", row.gameObject);
		Placeholders(pop.gameObject, "Header", "IncenseNameText", "CostInfoText", "PrimaryEffectHeaderText", "PrimaryEffecText", "SecondaryEffectHeaderText", "SecondaryEffecText");
		OnClick<CampingIncenseSelectionPop>(pop.transform, "CloseButton", p => p.OnCloseSelected());
		return pop.gameObject;
	}

	static GameObject CampingScreen()
	{
		CampingScreen screen = Make<CampingScreen>(null, "CampingScreen");
		GameObject go = screen.gameObject;
		// The begin button's text is on the button itself: the code sets it through the button once the button is hidden.
		screen.BeginCampButton = OnClick<CampingScreen>(go.transform, "BeginCampButton", s => s.OnBeginCampButton());
		SerializedField(screen, "CampingButtonText", screen.BeginCampButton.gameObject.AddComponent<TextMeshProUGUI>());
		// The incense button's click goes to IncenseClick, and the tooltip component on that
		// button is what IncenseTooltip holds.
		SerializedField(screen, "IncenseTooltip", OnClick<CampingScreen>(go.transform, "IncenseButton", s => s.IncenseClick()).gameObject.AddComponent<UiElementWithTooltip>());
		screen.IncensePopupPrefab = IncensePop();
		TioScrollRect lookouts = Make<TioScrollRect>(go.transform, "LookoutList");
		SerializedField(screen, "LookoutList", lookouts);
		lookouts.content = (RectTransform)Empty(lookouts.transform, "Content").transform;
		// Two lookout buttons go into the list's Content, and each is given the screen and its
		// index, 0 or 1.
		for (int i = 0; i < 2; i++)
		{
			CampingLookoutButton lookout = Make<CampingLookoutButton>(lookouts.content, "Lookout" + i);
			lookout.Screen = screen;
			lookout.Index = i;
			SerializedField(lookout, "HighlightBG", Empty(lookout.transform, "HighlightBG"));
			SerializedField(lookout, "Text", Make<TextMeshProUGUI>(lookout.transform, "Text"));
		}
		Placeholders(go, "IncenseList", "Header", "CampLengthText", "LookoutText", "EffectsOfIncenseText", "SecondaryEffectsOfIncenseText",
			"EffectsOfIncenseHeader", "SecondaryEffectsOfIncenseHeader", "IncenseHeaderText", "IncenseTimeText", "DetailsText",
			"IncenseAnimHighlight", "IncenseAnimDefault", "PrimaryHeaderTooltip", "SecondaryHeaderTooltip", "FaderGroup", "TimeRemainingAnimator");
		// Both hint buttons go through the same Hint helper and differ only in name.
		Hint(screen, "HintLeftBtn");
		Hint(screen, "HintRightBtn");
		Transform pips = Empty(go.transform, "TimePipsTransform").transform;
		SerializedField(screen, "TimePipsTransform", pips);
		// Ten pips, Pip0 to Pip9, go under the transform the screen holds as TimePipsTransform.
		for (int i = 0; i < 10; i++)
		{
			Make<Image>(pips, "Pip" + i);
		}
		// Four portraits each get name, portrait and health placeholders, and the filled array is
		// then assigned whole to Portraits.
		PlayerStatsCampingUI[] portraits = new PlayerStatsCampingUI[4];
		for (int i = 0; i < portraits.Length; i++)
		{
			portraits[i] = Make<PlayerStatsCampingUI>(go.transform, "Portrait" + i);
			Placeholders(portraits[i].gameObject, "CharacterName", "Portrait", "Health");
		}
		SerializedField(screen, "Portraits", portraits);
		return go;
	}
}
