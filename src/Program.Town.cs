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
	/// <summary>
	/// Builds the town, guild and item screens in code. RegisterTown pairs each prefab path with a
	/// factory, and each factory adds the game's component to a new root. Its serialized fields are
	/// filled with children named after those fields through Part, List, Hints and Hint, and its
	/// buttons are wired through OnClick. Screens that open other screens receive them as prefabs
	/// loaded through Prefab, which reads the "global" asset bundle by path, so registration and
	/// use meet only by matching path strings. The two TownPrefabs overloads attach hub screens,
	/// guild management and the character customizer to the world map and city viewer components.
	/// </summary>
	static void RegisterTown()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/City/TownHubScreen.prefab", TownHubScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/InTownHubScreen.prefab", InTownHubScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/TownInnScreen.prefab", TownInnScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/ContractNegotiationsScreen.prefab", ContractNegotiationsScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/MerchantScreen.prefab", MerchantScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/City/InfirmaryScreen.prefab", InfirmaryScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildManagementDetails.prefab", GuildManagementDetails);
		// The affinity card is the shared roster card built with GuildMemberAffinityCard as the
		// component type.
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildMemberAffinityCard.prefab", () => RosterCard<GuildMemberAffinityCard>(new GameObject("GuildMemberAffinityCard")).gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/AssignJobPopup.prefab", AssignJobPopup);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildCharacterAbilityUpgradesScreen.prefab", AbilityUpgradesScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/TextInteraction/Codex.prefab", Codex);
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/ReadableScreen.prefab", ReadableScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildHistoryNew.prefab", GuildHistoryScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildStorageScreen.prefab", GuildStorageScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildReputationScreen.prefab", GuildReputationScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/GuildPerkUpgradesScreen.prefab", GuildPerkUpgradesScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/RepairItemScreen.prefab", RepairItemScreen);
		// The plain item slot with the base InvItemGraphic type.
		EngineHost.RegisterPrefab("Prefabs/UI/Inventory/InvItemGraphic.prefab", () => ItemSlot(new GameObject("InvItemGraphic")).gameObject);
		EngineHost.RegisterPrefab("Prefabs/UI/Tooltips/ItemDescriptionCondensedHover.prefab", ItemTooltip);
	}

	/// <summary>The character customizer opens on the map's screen-space canvas.</summary>
	static void TownPrefabs(WorldMapCanvasUi mapUi)
	{
		SerializedField(mapUi, "TownHubScreenPrefab", Prefab("Prefabs/UI/City/TownHubScreen.prefab"));
		// A new root canvas tagged "CanvasScreenSpace".
		Make<Canvas>(null, "CanvasScreenSpace").tag = "CanvasScreenSpace";
	}

	/// <summary>
	/// Fills three prefab fields. The SystemsManager and GuildManager components are expected on
	/// the same GameObject as the viewer, because GetComponent only searches that object.
	/// </summary>
	static void TownPrefabs(CityViewerController viewer)
	{
		SerializedField(viewer, "InsideTownHubScreenPrefab", Prefab("Prefabs/UI/City/InTownHubScreen.prefab"));
		SerializedField(viewer.GetComponent<SystemsManager>(), "GuildManagementPrefab", Prefab("Prefabs/UI/Guild/GuildManagementDetails.prefab"));
		// The customizer is passed as the component built in code, not loaded from the bundle.
		SerializedField(viewer.GetComponent<GuildManager>(), "CharacterCustomizerPrefab", CharacterCustomizer());
	}

	/// <summary>
	/// Builds the character customizer: a portrait, first and last name inputs, a Prev/Next row for
	/// every portrait layer, and randomize, accept and cancel buttons.
	/// </summary>
	static CharacterCustomizerScreen CharacterCustomizer()
	{
		GameObject go = new GameObject("CharacterCustomizerScreen");
		CharacterCustomizerScreen screen = go.AddComponent<CharacterCustomizerScreen>();
		Part<TioPortraits>(screen, "Portrait");
		foreach (string name in new[] { "FirstNameInput", "LastNameInput" })
		{
			TextInput input = Part<TextInput>(screen, name);
			// Each name input gets an InputField on its own child, stored in the TextInput's
			// InputField field.
			SerializedField(input, "InputField", Node(input.gameObject, "InputField").AddComponent<InputField>());
		}
		// One row per PortraitLayerEnum value from 0 up to, but not including, Count. Each row is
		// named by the enum value's ToString.
		for (PortraitLayerEnum layer = 0; layer < PortraitLayerEnum.Count; layer++)
		{
			// The copy is needed because a for loop shares one variable across iterations; without
			// it every button would pass Count. With the copy, the row for layer 0 calls
			// PrevOption(0) and NextOption(0).
			int index = (int)layer;
			GameObject row = Node(go, layer.ToString());
			OnClick<CharacterCustomizerScreen>(row.transform, "Prev", s => s.PrevOption(index));
			OnClick<CharacterCustomizerScreen>(row.transform, "Next", s => s.NextOption(index));
		}
		OnClick<CharacterCustomizerScreen>(go.transform, "RandomizeButton", s => s.OnRandomize());
		OnClick<CharacterCustomizerScreen>(go.transform, "AcceptButton", s => s.OnAccept());
		OnClick<CharacterCustomizerScreen>(go.transform, "CancelButton", s => s.OnCancel());
		return screen;
	}

	/// <summary>
	/// Nine LabelAndValueButton rows go straight into the screen's public fields, followed by
	/// meters, an event link text and three buttons.
	/// </summary>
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
		// OnClick returns the Button, which is stored in the field and then receives its Text
		// child.
		screen.EnterCityButton = OnClick<TownHubScreen>(go.transform, "EnterCityButton", s => s.OnEnterCityButtonClicked());
		Child<TextMeshProUGUI>(screen.EnterCityButton.gameObject, "Text");
		screen.CloseButton = OnClick<TownHubScreen>(go.transform, "CloseButton", s => s.OnClosePressed());
		// The Details button calls OnHistoryButton.
		screen.DetailsButton = OnClick<TownHubScreen>(go.transform, "DetailsButton", s => s.OnHistoryButton());
		Child<TextMeshProUGUI>(screen.DetailsButton.gameObject, "Text");
		return go;
	}

	/// <summary>
	/// The inn, merchant and infirmary screens are loaded through the bundle and stored as prefabs;
	/// this screen only opens them.
	/// </summary>
	static GameObject InTownHubScreen()
	{
		GameObject go = new GameObject("InTownHubScreen");
		InTownHubScreen screen = go.AddComponent<InTownHubScreen>();
		screen.CityAnimator = go.AddComponent<Animator>();
		SerializedField(screen, "TavernScreenPrefab", Prefab("Prefabs/UI/City/TownInnScreen.prefab"));
		SerializedField(screen, "MerchantScreenPrefab", Prefab("Prefabs/UI/City/MerchantScreen.prefab"));
		SerializedField(screen, "InfirmaryScreenPrefab", Prefab("Prefabs/UI/City/InfirmaryScreen.prefab"));
		OnClick<InTownHubScreen>(go.transform, "TavernButton", s => s.OnTavernButtonClicked());
		OnClick<InTownHubScreen>(go.transform, "MerchantButton", s => s.OnMerchantButtonClicked());
		OnClick<InTownHubScreen>(go.transform, "InfirmaryButton", s => s.OnInfirmaryButtonClicked());
		OnClick<InTownHubScreen>(go.transform, "ContractsButton", s => s.OnContractsButtonClicked());
		OnClick<InTownHubScreen>(go.transform, "BountyButton", s => s.OnBountyButtonClicked());
		// The exit button skips this screen and calls ExitCity on CityViewerController.Instance,
		// which is looked up at click time.
		OnClick<InTownHubScreen>(go.transform, "ExitButton", s => CityViewerController.Instance.ExitCity());
		return go;
	}

	/// <summary>
	/// Builds the inn with its recruit list and hint bar, and stores a recruit row template (cost,
	/// level, portrait, details button) as its list item prefab.
	/// </summary>
	static GameObject TownInnScreen()
	{
		GameObject go = new GameObject("TownInnScreen");
		TownInnScreen screen = go.AddComponent<TownInnScreen>();
		List(screen, "RecruitList");
		Hints(screen);
		GameObject row = new GameObject("RecruitCompactListItem");
		RecruitCompactListItem item = row.AddComponent<RecruitCompactListItem>();
		// The cost child is made as a TextWithTooltip, and a TextMeshProUGUI is added to the same
		// object afterwards.
		Part<TextWithTooltip>(item, "Cost").gameObject.AddComponent<TextMeshProUGUI>();
		Part<CharacterLevelObject>(item, "Level");
		Part<TioPortraits>(item, "Portrait");
		// The details button is bound to the row's GetAdditionalInfo, and its tooltip component
		// goes into the row's Details field.
		Button details = OnClick<RecruitCompactListItem>(row.transform, "RosterDetailsButton", r => r.GetAdditionalInfo());
		SerializedField(item, "Details", details.gameObject.AddComponent<UiElementWithTooltip>());
		SerializedField(screen, "RecruitListItemPrefab", row);
		return go;
	}

	static GameObject ContractNegotiationsScreen()
	{
		GameObject go = new GameObject("ContractNegotiationsScreen");
		ContractNegotiationsScreen screen = go.AddComponent<ContractNegotiationsScreen>();
		List(screen, "Tsr");
		GuildMemberRosterCard card = RosterCard<GuildMemberRosterCard>(Node(go, "RosterCard"));
		// The whole card is clickable: a Button on the card's own object calls the screen's
		// OnClickCard.
		OnClick<ContractNegotiationsScreen>(card.gameObject.AddComponent<Button>(), s => s.OnClickCard());
		SerializedField(screen, "RosterCard", card);
		SerializedField(screen, "CloseButton", OnClick<ContractNegotiationsScreen>(go.transform, "CloseButton", s => s.OnCloseButtonPressed()));
		// The list rows use the scripted event text choice from the quest piece, loaded through
		// the bundle by its registered path.
		SerializedField(screen, "ListItemPrefab", Prefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventTextChoice.prefab"));
		return go;
	}

	static GameObject InfirmaryScreen()
	{
		GameObject go = new GameObject("InfirmaryScreen");
		InfirmaryScreen screen = go.AddComponent<InfirmaryScreen>();
		Hints(screen);
		List(screen, "PatientList");
		List(screen, "BedList");
		// The patient row template has only a portrait.
		InfirmaryPatientListItem patient = new GameObject("InfirmaryPatientListItem").AddComponent<InfirmaryPatientListItem>();
		Part<TioPortraits>(patient, "Portrait");
		SerializedField(screen, "PatientListItemPrefab", patient.gameObject);
		InfirmaryBedListitem bed = new GameObject("InfirmaryBedListitem").AddComponent<InfirmaryBedListitem>();
		Part<TioPortraits>(bed, "Portrait");
		// A filled bed hides the empty bed's text.
		GameObject empty = Node(bed.gameObject, "EmptyBedGameObject");
		SerializedField(bed, "EmptyBedGameObject", empty);
		SerializedField(bed, "EmptyBedText", Child<TextMeshProUGUI>(empty, "EmptyBedText"));
		Part<LinkText>(bed, "InjuriesLinkText");
		SerializedField(screen, "BedListItemPrefab", bed.gameObject);
		// The patient details text also carries a LinkText.
		Part<TextMeshProUGUI>(screen, "PatientDetails").gameObject.AddComponent<LinkText>();
		return go;
	}

	/// <summary>
	/// Builds the guild's character management screen: four lists, the roster card, equipped-item
	/// slots, ten attribute rows, four ability icons, a filter dropdown and the action buttons. It
	/// also sets templates for traits, gear and the mini roster card.
	/// </summary>
	static GameObject GuildManagementDetails()
	{
		GameObject go = new GameObject("GuildManagementDetails");
		GuildManagementDetails screen = go.AddComponent<GuildManagementDetails>();
		Hints(screen);
		foreach (string list in new[] { "TraitsScrollRect", "AttributesScrollRect", "ItemsScrollRectGearStorage", "RosterList" })
		{
			List(screen, list);
		}
		SerializedField(screen, "RosterCard", RosterCard<GuildMemberRosterCard>(Node(go, "RosterCard")));
		SimpleListItem trait = new GameObject("SimpleListItem").AddComponent<SimpleListItem>();
		SerializedField(screen, "ListItemPrefabTrait", trait.gameObject);
		// The gear template is a separate EquipScreenItemGraphic object; the four equipped slots
		// below are children of the screen.
		SerializedField(screen, "ListItemPrefabGear", ItemSlot<EquipScreenItemGraphic>(new GameObject("EquipScreenItemGraphic")).gameObject);
		foreach (string slot in new[] { "CurOffhandItem", "CurArmorItem", "CurWeaponItem", "CurOtherItem" })
		{
			SerializedField(screen, slot, ItemSlot<EquipScreenItemGraphic>(Node(go, slot)));
		}
		// Each stat row goes under AttributesScrollRect/Content, which the List call above
		// created, so this loop must follow it. Each row gets three tooltips, a spend button, six
		// spent and six empty pips, and is stored in the screen's field named after the stat.
		foreach (string stat in new[] { "HP", "Pwr", "Morale", "Mending", "CritChance", "Acc", "Def", "Evasion", "Speed", "Move" })
		{
			AttributeListItem item = Child<AttributeListItem>(screen.transform.Find("AttributesScrollRect/Content").gameObject, stat);
			foreach (string tip in new[] { "Tooltip", "LabelTooltip", "ButtonTooltip" })
			{
				Part<UiElementWithTooltip>(item, tip);
			}
			// The spend button is stored as its GameObject, not as the Button.
			SerializedField(item, "SpendPointButton", OnClick<AttributeListItem>(item.transform, "SpendPointButton", a => a.SpendPoint()).gameObject);
			SerializedField(item, "SpentPoints", Pips(item.gameObject, "SpentPoint"));
			SerializedField(item, "EmptyPoints", Pips(item.gameObject, "EmptyPoint"));
			SerializedField(screen, stat, item);
		}
		Part<TextMeshProUGUI>(screen, "Passive").gameObject.AddComponent<UiElementWithTooltip>();
		// Exactly four icons, AbilityIcon0 through AbilityIcon3, stored as one array.
		AbilityIcon[] icons = new AbilityIcon[4];
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = Icon(Child<AbilityIcon>(go, "AbilityIcon" + i));
		}
		SerializedField(screen, "AbilityIcons", icons);
		// Listen hooks the dropdown's change to OnFilterChanged and returns the dropdown it
		// hooked.
		Listen<GuildManagementDetails>(Part<TMP_Dropdown>(screen, "FilterDropdown"), s => s.OnFilterChanged());
		SerializedField(screen, "AbilityUpgradeScreenPrefab", Prefab("Prefabs/UI/Guild/GuildCharacterAbilityUpgradesScreen.prefab"));
		// The refund button is built and its Text child added; the next line finds it again by
		// name to store its GameObject.
		Child<TextMeshProUGUI>(OnClick<GuildManagementDetails>(go.transform, "RefundAttributesButton", s => s.OnRefundAttributes()).gameObject, "Text");
		SerializedField(screen, "RefundAttributesButton", go.transform.Find("RefundAttributesButton").gameObject);
		SerializedField(screen, "ContractButton", OnClick<GuildManagementDetails>(go.transform, "ContractButton", s => s.OnContractButton()).gameObject);
		SerializedField(screen, "AffinityButton", OnClick<GuildManagementDetails>(go.transform, "AffinityButton", s => s.OnAffinity()).gameObject);
		OnClick<GuildManagementDetails>(go.transform, "BioButton", s => s.OnBiography());
		OnClick<GuildManagementDetails>(go.transform, "DismissButton", s => s.OnDismiss());
		OnClick<GuildManagementDetails>(go.transform, "RepairAllButton", s => s.OnRepairAll());
		OnClick<GuildManagementDetails>(go.transform, "PrevCharacterButton", s => s.OnPrevCharacter());
		OnClick<GuildManagementDetails>(go.transform, "NextCharacterButton", s => s.OnNextCharacter());
		OnClick<GuildManagementDetails>(go.transform, "CloseButton", s => s.CloseButtonCallback());
		Hint(screen, "RosterSortText");
		// The mini roster card template has extra info with a tooltip, an XP meter and a portrait.
		RosterCardMini mini = new GameObject("RosterCardMini").AddComponent<RosterCardMini>();
		Part<TextMeshProUGUI>(mini, "ExtraInfo").gameObject.AddComponent<UiElementWithTooltip>();
		Part<TioMeter>(mini, "XpMeter");
		Part<TioPortraits>(mini, "Portrait");
		SerializedField(screen, "RosterCardPrefab", mini.gameObject);
		// No enchantment hangs on the cursor when the screen opens: the field holds nothing (a destroyed object, which
		// the engine's null check counts as none and the stand-in does not fill).
		RectTransform none = (RectTransform)new GameObject("CursorAttachedItem").transform;
		UnityEngine.Object.DestroyImmediate(none.gameObject);
		SerializedField(screen, "CursorAttachedItem", none);
		return go;
	}

	/// <summary>
	/// Builds the ability upgrade screen: an ability icon, a tooltip with four value texts and four
	/// icons, twelve tier items, and apply, undo, revert-all and close buttons.
	/// </summary>
	static GameObject AbilityUpgradesScreen()
	{
		GameObject go = new GameObject("GuildCharacterAbilityUpgradesScreen");
		GuildCharacterAbilityUpgradesScreen screen = go.AddComponent<GuildCharacterAbilityUpgradesScreen>();
		Hints(screen);
		Icon(Part<AbilityIcon>(screen, "AbilityIcon"));
		AbilityToolTipUi tooltip = Part<AbilityToolTipUi>(screen, "AbilityTooltip");
		tooltip.gameObject.AddComponent<VerticalLayoutGroup>();
		foreach (string tip in new[] { "CostValue", "RangeValue", "CastTimeValue", "AttackPowerValue" })
		{
			Part<TextMeshProUGUI>(tooltip, tip).gameObject.AddComponent<UiElementWithTooltip>();
		}
		foreach (string tip in new[] { "ChargesIcon", "RangeIcon", "CastTimeIcon", "DamageIcon" })
		{
			Part<Image>(tooltip, tip).gameObject.AddComponent<UiElementWithTooltip>();
		}
		// Twelve items named Tier0_0 to Tier3_1: two in tier 0, four each in tiers 1 and 2, and
		// two in tier 3. Each holds a reference back to the screen.
		foreach (string tier in new[] { "0_0", "0_1", "1_0", "1_1", "1_2", "1_3", "2_0", "2_1", "2_2", "2_3", "3_0", "3_1" })
		{
			Part<AbilityUpgradeScreenItem>(screen, "Tier" + tier).Screen = screen;
		}
		// These three buttons are stored as GameObjects; the close button is wired but not stored.
		SerializedField(screen, "ApplyButton", OnClick<GuildCharacterAbilityUpgradesScreen>(go.transform, "ApplyButton", s => s.OnApplyButton()).gameObject);
		SerializedField(screen, "UndoButton", OnClick<GuildCharacterAbilityUpgradesScreen>(go.transform, "UndoButton", s => s.OnUndoButton()).gameObject);
		SerializedField(screen, "RevertAllButton", OnClick<GuildCharacterAbilityUpgradesScreen>(go.transform, "RevertAllButton", s => s.RevertAll()).gameObject);
		OnClick<GuildCharacterAbilityUpgradesScreen>(go.transform, "CloseButton", s => s.OnClose());
		return go;
	}

	/// <summary>The equipped frame's first child marks the ability in use.</summary>
	static AbilityIcon Icon(AbilityIcon icon)
	{
		icon.IsEquippedObject = Node(icon.gameObject, "IsEquippedObject");
		Node(icon.IsEquippedObject, "InUse");
		return icon;
	}

	static GameObject AssignJobPopup()
	{
		GameObject go = new GameObject("AssignJobPopup");
		// Builds the job pop-up: a job list, a cost text, an assign button that is both wired and
		// stored, a close button, and a job row template.
		AssignJobPopup popup = go.AddComponent<AssignJobPopup>();
		Hints(popup);
		List(popup, "ScrollRect");
		Part<TextMeshProUGUI>(popup, "CostText").gameObject.AddComponent<UiElementWithTooltip>();
		Button assign = OnClick<AssignJobPopup>(go.transform, "AssignJobButton", p => p.ApplyJob());
		assign.gameObject.AddComponent<UiElementWithTooltip>();
		SerializedField(popup, "AssignJobButton", assign);
		OnClick<AssignJobPopup>(go.transform, "CloseButton", p => p.OnCloseSelected());
		JobListItem row = new GameObject("JobListItem").AddComponent<JobListItem>();
		// The row's pop-up is set by the pop-up that fills the list.
		row.Screen = popup;
		SerializedField(popup, "ListItemPrefab", row.gameObject);
		return go;
	}

	/// <summary>
	/// Builds the codex: a category list, a search field, expandable category and entry templates,
	/// three page templates with their texts, and page and close buttons.
	/// </summary>
	static GameObject Codex()
	{
		GameObject go = new GameObject("Codex");
		CodexManager codex = go.AddComponent<CodexManager>();
		Hints(codex);
		// The category list's content stacks its children vertically.
		List(codex, "CategoryList").content.gameObject.AddComponent<VerticalLayoutGroup>();
		codex.SearchFieldText = Child<TextInput>(go, "SearchFieldText");
		// The search InputField is created under the TextInput and hooked to
		// OnSearchFieldTextChange. Listen returns it, so the same component is also stored in the
		// TextInput's InputField field.
		SerializedField(codex.SearchFieldText, "InputField", Listen<CodexManager>(Child<InputField>(codex.SearchFieldText.gameObject, "InputField"), c => c.OnSearchFieldTextChange()));
		ExpandableListItem category = new GameObject("ExpandableListItem").AddComponent<ExpandableListItem>();
		SerializedField(category, "CodexRectContainer", (RectTransform)Node(category.gameObject, "CodexRectContainer").transform);
		// Found again by name to add the layout, since the line above stored only the transform.
		category.transform.Find("CodexRectContainer").gameObject.AddComponent<VerticalLayoutGroup>();
		SerializedField(category, "ArrowExpanded", Child<Image>(category.gameObject, "ArrowExpanded").gameObject);
		SerializedField(category, "ArrowCollapsed", Child<Image>(category.gameObject, "ArrowCollapsed").gameObject);
		codex.CategoryPrefab = category;
		codex.EntryPrefab = new GameObject("SimpleListItem").AddComponent<SimpleListItem>();
		foreach (string page in new[] { "Basic", "Enemy", "Journal" })
		{
			GameObject template = Node(go, page + "Template");
			SerializedField(codex, page + "Template", template);
			// Basic gets two texts and Journal three, including PaperPageText. Any other page,
			// here only Enemy, falls to the last arm and gets EnemyName and Description.
			foreach (string text in page == "Basic" ? new[] { "BasicHeader", "BasicTextDescription" } : page == "Journal" ? new[] { "JournalHeader", "JournalDescription", "PaperPageText" } : new[] { "EnemyName", "Description" })
			{
				SerializedField(codex, text, Child<TextMeshProUGUI>(template, text));
			}
		}
		codex.PrevButton = OnClick<CodexManager>(go.transform, "PrevButton", c => c.OnPrevJournalPage()).gameObject;
		codex.NextButton = OnClick<CodexManager>(go.transform, "NextButton", c => c.OnNextJournalPage()).gameObject;
		OnClick<CodexManager>(go.transform, "CloseButton", c => c.OnClose());
		return go;
	}

	static GameObject ReadableScreen()
	{
		GameObject go = new GameObject("ReadableScreen");
		ReadableScreen screen = go.AddComponent<ReadableScreen>();
		Hints(screen);
		// The page buttons are stored as GameObjects on the screen's public fields.
		screen.PrevButton = OnClick<ReadableScreen>(go.transform, "PrevButton", s => s.OnPrevPage()).gameObject;
		screen.NextButton = OnClick<ReadableScreen>(go.transform, "NextButton", s => s.OnNextPage()).gameObject;
		OnClick<ReadableScreen>(go.transform, "CloseButton", s => s.OnClose());
		return go;
	}

	/// <summary>
	/// Builds the guild history screen: achievement and member lists, an XP meter, an editable
	/// guild name, and row, member and divider templates.
	/// </summary>
	static GameObject GuildHistoryScreen()
	{
		GameObject go = new GameObject("GuildHistoryNew");
		GuildHistoryScreen screen = go.AddComponent<GuildHistoryScreen>();
		Hints(screen);
		List(screen, "AchievementsScrollRect");
		List(screen, "MemberScrollRect");
		Part<TioMeter>(screen, "GuildXpMeter");
		TextInput name = Part<TextInput>(screen, "GuildNameInput");
		// The name is taken when its editing ends; the screen refuses an empty one.
		SerializedField(name, "InputField", Listen<GuildHistoryScreen>(Node(name.gameObject, "InputField").AddComponent<InputField>(), s => s.OnNameUpdate(), true));
		GuildMemberHistoryListItem note = new GameObject("GuildMemberHistoryListItem").AddComponent<GuildMemberHistoryListItem>();
		SerializedField(screen, "ListItemPrefab", note.gameObject);
		GuildHistoryMembeItem member = new GameObject("GuildHistoryMembeItem").AddComponent<GuildHistoryMembeItem>();
		SerializedField(screen, "MemberItemPrefab", member.gameObject);
		// The divider template is a bare GameObject.
		SerializedField(screen, "DivPrefab", new GameObject("Div"));
		OnClick<GuildHistoryScreen>(go.transform, "CloseButton", s => s.CloseButtonCallback());
		return go;
	}

	/// <summary>
	/// Builds guild storage: an item list, a sort hint, a filter name and dropdown, an item
	/// template and the repair screen prefab.
	/// </summary>
	static GameObject GuildStorageScreen()
	{
		GameObject go = new GameObject("GuildStorageScreen");
		GuildManagementStorageScreen screen = go.AddComponent<GuildManagementStorageScreen>();
		Hints(screen);
		List(screen, "ItemsScrollRect");
		Hint(screen, "SortHint");
		// The filter name is made as a TextWithTooltip, with a TextMeshProUGUI added to the same
		// object.
		Part<TextWithTooltip>(screen, "FilterName").gameObject.AddComponent<TextMeshProUGUI>();
		Listen<GuildManagementStorageScreen>(Part<TMP_Dropdown>(screen, "FilterDropdown"), s => s.OnFilterChanged());
		SerializedField(screen, "ListItemPrefab", ItemSlot<EquipScreenItemGraphic>(new GameObject("EquipScreenItemGraphic")).gameObject);
		SerializedField(screen, "RepairPrefab", Prefab("Prefabs/UI/Screens/RepairItemScreen.prefab"));
		OnClick<GuildManagementStorageScreen>(go.transform, "CloseButton", s => s.CloseButtonCallback());
		return go;
	}

	/// <summary>The row's children stand in the order it reads them: its background first, the name and kingdom texts third
	/// and fourth.</summary>
	static GameObject GuildReputationScreen()
	{
		GameObject go = new GameObject("GuildReputationScreen");
		GuildReputationScreen screen = go.AddComponent<GuildReputationScreen>();
		Hints(screen);
		foreach (string list in new[] { "CityRepList", "HouseRepList", "FactionRepList" })
		{
			// Each reputation list also gets a vertical scrollbar child.
			TioScrollRect rect = List(screen, list);
			rect.verticalScrollbar = Child<Scrollbar>(rect.gameObject, "Scrollbar");
		}
		Hint(screen, "TopHint");
		// The row's children, created in this order, are BG, Meter, Name and Kingdom.
		ReputationGridListItem row = new GameObject("ReputationGridListItem").AddComponent<ReputationGridListItem>();
		Node(row.gameObject, "BG");
		Part<TioMeter>(row, "Meter");
		Child<TextMeshProUGUI>(row.gameObject, "Name");
		Child<TextMeshProUGUI>(row.gameObject, "Kingdom");
		SerializedField(row, "LocateButton", OnClick<ReputationGridListItem>(row.transform, "LocateButton", r => r.LocateOnMapClicked()).gameObject);
		SerializedField(screen, "ListItemPrefab", row.gameObject);
		OnClick<GuildReputationScreen>(go.transform, "CloseButton", s => s.CloseButtonPress());
		return go;
	}

	/// <summary>
	/// Builds the guild perk screen: perk and tier lists, perk, blank perk, divider and tier info
	/// templates, apply and undo buttons, and five tabs.
	/// </summary>
	static GameObject GuildPerkUpgradesScreen()
	{
		GameObject go = new GameObject("GuildPerkUpgradesScreen");
		GuildPerkUpgradeScreen screen = go.AddComponent<GuildPerkUpgradeScreen>();
		Hints(screen);
		List(screen, "PerkScrollList");
		List(screen, "TierScrollList");
		PerkScreenItem perk = new GameObject("PerkScreenItem").AddComponent<PerkScreenItem>();
		// The row's screen is set by the screen that fills the list.
		perk.Screen = screen;
		perk.Label = Child<TextMeshProUGUI>(perk.gameObject, "Label");
		perk.Lock = Node(perk.gameObject, "Lock");
		SerializedField(perk, "NotchParent", Node(perk.gameObject, "NotchParent").transform);
		// The notch template has an Activated child.
		GameObject notch = new GameObject("PerkNotch");
		Node(notch, "Activated");
		SerializedField(perk, "PerkNotchPrefab", notch);
		SerializedField(screen, "PerkPrefab", perk.gameObject);
		SerializedField(screen, "BlankPerkPrefab", new GameObject("BlankPerk"));
		SerializedField(screen, "DividerPrefab", new GameObject("Divider"));
		GameObject tier = new GameObject("TierInfo");
		Child<TextMeshProUGUI>(tier, "Header");
		Child<TextMeshProUGUI>(tier, "Description");
		SerializedField(screen, "TierInfoPrefab", tier);
		SerializedField(screen, "ApplyButton", OnClick<GuildPerkUpgradeScreen>(go.transform, "ApplyButton", s => s.ApplyUpgrades()).gameObject);
		SerializedField(screen, "UndoButton", OnClick<GuildPerkUpgradeScreen>(go.transform, "UndoButton", s => s.UndoUpgrades()).gameObject);
		OnClick<GuildPerkUpgradeScreen>(go.transform, "GeneralTab", s => s.OnGeneralTab());
		OnClick<GuildPerkUpgradeScreen>(go.transform, "ExpeditionsTab", s => s.OnExpeditionsTab());
		OnClick<GuildPerkUpgradeScreen>(go.transform, "TrainingTab", s => s.OnTrainingTab());
		OnClick<GuildPerkUpgradeScreen>(go.transform, "CouncilTab", s => s.OnCouncilTab());
		OnClick<GuildPerkUpgradeScreen>(go.transform, "AlchemyTab", s => s.OnAlchemyTab());
		OnClick<GuildPerkUpgradeScreen>(go.transform, "CloseButton", s => s.CloseButtonCallback());
		return go;
	}

	/// <summary>
	/// Always six pips, named name followed by 0 to 5; for "SpentPoint" these are SpentPoint0 to
	/// SpentPoint5.
	/// </summary>
	static GameObject[] Pips(GameObject parent, string name)
	{
		GameObject[] pips = new GameObject[6];
		for (int i = 0; i < pips.Length; i++)
		{
			pips[i] = Node(parent, name + i);
		}
		return pips;
	}

	/// <summary>
	/// Builds the merchant screen: store, stash and compare lists, a speech bubble, tabs, four
	/// tooltips, item and compare templates, filter buttons and repair-all.
	/// </summary>
	static GameObject MerchantScreen()
	{
		GameObject go = new GameObject("MerchantScreen");
		MerchantScreen screen = go.AddComponent<MerchantScreen>();
		Hints(screen);
		List(screen, "StoreScrollList");
		List(screen, "StashScrollList");
		List(screen, "CompareScrollList");
		// The merchant's speech bubble: the text's parent shows and hides.
		SerializedField(screen, "DialogueText", Child<TextMeshProUGUI>(Node(go, "DialogueBubble"), "DialogueText"));
		Hint(screen, "SortHint");
		Part<TioTabs>(screen, "Tabs");
		foreach (string tip in new[] { "StashIcon", "StoreIcon", "StoreMoney", "CurrentMoney" })
		{
			Part<UiElementWithTooltip>(screen, tip);
		}
		// The shop's rows use the InvItemGraphic prefab registered in RegisterTown, loaded through
		// the bundle.
		SerializedField(screen, "ListItemPrefab", Prefab("Prefabs/UI/Inventory/InvItemGraphic.prefab"));
		RosterMarketCompareListItem compare = new GameObject("RosterMarketCompareListItem").AddComponent<RosterMarketCompareListItem>();
		Part<TioPortraits>(compare, "Portrait").gameObject.AddComponent<UiElementWithTooltip>();
		// Four compare slots, each a plain InvItemGraphic on its own child, stored in the compare
		// row's field of the same name.
		foreach (string slot in new[] { "Armor", "Weapon", "Offhand", "Other" })
		{
			SerializedField(compare, slot, ItemSlot(Node(compare.gameObject, slot)));
		}
		SerializedField(screen, "MerchantCompareListItemPrefab", compare.gameObject);
		SerializedField(screen, "RepairPrefab", Prefab("Prefabs/UI/Screens/RepairItemScreen.prefab"));
		OnClick<MerchantScreen>(go.transform, "FilterAll", s => s.OnFilterAll());
		OnClick<MerchantScreen>(go.transform, "FilterWeapons", s => s.OnFilterWeapons());
		OnClick<MerchantScreen>(go.transform, "FilterArmor", s => s.OnFilterArmor());
		OnClick<MerchantScreen>(go.transform, "FilterRelics", s => s.OnFilterRelics());
		OnClick<MerchantScreen>(go.transform, "FilterOffhand", s => s.OnFilterOffhand());
		OnClick<MerchantScreen>(go.transform, "FilterMaterials", s => s.OnFilterMaterials());
		OnClick<MerchantScreen>(go.transform, "RepairAllButton", s => s.OnRepairAll());
		OnClick<MerchantScreen>(go.transform, "CloseButton", s => s.OnClose());
		return go;
	}

	/// <summary>
	/// Shorthand for the base InvItemGraphic slot.
	/// </summary>
	static InvItemGraphic ItemSlot(GameObject go)
	{
		return ItemSlot<InvItemGraphic>(go);
	}

	/// <summary>
	/// Adds T to the object, then a BrokenIcon child and a RepairButton bound to
	/// InvItemGraphic.OnRepair, both stored as GameObjects. Both tooltip prefabs come from the
	/// bundle.
	/// </summary>
	static T ItemSlot<T>(GameObject go) where T : InvItemGraphic
	{
		T slot = go.AddComponent<T>();
		slot.BrokenIcon = Child<Image>(go, "BrokenIcon").gameObject;
		slot.RepairButton = OnClick<InvItemGraphic>(go.transform, "RepairButton", i => i.OnRepair()).gameObject;
		slot.TooltipPrefab = Prefab("Prefabs/UI/Tooltips/ItemDescriptionCondensedHover.prefab");
		slot.EnchantmentTooltipPrefab = Prefab("Prefabs/UI/Tooltips/ItemDescriptionEnchantmentHover.prefab");
		return slot;
	}

	/// <summary>
	/// Builds the condensed item tooltip: an item graphic, two enchantment slots with rarity
	/// children, one slot divider, the repair and scrap material slots, and two repair hints.
	/// </summary>
	static GameObject ItemTooltip()
	{
		GameObject go = new GameObject("ItemDescriptionCondensedHover");
		ItemDescriptionCondensedHover tooltip = go.AddComponent<ItemDescriptionCondensedHover>();
		Part<InvItemGraphic>(tooltip, "ItemGraphic");
		EnchantmentSlots enchantments = Part<EnchantmentSlots>(tooltip, "EnchantmentSlots");
		EnchantmentSlotUi[] slots = new EnchantmentSlotUi[2];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = Child<EnchantmentSlotUi>(enchantments.gameObject, "Slot" + i);
			// Each slot gets one child per RarityTier below TOTAL, named by the tier. The slot's
			// own transform is stored as RarityObjects, so those children are what it holds.
			for (RarityTier rarity = 0; rarity < RarityTier.TOTAL; rarity++)
			{
				Node(slots[i].gameObject, rarity.ToString());
			}
			SerializedField(slots[i], "RarityObjects", slots[i].transform);
			slots[i].EnchantmentTooltipPrefab = Prefab("Prefabs/UI/Tooltips/ItemDescriptionEnchantmentHover.prefab");
		}
		SerializedField(enchantments, "SlotObjects", slots);
		// A single divider, still passed as a one-element array.
		SerializedField(enchantments, "SlotDivs", new[] { Node(enchantments.gameObject, "SlotDiv") });
		// The repair material comes first and the scrap material second.
		SerializedField(tooltip, "RepairMats", new[] { Child<InvItemGraphic>(go, "RepairMat"), Child<InvItemGraphic>(go, "ScrapMat") });
		Hint(tooltip, "RepairHint");
		Hint(tooltip, "AltRepairHint");
		return go;
	}

	/// <summary>
	/// Builds the repair screen: item, material and scrap slots, two material pickers, and repair
	/// and close buttons.
	/// </summary>
	static GameObject RepairItemScreen()
	{
		GameObject go = new GameObject("RepairItemScreen");
		RepairItemScreen screen = go.AddComponent<RepairItemScreen>();
		foreach (string slot in new[] { "ItemGraphic", "RepairMat", "ScrapItem" })
		{
			SerializedField(screen, slot, ItemSlot(Node(go, slot)));
		}
		// The pickers get Left and Right buttons with ButtonHold as Selector does in the front
		// end, but without the tooltip texts, and each is stored in the screen's field.
		foreach (string picker in new[] { "MatSelector", "ScrapSelector" })
		{
			TextSelector selector = Part<TextSelector>(screen, picker);
			selector.Left = Child<Button>(selector.gameObject, "Left");
			selector.Left.gameObject.AddComponent<ButtonHold>();
			selector.Right = Child<Button>(selector.gameObject, "Right");
			selector.Right.gameObject.AddComponent<ButtonHold>();
		}
		// Here the Button itself is stored, not its GameObject as on several other screens.
		SerializedField(screen, "RepairButton", OnClick<RepairItemScreen>(go.transform, "RepairButton", s => s.OnApply()));
		OnClick<RepairItemScreen>(go.transform, "CloseButton", s => s.OnClose());
		return go;
	}

	// ---------- helpers of this piece ----------
	/// <summary>A prefab through the asset bundle, as the game loads its own.</summary>
	static GameObject Prefab(string path)
	{
		// Each call opens the file StreamingAssets/global as an asset bundle and loads the
		// GameObject at the given path from it.
		return AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "global")).LoadAsset<GameObject>(path);
	}

	static GameObject Node(GameObject parent, string name)
	{
		return Empty(parent.transform, name);
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Make<T>(parent.transform, name);
	}

	/// <summary>The engine fills the texts, images and buttons of its own types inside it, as the editor's were.</summary>
	static T Part<T>(Component owner, string field) where T : Component
	{
		// The child is named after the field, so one string both creates and assigns it.
		T part = Child<T>(owner.gameObject, field);
		SerializedField(owner, field, part);
		return part;
	}

	static void Hints(InputHandlerBase screen)
	{
		// The screen's HintBar is a new child, and its template comes from Hint with no owner: a
		// root object named UiHintObject that is tied to no field.
		screen.HintBar = Child<HintBar>(screen.gameObject, "HintBar");
		SerializedField(screen.HintBar, "HintPrefab", Hint(null, "UiHintObject").gameObject);
	}

	/// <summary>Its text comes before its Fallback label: the hint reads the first text in its children.</summary>
	static UiHintObject Hint(Component owner, string field)
	{
		// With a null owner the hint is a free root object; otherwise it is a child stored in the
		// owner's field of that name.
		UiHintObject hint = owner == null ? new GameObject(field).AddComponent<UiHintObject>() : Part<UiHintObject>(owner, field);
		hint.gameObject.AddComponent<LayoutElement>();
		Child<TextMeshProUGUI>(hint.gameObject, "Text");
		return hint;
	}

	static TioScrollRect List(Component owner, string field)
	{
		TioScrollRect list = Part<TioScrollRect>(owner, field);
		// Content is parented with worldPositionStays false, so it keeps its local defaults under
		// the scroll rect.
		list.content = (RectTransform)new GameObject("Content").transform;
		list.content.SetParent(list.transform, false);
		return list;
	}

	/// <summary>The availability's injury icons link to their tooltips.</summary>
	static T RosterCard<T>(GameObject go) where T : GuildMemberRosterCard
	{
		// Adds T, either GuildMemberRosterCard or a subclass such as GuildMemberAffinityCard, to
		// the given object. The card's texts, meter, portrait and level-up icon are filled through
		// Part, and its job and edit buttons are wired.
		T card = go.AddComponent<T>();
		Part<TextMeshProUGUI>(card, "ExtraInfo").gameObject.AddComponent<UiElementWithTooltip>();
		Part<TextMeshProUGUI>(card, "CostAndLoyalty").gameObject.AddComponent<UiElementWithTooltip>();
		Part<LinkText>(card, "InjuriesLinkText");
		Part<TextMeshProUGUI>(card, "Available").gameObject.AddComponent<LinkText>();
		Part<TioMeter>(card, "XpMeter");
		Part<TioPortraits>(card, "Portrait");
		Part<PlayerStatsUiLevelUpIcon>(card, "LevelUpIcon");
		// Bound through the base GuildMemberRosterCard type, so the same lambda serves every card
		// subclass.
		Button job = OnClick<GuildMemberRosterCard>(go.transform, "JobButton", c => c.OnChangeJob());
		job.gameObject.AddComponent<UiElementWithTooltip>();
		SerializedField(card, "JobButton", job);
		SerializedField(card, "EditButton", OnClick<GuildMemberRosterCard>(go.transform, "EditButton", c => c.OnEditButton()));
		// Each card loads the job pop-up through the bundle by its registered path.
		SerializedField(card, "AssignJobPrefab", Prefab("Prefabs/UI/Guild/AssignJobPopup.prefab"));
		return card;
	}
}
