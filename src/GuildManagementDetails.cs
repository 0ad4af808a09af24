/*
 * Runs the guild roster management screen for one selected character at a time, showing
 * attributes, traits, abilities, equipped gear, a filtered storage list and a sortable roster of
 * cards. SetCharacter stores the roster and the current character, then BuildLists tears down
 * every generated list and rebuilds them in a fixed order. Most actions, such as equipping,
 * enchanting or spending stat and ability points, end by rebuilding some or all of those lists.
 * Inputs registered in OnEnable go through HandleInput to character cycling, sorting, customizing
 * and repair. An enchantment scroll is applied by attaching its graphic to the cursor
 * (UseEnchantment); Update moves it each frame and ItemSelected uses it when gear is left-clicked.
 * Switching characters or closing is refused until the current character has exactly the required
 * number of active abilities.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Implements the item-selection and ability-icon callback interfaces, so gear graphics, ability
/// icons, the repair screen and the ability upgrade screen can all report back here; several of
/// those callbacks have empty bodies.
/// </summary>
public class GuildManagementDetails : BaseGuildManagementScreen, IEquipmentItemSelectable, AbilityIconHelper
{
	[SerializeField]
	private GameObject ListItemPrefabGear;

	[SerializeField]
	private GameObject ListItemPrefabTrait;

	[SerializeField]
	private TioScrollRect TraitsScrollRect;

	[SerializeField]
	private TioScrollRect AttributesScrollRect;

	[SerializeField]
	private TextMeshProUGUI AttributePoints;

	[SerializeField]
	private TextMeshProUGUI Header;

	[SerializeField]
	private TextMeshProUGUI TraitsHeader;

	[SerializeField]
	private TextMeshProUGUI AttributesHeader;

	[SerializeField]
	private TextMeshProUGUI EquipmentHeader;

	[SerializeField]
	private TextMeshProUGUI StorageHeader;

	[SerializeField]
	private TextMeshProUGUI AbilitiesHeader;

	[SerializeField]
	private GuildMemberRosterCard RosterCard;

	[SerializeField]
	private GameObject ContractButton;

	[SerializeField]
	private GameObject AffinityButton;

	[SerializeField]
	private GameObject BioSection;

	[SerializeField]
	private TextMeshProUGUI BioButtonText;

	[SerializeField]
	private AttributeListItem HP;

	[SerializeField]
	private AttributeListItem Pwr;

	[SerializeField]
	private AttributeListItem Morale;

	[SerializeField]
	private AttributeListItem Mending;

	[SerializeField]
	private AttributeListItem CritChance;

	[SerializeField]
	private AttributeListItem Acc;

	[SerializeField]
	private AttributeListItem Def;

	[SerializeField]
	private AttributeListItem Evasion;

	[SerializeField]
	private AttributeListItem Speed;

	[SerializeField]
	private AttributeListItem Move;

	/// <summary>
	/// Order used by previous/next character cycling. SetupRosterList replaces it with its sorted
	/// copy, so cycling follows the order shown on screen.
	/// </summary>
	private IList<BaseClass> Roster;

	/// <summary>
	/// Set only in SetCharacter through an as-cast of the chosen character. Attribute, ability,
	/// contract and enchantment code all read it without a null check.
	/// </summary>
	private PlayerBaseClass CurrentCharacter;

	[SerializeField]
	private GameObject RefundAttributesButton;

	[SerializeField]
	private GameObject AbilityUpgradeScreenPrefab;

	[SerializeField]
	private AbilityIcon[] AbilityIcons;

	[SerializeField]
	private TextMeshProUGUI Passive;

	[SerializeField]
	private TextMeshProUGUI EquippedAbilitiesAndPointsRemainingText;

	[SerializeField]
	private EquipScreenItemGraphic CurOffhandItem;

	[SerializeField]
	private EquipScreenItemGraphic CurArmorItem;

	[SerializeField]
	private EquipScreenItemGraphic CurWeaponItem;

	[SerializeField]
	private EquipScreenItemGraphic CurOtherItem;

	[SerializeField]
	private TioScrollRect ItemsScrollRectGearStorage;

	[SerializeField]
	private TMP_Dropdown FilterDropdown;

	/// <summary>
	/// Repair screen instance spawned by RepairItem; OnCloseButton destroys it if it still exists.
	/// </summary>
	private GameObject RepairItemScreen;

	/// <summary>
	/// Enchantment graphic currently held on the cursor, or null when nothing is held. Update moves
	/// it each frame, and both a right-click and OnDisable destroy it.
	/// </summary>
	[SerializeField]
	private RectTransform CursorAttachedItem;

	[SerializeField]
	private GameObject RepairPrefab;

	/// <summary>
	/// Decides whether OnContractButton offers "Dismiss From Company". SetRestrictiveMode sets it
	/// false, and every SetCharacter call recomputes it from world state, the main-character tag
	/// and the prologue roster size.
	/// </summary>
	private bool allowDismiss = true;

	[SerializeField]
	private TioScrollRect RosterList;

	[SerializeField]
	private GameObject RosterCardPrefab;

	/// <summary>
	/// Roster sort mode, advanced by the Sort input and wrapped from Loyalty back to Available.
	/// </summary>
	private RosterSortEnum CurSort;

	[SerializeField]
	private UiHintObject RosterSortText;

	[SerializeField]
	private RectTransform ScreenElementsParent;

	/// <summary>
	/// Roster card that currently shows the selection highlight; RefreshPage reads its Character to
	/// reselect.
	/// </summary>
	private RosterCardMini CurrentCharacterCard;

	/// <summary>
	/// Rebuilds everything, then reselects the current card and reapplies its character.
	/// SetCharacter calls BuildLists again, so a refresh rebuilds the lists twice.
	/// </summary>
	public override void RefreshPage()
	{
		BuildLists();
		// By this point SetupRosterList has already pointed CurrentCharacterCard at the newly
		// built card for the current character, if that character is in the roster. This call and
		// the next therefore use the fresh card, not a destroyed one.
		SetCurCard(CurrentCharacterCard);
		SetCharacter(Roster, CurrentCharacterCard.Character);
	}

	/// <summary>
	/// Sets the localized section headers and starts with the biography panel hidden, so the
	/// attribute view shows first.
	/// </summary>
	public void Awake()
	{
		Header.SetText(ScriptLocalization.tio_ManageRosterHeader);
		TraitsHeader.SetText(ScriptLocalization.tio_Traits + "<sprite name=\"traits\">");
		AbilitiesHeader.SetText(ScriptLocalization.tio_Abilities);
		EquipmentHeader.SetText(ScriptLocalization.tio_EquippedGear);
		StorageHeader.SetText(ScriptLocalization.tio_CompanyStorage);
		BioSection.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the trait rows and fills every attribute row from CurrentCharacter. It runs after
	/// each stat or equipment change, so the displayed values include the current gear.
	/// </summary>
	private void SetupAttributes()
	{
		DestroyTraitList();
		foreach (CharacterTraitObject trait in CurrentCharacter.GetTraits())
		{
			SimpleListItem traitItem = Object.Instantiate(ListItemPrefabTrait, TraitsScrollRect.content).GetComponent<SimpleListItem>();
			// Zeroing all four edges stretches each trait item to fill the cell the scroll content
			// gives it.
			Utility.RectSetBottom(traitItem.transform as RectTransform, 0f);
			Utility.RectSetTop(traitItem.transform as RectTransform, 0f);
			Utility.RectSetLeft(traitItem.transform as RectTransform, 0f);
			Utility.RectSetRight(traitItem.transform as RectTransform, 0f);
			traitItem.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip(trait.Description);
			traitItem.SetText(trait.DisplayName);
		}
		// Every child of the attributes content must carry an AttributeListItem. Each row gets the
		// current character before the fixed rows below set their text.
		for (int i = 0; i < AttributesScrollRect.content.childCount; i++)
		{
			AttributesScrollRect.content.GetChild(i).GetComponent<AttributeListItem>().Character = CurrentCharacter;
		}
		// Health shows the maximum sub-stat; the other rows show current values. Percentage rows
		// use the "0.#" format, so 12.34 shows as "12.3%" and 15 shows as "15%".
		HP.SetText(ScriptLocalization.tio_AttributeHealth, CurrentCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP).ToString(), CharacterEnums.CharacterSubStats.HP, CurrentCharacter);
		Pwr.SetText(ScriptLocalization.tio_AttributeAtkPwr, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK).ToString(), CharacterEnums.CharacterSubStats.ATK, CurrentCharacter);
		Morale.SetText(ScriptLocalization.tio_AttributeSpirit, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT).ToString(), CharacterEnums.CharacterSubStats.SPIRIT, CurrentCharacter);
		Mending.SetText(ScriptLocalization.tio_AttributeMending, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING).ToString(), CharacterEnums.CharacterSubStats.MENDING, CurrentCharacter);
		// Crit chance comes from ChanceToCrit rather than from a sub-stat lookup, though the row
		// is still tagged CRIT_CHANCE.
		CritChance.SetText(ScriptLocalization.tio_AttributeCritChance, CurrentCharacter.ChanceToCrit().ToString("0.#") + "%", CharacterEnums.CharacterSubStats.CRIT_CHANCE, CurrentCharacter);
		Acc.SetText(ScriptLocalization.tio_AttributeAccuracy, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ACCURACY).ToString("0.#") + "%", CharacterEnums.CharacterSubStats.ACCURACY, CurrentCharacter);
		Def.SetText(ScriptLocalization.tio_AttributeDefense, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF).ToString("0.#") + "%", CharacterEnums.CharacterSubStats.DEF, CurrentCharacter);
		Evasion.SetText(ScriptLocalization.tio_AttributeEvasion, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.EVA).ToString("0.#") + "%", CharacterEnums.CharacterSubStats.EVA, CurrentCharacter);
		Speed.SetText(ScriptLocalization.tio_AttributeSpeed, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD).ToString(), CharacterEnums.CharacterSubStats.SPD, CurrentCharacter);
		Move.SetText(ScriptLocalization.tio_AttributeMovement, CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV).ToString(), CharacterEnums.CharacterSubStats.MOV, CurrentCharacter);
		// The remaining-points count is passed as a parameter to the translation so the localized
		// string can place it.
		AttributePoints.SetText(LocalizationManager.GetTranslation("tio_AttributePointsRemaining", CurrentCharacter.AttributePointsAvailable.ToString()));
		RefundAttributesButton.GetComponentInChildren<TextMeshProUGUI>(true).SetText(ScriptLocalization.tio_AttributePointsRefund);
	}

	/// <summary>
	/// Refunds every spent attribute point for coin after a confirmation. It first totals the
	/// points spent so it can price the refund, or refuse when nothing was spent.
	/// </summary>
	public void OnRefundAttributes()
	{
		int pointsSpent = 0;
		// Walks every sub-stat from HP up to, but not including, BEGIN_DEPRECATED, so this relies
		// on the enum order.
		for (CharacterEnums.CharacterSubStats characterSubStats = CharacterEnums.CharacterSubStats.HP; characterSubStats < CharacterEnums.CharacterSubStats.BEGIN_DEPRECATED; characterSubStats++)
		{
			CharacterStatObject subStat = CurrentCharacter.GetSubStat(characterSubStats);
			pointsSpent += subStat.UpgradeTotalPointsSpent;
		}
		// With nothing spent, an info popup appears and no coin is checked or charged.
		if (pointsSpent == 0)
		{
			GenPop noPointsPop = PopupManager.Instance.SpawnGenPop("Unable to Refund Attribute Points", "You have not currently spent any Attribute points.");
			noPointsPop.AddOkButton();
			noPointsPop.Show();
			return;
		}
		// Cost is points spent × 5 × the retraining multiplier, rounded. For example, 8 points
		// with a multiplier of 0.75 gives 40 × 0.75 = 30 coin.
		int refundCost = Mathf.RoundToInt((float)(pointsSpent * 5) * GuildManager.Instance.Upgrades.GetRetrainingCostMultiplier());
		if (GuildManager.Instance.Gold >= refundCost)
		{
			GenPop pop = PopupManager.Instance.SpawnGenPop("Refund Attributes", "Are you sure you want to refund all spent Attribute points? It will cost " + refundCost + Utility.CoinAbbrev + " and you will receive " + pointsSpent + " Attribute points.");
			// On confirmation, pointsSpent is recounted from the values ResetPoints returns. The
			// character is credited with what the stats actually reset, not the total shown in the
			// message.
			pop.AddButton("Yes, refund the points.", delegate
			{
				pointsSpent = 0;
				for (CharacterEnums.CharacterSubStats resetStatId = CharacterEnums.CharacterSubStats.HP; resetStatId < CharacterEnums.CharacterSubStats.BEGIN_DEPRECATED; resetStatId++)
				{
					CharacterStatObject resetStat = CurrentCharacter.GetSubStat(resetStatId);
					pointsSpent += resetStat.ResetPoints();
				}
				CurrentCharacter.AttributePointsAvailable += pointsSpent;
				// Abilities and attributes are redrawn before the popup closes. Coin is deducted
				// last, without a notification.
				SetupAbilities();
				SetupAttributes();
				pop.Shutdown();
				GuildManager.Instance.ModifyGold(-refundCost, GuildManager.GoldOriginType.MiscExpenses, sendNotification: false);
			});
			pop.AddCancelButton();
			pop.Show();
		}
		else
		{
			GenPop needCoinPop = PopupManager.Instance.SpawnGenPop("Need More Coin", "You need at " + refundCost + Utility.CoinAbbrev + " in order to refund your attibute points.");
			needCoinPop.AddOkButton();
			needCoinPop.Show();
		}
	}

	/// <summary>
	/// The dropdown index maps directly to the filter cases in SetupGearList.
	/// </summary>
	public void OnFilterChanged()
	{
		SetupGearList(FilterDropdown.value);
	}

	/// <summary>
	/// Spends attribute points on one sub-stat. With left Shift held it keeps adding until no
	/// points remain or AddUpgradePoint returns true; otherwise it adds a single point.
	/// </summary>
	public void UpgradeStat(CharacterEnums.CharacterSubStats stat)
	{
		if (Keyboard.current.leftShiftKey.isPressed)
		{
			while (CurrentCharacter.AttributePointsAvailable > 0)
			{
				if (CurrentCharacter.GetSubStat(stat).AddUpgradePoint())
				{
					break;
				}
			}
		}
		else
		{
			CurrentCharacter.GetSubStat(stat).AddUpgradePoint();
		}
		// Once no level-up points remain, the full page is rebuilt so the other sections update
		// too. While points remain, only the attribute panel is redrawn.
		if (!CurrentCharacter.HasLevelUpPointsToSpend)
		{
			RefreshPage();
		}
		else
		{
			SetupAttributes();
		}
	}

	/// <summary>
	/// Resets the filter options, links the four equipped-slot graphics to this screen and reloads
	/// them from the character's gear. It then fires the equipment-screen dialogue event. It runs
	/// on every rebuild, including after each equip or enchant action.
	/// </summary>
	private void SetupGear()
	{
		Header.SetText(ScriptLocalization.tio_GuildMngmntHeader);
		FilterDropdown.ClearOptions();
		// These six options are in the order SetupGearList expects: index 0 = All through index 5
		// = Enchantments.
		FilterDropdown.AddOptions(new List<string>
		{
			"All", "Weapons", "Armor", "Offhand", "Relics", "Enchantments"
		});
		CurArmorItem.Screen = this;
		CurOffhandItem.Screen = this;
		CurOtherItem.Screen = this;
		CurWeaponItem.Screen = this;
		CurOffhandItem.IsCurEquipment = true;
		CurArmorItem.IsCurEquipment = true;
		CurWeaponItem.IsCurEquipment = true;
		CurOtherItem.IsCurEquipment = true;
		// Each UpdateCurEquipment call ends with SetupAttributes, so these five calls redraw the
		// attribute panel five times.
		UpdateCurEquipment(ItemType.Weapon, isInit: true);
		UpdateCurEquipment(ItemType.Armor, isInit: true);
		// ItemType.Head matches no case in UpdateCurEquipment, so this call only refreshes
		// attributes.
		UpdateCurEquipment(ItemType.Head, isInit: true);
		UpdateCurEquipment(ItemType.Accessory, isInit: true);
		UpdateCurEquipment(ItemType.OffHand, isInit: true);
		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_EQUIPMENT_SCREEN, GuildManager.Instance.GetRandomPerson());
		DynamicDialogueManager.Instance.PlayDialogue();
	}

	/// <summary>
	/// Rebuilds the storage grid from the inventory items that are not equipped, keeping those that
	/// match the filter and the character's class. Items that match a held enchantment are
	/// highlighted, and the grid is padded with blank cells.
	/// </summary>
	private void SetupGearList(int filter)
	{
		DestroyGearList();
		// Type used for highlighting. It stays Necklace unless an enchantment scroll is on the
		// cursor, in which case it takes the scroll's required equipment type; None then
		// highlights every piece of gear.
		ItemType itemType = ItemType.Necklace;
		if (CursorAttachedItem != null && CursorAttachedItem.TryGetComponent<EquipScreenItemGraphic>(out var attachedGraphic) && attachedGraphic.item is EnchantmentEquipmentItem)
		{
			itemType = (attachedGraphic.item as EnchantmentEquipmentItem).EnchantmentData.RequiredEquipmentType;
		}
		List<ItemType> shownTypes = new List<ItemType>();
		// Filter indices: 0 = All, 1 = Weapons, 2 = Armor, 3 = Offhand, 4 = Relics (ring, necklace
		// and accessory), 5 = Enchantments. Any other index leaves shownTypes empty, so only blank
		// padding cells appear.
		switch (filter)
		{
		case 0:
			shownTypes.Add(ItemType.Accessory);
			shownTypes.Add(ItemType.Armor);
			shownTypes.Add(ItemType.Enchantment);
			shownTypes.Add(ItemType.Weapon);
			shownTypes.Add(ItemType.Necklace);
			shownTypes.Add(ItemType.OffHand);
			shownTypes.Add(ItemType.Ring);
			break;
		case 1:
			shownTypes.Add(ItemType.Weapon);
			break;
		case 2:
			shownTypes.Add(ItemType.Armor);
			break;
		case 3:
			shownTypes.Add(ItemType.OffHand);
			break;
		case 4:
			shownTypes.Add(ItemType.Ring);
			shownTypes.Add(ItemType.Necklace);
			shownTypes.Add(ItemType.Accessory);
			break;
		case 5:
			shownTypes.Add(ItemType.Enchantment);
			break;
		}
		int listedCount = 0;
		// On the world map outside a city, the party's carried inventory is listed; anywhere else,
		// the guild's storage is listed.
		foreach (Item item in (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP && !CityViewerController.Instance.IsInCity) ? PartyManager.Instance.InventoryItemsNotEquipped : GuildManager.Instance.GuildInventoryItemsNotEquipped)
		{
			if (!shownTypes.Contains(item.itemType))
			{
				continue;
			}
			if (item is Equipment equipment)
			{
				// Gear restricted to specific classes is hidden when the current class isn't among
				// them. Armor is exempt and always shows.
				if (equipment.ClassRequirement.Count != 0 && !equipment.ClassRequirement.Contains(CurrentCharacter.ClassName) && !(equipment is ArmorEquipment))
				{
					continue;
				}
				EquipScreenItemGraphic gearGraphic = Object.Instantiate(ListItemPrefabGear, ItemsScrollRectGearStorage.content).GetComponent<EquipScreenItemGraphic>();
				gearGraphic.Screen = this;
				gearGraphic.Character = CurrentCharacter;
				gearGraphic.SetItem(item);
				listedCount++;
				if (item.itemType == itemType || itemType == ItemType.None)
				{
					gearGraphic.SetFocusFrameHighlight(on: true);
				}
			}
			else
			{
				// Anything that isn't equipment is listed only if it is an enchantment scroll.
				// Scrolls are never highlighted.
				if (!(item is EnchantmentEquipmentItem))
				{
					continue;
				}
				EquipScreenItemGraphic enchantmentGraphic = Object.Instantiate(ListItemPrefabGear, ItemsScrollRectGearStorage.content).GetComponent<EquipScreenItemGraphic>();
				enchantmentGraphic.Screen = this;
				enchantmentGraphic.Character = CurrentCharacter;
				enchantmentGraphic.SetItem(item);
				listedCount++;
			}
		}
		// An equipped slot is highlighted only when it holds an item and its type matches the held
		// enchantment, or the enchantment accepts any type. The "other" slot matches Accessory.
		CurOffhandItem.SetFocusFrameHighlight(CurOffhandItem.item != null && (itemType == ItemType.OffHand || itemType == ItemType.None));
		CurArmorItem.SetFocusFrameHighlight(CurArmorItem.item != null && (itemType == ItemType.Armor || itemType == ItemType.None));
		CurWeaponItem.SetFocusFrameHighlight(CurWeaponItem.item != null && (itemType == ItemType.Weapon || itemType == ItemType.None));
		CurOtherItem.SetFocusFrameHighlight(CurOtherItem.item != null && (itemType == ItemType.Accessory || itemType == ItemType.None));
		// Pads the grid to at least 12 cells. With 5 items listed the loop adds 7 blanks; with 12
		// or more it adds none.
		while (listedCount++ < 12)
		{
			Object.Instantiate(ListItemPrefabGear, ItemsScrollRectGearStorage.content).GetComponent<EquipScreenItemGraphic>().Screen = this;
		}
	}

	/// <summary>
	/// Fills the class passive, the ability icons and the summary line for equipped abilities and
	/// upgrade points.
	/// </summary>
	private void SetupAbilities()
	{
		Passive.SetText(CurrentCharacter.ClassIcon);
		Passive.GetComponent<UiElementWithTooltip>().SetTooltip(CurrentCharacter.ClassDescription + "\n\n" + CurrentCharacter.PassiveDescription);
		List<PlayerSkill> playerSkills = CurrentCharacter.GetPlayerSkills();
		// True while the character can still unlock more combat abilities; each icon uses it to
		// show whether locked skills are unlockable.
		bool canUnlockMore = CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked > 0;
		// Indexes playerSkills by icon position, so the skill list needs at least as many entries
		// as there are icons.
		for (int i = 0; i < AbilityIcons.Length; i++)
		{
			AbilityIcons[i].Screen = this;
			AbilityIcons[i].SetSkill(playerSkills[i], isSkillTreeOpen: true, canUnlockMore);
		}
		// For example, "3/4 Abilities Equipped | Upgrade Points : 0"; the level-up marker is added
		// in front only when points are above zero.
		string equippedText = CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count + "/" + CurrentCharacter.NumActiveAbilitiesRequired + " Abilities Equipped";
		string upgradePointsText = ((CurrentCharacter.AbilityUpgradePoints > 0) ? Utility.LevelUp : "") + "Upgrade Points : " + CurrentCharacter.AbilityUpgradePoints;
		EquippedAbilitiesAndPointsRemainingText.SetText(equippedText + " | " + upgradePointsText);
	}

	/// <summary>
	/// Handles clicks on roster cards. Switching is refused while the current character's
	/// active-ability count differs from the required count, and any item that isn't a
	/// RosterCardMini is ignored.
	/// </summary>
	public override void SelectItem(GridListItem item)
	{
		if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
		{
			GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can change characters.");
			genPop.AddOkButton();
			genPop.Show();
		}
		else if (item != null && item is RosterCardMini rosterCard)
		{
			FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
			SetCurCard(rosterCard);
			SetCharacter(Roster, rosterCard.Character);
		}
	}

	/// <summary>
	/// Moves the selection highlight from the previous card to the given one; a null card leaves
	/// the selection unchanged.
	/// </summary>
	private void SetCurCard(RosterCardMini item)
	{
		if (item != null && item != null)
		{
			if (CurrentCharacterCard != null)
			{
				CurrentCharacterCard.SelectedHighlight.SetActive(value: false);
			}
			item.SelectedHighlight.SetActive(value: true);
			CurrentCharacterCard = item;
		}
	}

	/// <summary>
	/// Clears and rebuilds the roster cards in the current sort order, then writes that order back
	/// into Roster.
	/// </summary>
	private void SetupRosterList()
	{
		string sortLabel = "";
		foreach (Transform row in RosterList.content.transform)
		{
			Object.Destroy(row.gameObject);
		}
		List<BaseClass> sortedRoster = new List<BaseClass>();
		switch (CurSort)
		{
		case RosterSortEnum.Available:
			sortLabel = ScriptLocalization.tio_Available;
			// Sorts by XP, then does a stable OrderBy on "not available". Available characters
			// come first, and each group keeps its highest-XP-first order.
			sortedRoster = Roster.OrderByDescending((BaseClass d) => d.XP).ToList();
			sortedRoster = sortedRoster.OrderBy((BaseClass d) => !d.IsAvailableForDuty()).ToList();
			break;
		case RosterSortEnum.CostHigh:
			sortLabel = ScriptLocalization.tio_CostHigh;
			sortedRoster = Roster.OrderByDescending((BaseClass d) => d.Contract.YearlySalaryBase).ToList();
			break;
		case RosterSortEnum.CostLow:
			sortLabel = ScriptLocalization.tio_CostLow;
			sortedRoster = Roster.OrderBy((BaseClass d) => d.Contract.YearlySalaryBase).ToList();
			break;
		case RosterSortEnum.Age:
			sortLabel = ScriptLocalization.tio_Age;
			sortedRoster = Roster.OrderByDescending((BaseClass d) => d.CharacterInfo.GetAge()).ToList();
			break;
		case RosterSortEnum.Level:
			sortLabel = ScriptLocalization.tio_Level;
			sortedRoster = Roster.OrderByDescending((BaseClass d) => d.XP).ToList();
			break;
		case RosterSortEnum.Loyalty:
			sortLabel = ScriptLocalization.tio_Loyalty;
			sortedRoster = Roster.OrderByDescending((BaseClass d) => d.Loyalty).ToList();
			break;
		}
		// Replacing Roster means previous/next cycling and later sorts work from this order.
		Roster = sortedRoster;
		for (int i = 0; i < sortedRoster.Count; i++)
		{
			RosterCardMini rosterCard = Object.Instantiate(RosterCardPrefab, RosterList.content).GetComponent<RosterCardMini>();
			// The i % 2 flag alternates row styling, starting with the first row.
			rosterCard.SetCharacter(sortedRoster[i], this, i % 2 == 0);
			// Compares by reference to re-highlight the card for the character being viewed.
			if (rosterCard.Character == CurrentCharacter)
			{
				SetCurCard(rosterCard);
			}
		}
		RosterSortText.SetHint("Sort", "  " + ScriptLocalization.tio_Sort + ": " + sortLabel + " <sprite name=\"rosterSize\"> " + Roster.Count + "/" + Roster.Count);
	}

	private void SetupOther()
	{
	}

	/// <summary>
	/// Rebuilds the input hint bar. Customize appears only on the world map, Toggle Ability only
	/// with a controller, and character cycling only when the roster isn't empty. Minimal mode
	/// drops all of these, and Close is always last.
	/// </summary>
	private void SetHints()
	{
		Hints = new List<HintObject>();
		Hints.Add(new HintObject("Move", "Navigate"));
		Hints.Add(new HintObject("Confirm", "Select"));
		if (!MinimalMode)
		{
			if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
			{
				Hints.Add(new HintObject("Customize", "Customize"));
				if (TioInputManager.UsingController)
				{
					Hints.Add(new HintObject("NextTab", "Toggle Ability"));
				}
			}
			if (Roster.Count > 0)
			{
				Hints.Add(new HintObject("PrevCharacter", "Previous Character"));
				Hints.Add(new HintObject("NextCharacter", "Next Character"));
			}
		}
		Hints.Add(new HintObject("Cancel", "Close"));
		UpdateHints();
	}

	/// <summary>
	/// Hides the roster card's edit button and turns off dismissal. In minimal mode it also hides
	/// the contract button. A later SetCharacter call recomputes allowDismiss.
	/// </summary>
	public override void SetRestrictiveMode(bool minimalMode)
	{
		base.SetRestrictiveMode(minimalMode);
		RosterCard.SetEditButtonVisibility(editButtonVisibility: false);
		allowDismiss = false;
		if (minimalMode)
		{
			ContractButton.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Recruit view: minimal mode, plus the affinity and attribute-refund buttons are hidden.
	/// </summary>
	public void SetAsRecruitMode()
	{
		SetRestrictiveMode(minimalMode: true);
		AffinityButton.SetActive(value: false);
		RefundAttributesButton.SetActive(value: false);
	}

	/// <summary>
	/// While an enchantment is held, a right-click drops it and rebuilds the lists to clear the
	/// highlights. Otherwise the graphic follows the cursor.
	/// </summary>
	public void Update()
	{
		if (CursorAttachedItem != null)
		{
			if (Mouse.current.rightButton.wasPressedThisFrame)
			{
				Object.Destroy(CursorAttachedItem.gameObject);
				CursorAttachedItem = null;
				BuildLists();
				return;
			}
			Vector3 cursorPosition = TioInputManager.Instance.CursorPosition;
			// Offsets by half the rect size, left and up. A 100×60 graphic with the cursor at
			// (500, 300) is placed at (450, 330).
			float x = cursorPosition.x - CursorAttachedItem.sizeDelta.x / 2f;
			float y = cursorPosition.y + CursorAttachedItem.sizeDelta.y / 2f;
			CursorAttachedItem.position = new Vector2(x, y);
		}
	}

	/// <summary>
	/// Switches the screen to a character: it recomputes whether dismissal is allowed, stores the
	/// character and roster, rebuilds every list and refreshes the hints.
	/// </summary>
	public void SetCharacter(IList<BaseClass> roster, BaseClass character)
	{
		// Dismissal is barred outside the world map unless viewing a city, and for any character
		// whose SpecialId has an entry containing "mainChar".
		if ((GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP && !CityViewerController.Instance.IsInCity) || character.SpecialId.Find((string d) => d.Contains("mainChar")) != null)
		{
			allowDismiss = false;
		}
		else
		{
			allowDismiss = true;
		}
		// During the prologue, a roster of four or fewer can't be reduced.
		if (GuildManager.Instance.AreWeInPrologue && GuildManager.Instance.GetRoster().Count <= 4)
		{
			allowDismiss = false;
		}
		RosterCard.SetCharacter(character, this);
		// RosterCard keeps the BaseClass reference, which equipping uses. CurrentCharacter holds
		// the PlayerBaseClass view that the attribute, ability and contract code use.
		CurrentCharacter = character as PlayerBaseClass;
		Roster = roster;
		BuildLists();
		SetHints();
	}

	/// <summary>
	/// Closes the screen, unless the active-ability count is wrong. On the world map it then fires
	/// the finished-leveling event for each living party member.
	/// </summary>
	protected override void OnCloseButton()
	{
		if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
		{
			GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.");
			genPop.AddOkButton();
			genPop.Show();
			return;
		}
		if (RepairItemScreen != null)
		{
			Object.Destroy(RepairItemScreen);
		}
		if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
		{
			foreach (BaseClass item in PartyManager.Instance.GetCurrentAliveParty())
			{
				EventManager.Instance.TriggerCharacterFinishedLevelingUp(item);
			}
		}
		// Destroying the screen object triggers OnDisable, which clears the held item and the
		// generated lists.
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Registers every action this screen handles with HandleInput, takes sole input focus and
	/// shows the reticle.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		// Handles are collected in Inputs, presumably for the base screen to release on disable.
		Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Customize", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("PrevCharacter", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("NextCharacter", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Repair Item", HandleInput, this));
		HasSoloFocus = true;
		UpdateHints();
		TioInputManager.Instance.SetReticleVisible(isVisible: true);
	}

	/// <summary>
	/// Object.Destroy takes effect at the end of the frame, so old rows stay children of the
	/// content until then.
	/// </summary>
	private void DestroyGearList()
	{
		foreach (Transform row in ItemsScrollRectGearStorage.content.transform)
		{
			Object.Destroy(row.gameObject);
		}
	}

	private void DestroyRosterList()
	{
		foreach (Transform row in RosterList.content.transform)
		{
			Object.Destroy(row.gameObject);
		}
	}

	private void DestroyTraitList()
	{
		foreach (Transform row in TraitsScrollRect.content.transform)
		{
			Object.Destroy(row.gameObject);
		}
	}

	private void DestroyLists()
	{
		DestroyGearList();
		DestroyTraitList();
		DestroyRosterList();
	}

	/// <summary>
	/// Order matters. The lists are cleared first. The equipped slots are filled by SetupGear
	/// before SetupGearList reads them for highlighting. The roster comes last because it may
	/// reselect the current card.
	/// </summary>
	private void BuildLists()
	{
		DestroyLists();
		SetupAttributes();
		SetupAbilities();
		SetupGear();
		SetupGearList(FilterDropdown.value);
		SetupOther();
		SetupRosterList();
	}

	/// <summary>
	/// Builds a contract summary: tenure, plus either partner terms or length, time remaining and
	/// yearly rate. It then offers Dismiss when allowed, and a bonus menu.
	/// </summary>
	public void OnContractButton()
	{
		string details = "";
		// Having an ownership contract marks the character as a partner, which replaces the normal
		// contract lines.
		OwnershipContract ownershipContract = GuildManager.Instance.OwnershipContracts.Find((OwnershipContract c) => c.Character == CurrentCharacter);
		details = details + "Joined " + LocalizationManager.GetTranslation("tio_DaysX", (WorldInfo.Instance.CurrentDaySinceStartOfTime - CurrentCharacter.Contract.HireDate).ToString()).ToLowerInvariant() + " ago.\n";
		if (ownershipContract != null)
		{
			details += "Contract length : Partner Status\n";
			if (ownershipContract.CutOfProfits > 0f)
			{
				// CutOfProfits is a fraction, so 0.5 displays as "50%".
				details = details + "Cut Of Profits : " + ownershipContract.CutOfProfits * 100f + "% " + Utility.CoinAbbrev;
			}
		}
		else
		{
			// ContractLength / 4 is integer division, so a length of 10 shows as 2 years.
			details = details + "Contract length : " + LocalizationManager.GetTranslation("tio_YearsX", (CurrentCharacter.Contract.ContractLength / 4).ToString()) + "\n";
			details = details + "Remaining length : " + CurrentCharacter.Contract.ContractMonthsRemainingDisplay + "\n";
			details = details + "Yearly rate : " + CurrentCharacter.Contract.YearlySalaryDisplay + "\n";
		}
		GenPop genPop = PopupManager.Instance.SpawnGenPopWithHeader("Contract Details", details, 550);
		genPop.SetTextSpacing(15f);
		genPop.AddCancelButton();
		if (allowDismiss)
		{
			genPop.AddButton("Dismiss From Company", OnDismiss);
		}
		// The bonus menu offers only the tiers the guild can currently afford, and the contract
		// popup closes once it opens.
		genPop.AddButton("Give Bonus", delegate
		{
			GenPop BonusPop = PopupManager.Instance.SpawnGenPopWithHeader("Bonus Amount", "How much of a bonus would you like to give " + CurrentCharacter.CharacterInfo.FirstLastName + ".", 550);
			BonusPop.AddCancelButton();
			if (GuildManager.Instance.Gold >= 100)
			{
				BonusPop.AddButton("100" + Utility.CoinAbbrev, delegate
				{
					GiveBonusBasedOnGold(100, 10, 4);
					BonusPop.Shutdown();
				});
			}
			if (GuildManager.Instance.Gold >= 500)
			{
				BonusPop.AddButton("500" + Utility.CoinAbbrev, delegate
				{
					GiveBonusBasedOnGold(500, 35, 8);
					BonusPop.Shutdown();
				});
			}
			if (GuildManager.Instance.Gold >= 1000)
			{
				BonusPop.AddButton("1000" + Utility.CoinAbbrev, delegate
				{
					GiveBonusBasedOnGold(1000, 65, 12);
					BonusPop.Shutdown();
				});
			}
			BonusPop.Show();
			genPop.Shutdown();
		});
		genPop.Show();
	}

	/// <summary>
	/// Spends the bonus and raises loyalty. The full maxGains applies only when loyalty is below
	/// loyaltyCheck; otherwise the gain is halved by integer division. For example, the 500 tier at
	/// loyalty 40 (not below 35) gives 8 / 2 = 4.
	/// </summary>
	private void GiveBonusBasedOnGold(int gold, int loyaltyCheck, int maxGains)
	{
		GuildManager.Instance.ModifyGold(-gold, GuildManager.GoldOriginType.SalaryBonusCosts, sendNotification: false);
		if (CurrentCharacter.Loyalty < (float)loyaltyCheck)
		{
			CurrentCharacter.AdjustLoyalty(LoyaltyEvents.Bonus, maxGains);
		}
		else
		{
			CurrentCharacter.AdjustLoyalty(LoyaltyEvents.Bonus, maxGains / 2);
		}
	}

	/// <summary>
	/// Offers three ways to release the character: two buyouts priced from the remaining contract
	/// value, and firing without pay.
	/// </summary>
	public void OnDismiss()
	{
		string message = CurrentCharacter.CharacterInfo.FirstLastName + "'s current contract :\n\n " + CurrentCharacter.Contract.ContractMonthsRemainingDisplay + " remaining at " + CurrentCharacter.Contract.YearlySalaryDisplay + " per year.\n\n";
		// Remaining value = salary after perks ÷ 4 × RemainingContractTime. With 800 and 3 this is
		// 600, so the buyouts are 450 (75%) and 300 (50%).
		int remainingValue = Utility.RoundToInt((float)CurrentCharacter.Contract.YearlySalaryAfterPerks / 4f * (float)CurrentCharacter.Contract.RemainingContractTime);
		int buyoutHigh = Utility.RoundToInt((float)remainingValue * 0.75f);
		int buyoutSmall = Utility.RoundToInt((float)remainingValue * 0.5f);
		message += "We can pay the contract out at 75% the remaining amount so we leave on good terms or we could offer them a lower amount and still not offend them and the remaining company members too much. I'd advise against outright firing them, however, as it could greatly diminish trust and loyalty within the remaining recruits.\n\nWhat would you like to do?";
		GenPop pop = PopupManager.Instance.SpawnGenPopWithHeader("Dismiss?", message, 550);
		pop.AddCancelButton();
		// The full buyout costs no guild loyalty. When the coin is short, a popup explains, and
		// OnCloseButton still runs in either branch.
		pop.AddButton("Buy out contract at " + buyoutHigh + Utility.CoinAbbrev, delegate
		{
			if (GuildManager.Instance.Gold >= buyoutHigh)
			{
				CurrentCharacter.LeaveGuild(RetiredState.LEFT_GUILD_GOOD_TERMS);
				ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_LEAVE_GOOD_TERMS, false);
				GuildManager.Instance.ModifyGold(-buyoutHigh, GuildManager.GoldOriginType.SalaryCosts, sendNotification: false);
			}
			else
			{
				GenPop insufficientCoinPop = PopupManager.Instance.SpawnSimpleGenPop("Insufficient Coin", "You lack the needed coin to buy out their contract.");
				insufficientCoinPop.AddOkButton();
				insufficientCoinPop.Show();
			}
			OnCloseButton();
			pop.Shutdown();
		});
		pop.AddButton("Buy out contract at " + buyoutSmall + Utility.CoinAbbrev, delegate
		{
			if (GuildManager.Instance.Gold >= buyoutSmall)
			{
				// The cheaper buyout also calls AdjustGuildLoyalty with these string arguments
				// before the character leaves on good terms.
				QuestAndDialogueLoader.Instance.AdjustGuildLoyalty("99", "-5");
				CurrentCharacter.LeaveGuild(RetiredState.LEFT_GUILD_GOOD_TERMS);
				ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_LEAVE_GOOD_TERMS, false);
				GuildManager.Instance.ModifyGold(-buyoutSmall, GuildManager.GoldOriginType.SalaryCosts, sendNotification: false);
			}
			else
			{
				GenPop insufficientCoinPop = PopupManager.Instance.SpawnSimpleGenPop("Insufficient Coin", "You lack the needed coin to buy out their contract.");
				insufficientCoinPop.AddOkButton();
				insufficientCoinPop.Show();
			}
			pop.Shutdown();
			OnCloseButton();
		});
		pop.AddButton("Fire them without pay", delegate
		{
			// Firing costs no coin but passes a larger penalty argument to AdjustGuildLoyalty, and
			// the character leaves on bad terms.
			QuestAndDialogueLoader.Instance.AdjustGuildLoyalty("99", "-15");
			CurrentCharacter.LeaveGuild(RetiredState.LEFT_GUILD_BAD_TERMS);
			ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_LEAVE_BAD_TERMS, false);
			pop.Shutdown();
			OnCloseButton();
		});
		pop.Show();
	}

	/// <summary>
	/// Drops any held enchantment graphic and destroys the generated rows before the base class
	/// disables.
	/// </summary>
	protected override void OnDisable()
	{
		if (CursorAttachedItem != null && CursorAttachedItem.gameObject != null)
		{
			Object.Destroy(CursorAttachedItem.gameObject);
			CursorAttachedItem = null;
		}
		DestroyLists();
		base.OnDisable();
	}

	/// <summary>
	/// Does nothing with a roster of 0 or 1, and is blocked by the active-ability rule. Otherwise
	/// it moves to the previous entry, wrapping from index 0 to the last entry.
	/// </summary>
	public void OnPrevCharacter()
	{
		if (Roster.Count <= 1)
		{
			return;
		}
		if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
		{
			GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can change characters.");
			genPop.AddOkButton();
			genPop.Show();
			return;
		}
		// If CurrentCharacter isn't in Roster, IndexOf returns -1, this becomes -2, and the last
		// entry is chosen.
		int prevIndex = Roster.IndexOf(CurrentCharacter) - 1;
		SetCharacter(Roster, (prevIndex >= 0) ? Roster[prevIndex] : Roster[Roster.Count - 1]);
	}

	/// <summary>
	/// The NextCharacter action doubles as "pick up the hovered enchantment". When a hover panel
	/// shows an enchantment, it is attached to the cursor and no character change happens.
	/// </summary>
	public void OnNextCharacter()
	{
		ItemDescriptionEnchantmentHover itemDescriptionEnchantmentHover = Object.FindObjectOfType<ItemDescriptionEnchantmentHover>();
		if (itemDescriptionEnchantmentHover != null && itemDescriptionEnchantmentHover.Enchantment != null)
		{
			UseEnchantment(itemDescriptionEnchantmentHover.Enchantment);
			return;
		}
		if (Roster.Count <= 1)
		{
			return;
		}
		if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
		{
			GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can change characters.");
			genPop.AddOkButton();
			genPop.Show();
			return;
		}
		// Moving past the last index wraps to 0. A character not in the roster gives -1 + 1 = 0,
		// which also lands on the first entry.
		int index = Roster.IndexOf(CurrentCharacter) + 1;
		SetCharacter(Roster, (index >= Roster.Count) ? Roster[0] : Roster[index]);
	}

	/// <summary>
	/// Dispatches the registered actions. It returns true only for a handled Sort; every other
	/// action reports false.
	/// </summary>
	private bool HandleInput(string action, HandledInputObject inputValue)
	{
		bool handled = false;
		switch (action)
		{
		case "Repair Item":
			if (inputValue.AsBool)
			{
				// Opens repair for the first condensed hover panel whose equipped header is
				// inactive.
				ItemDescriptionCondensedHover[] hovers = Object.FindObjectsOfType<ItemDescriptionCondensedHover>();
				for (int i = 0; i < hovers.Length; i++)
				{
					if (hovers[i] != null && !hovers[i].EquippedHeader.activeInHierarchy)
					{
						RepairItem(hovers[i].GetItem(), RepairPrefab);
						break;
					}
				}
			}
			break;
		case "PrevCharacter":
			if (inputValue.AsBool && !MinimalMode)
			{
				OnPrevCharacter();
			}
			break;
		case "NextCharacter":
			if (inputValue.AsBool && !MinimalMode)
			{
				OnNextCharacter();
			}
			break;
		case "Customize":
			if (inputValue.AsBool && !MinimalMode && GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
			{
				GuildManager.Instance.ShowCharacterCustomizer(RosterCard.Character, this);
			}
			break;
		case "Sort":
			if (inputValue.AsBool)
			{
				// Relies on Loyalty being the last sort value; anything past it wraps back to
				// Available.
				CurSort++;
				if (CurSort > RosterSortEnum.Loyalty)
				{
					CurSort = RosterSortEnum.Available;
				}
				SetupRosterList();
				handled = true;
			}
			break;
		}
		return handled;
	}

	/// <summary>
	/// Toggles the biography panel. The button label names the view it switches to.
	/// </summary>
	public void OnBiography()
	{
		if (BioSection.activeInHierarchy)
		{
			BioSection.SetActive(value: false);
			BioButtonText.SetText(LocalizationManager.GetTranslation("tio_Biography"));
		}
		else
		{
			BioSection.SetActive(value: true);
			BioButtonText.SetText(LocalizationManager.GetTranslation("tio_Attributes"));
		}
	}

	/// <summary>
	/// Shows one affinity card for each relationship the current character has, skipping any entry
	/// that points to the character itself.
	/// </summary>
	public void OnAffinity()
	{
		GenPop genPop = PopupManager.Instance.SpawnGenPopWithHeader("Affinity", CurrentCharacter.CharacterInfo.FirstName + "'s relationship with " + CurrentCharacter.CharacterInfo.pronounPossessive + " allies.", 560);
		genPop.SetListCellHeight(128f);
		genPop.ListSpacingY = 2f;
		genPop.MaxHeight = 640f;
		foreach (PlayerRelationship relationship in CurrentCharacter.Relationships)
		{
			if (CurrentCharacter != relationship.Them)
			{
				GameObject affinityCard = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/GuildMemberAffinityCard.prefab"));
				affinityCard.GetComponent<GuildMemberAffinityCard>().CharacterFriend = CurrentCharacter;
				affinityCard.GetComponent<GuildMemberAffinityCard>().SetCharacter(relationship.Them, genPop);
				genPop.AddCustomButton(affinityCard);
			}
		}
		genPop.Show();
	}

	/// <summary>
	/// Repairs all gear with scrap.
	/// </summary>
	public void OnRepairAll()
	{
		GuildManager.Instance.OnRepairGearWithScrap(equippedOnly: false);
	}

	/// <summary>
	/// Calls the same repair with the method's default argument.
	/// </summary>
	public void OnRepairEquipment()
	{
		GuildManager.Instance.OnRepairGearWithScrap();
	}

	/// <summary>
	/// Central click handler for gear. A left-click on gear while holding a scroll tries to enchant
	/// it. Gear without a held scroll is equipped or unequipped. A right-click on a scroll picks it
	/// up. Every path that gets past the early returns ends by rebuilding the equipped slots and
	/// the storage grid.
	/// </summary>
	public void ItemSelected(Item item, bool equipItem, PointerEventData eventData)
	{
		// Ignored in minimal mode, and while combat is active away from the world map.
		if (MinimalMode || (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP && CombatEngineTIO.Instance.IsCombatActive))
		{
			return;
		}
		// The default weapon can be neither equipped from here nor removed.
		if (item.uniqueID == CurrentCharacter.DefaultWeapon)
		{
			GenPop genPop = PopupManager.Instance.SpawnGenPop("Gear", "Cannot remove your basic weapon. Equip a better item to replace this item.");
			genPop.AddOkButton();
			genPop.Show();
			return;
		}
		if (item is Equipment)
		{
			if (CursorAttachedItem != null && eventData.button == PointerEventData.InputButton.Left)
			{
				Equipment eq = item as Equipment;
				// The scroll is read from the held graphic before that graphic is destroyed.
				EnchantmentEquipmentItem enchantment = CursorAttachedItem.GetComponent<InvItemGraphic>().item as EnchantmentEquipmentItem;
				if (CursorAttachedItem != null)
				{
					Object.Destroy(CursorAttachedItem.gameObject);
					CursorAttachedItem = null;
				}
				// The target must not be a scroll itself, and the scroll's required type must be
				// None or equal the target's type.
				if (eq.itemType != ItemType.Enchantment && (enchantment.EnchantmentData.RequiredEquipmentType == ItemType.None || enchantment.EnchantmentData.RequiredEquipmentType == eq.itemType))
				{
					// A scroll that needs more slots than the item has in total is rejected
					// outright.
					if (enchantment.EnchantmentData.SlotsUsed > eq.AllowedEnchantmentSlots)
					{
						GenPop tooFewSlotsPop = PopupManager.Instance.SpawnGenPop("Unable To Enchant", "This enchantment requires " + enchantment.EnchantmentData.SlotsUsed + " slots. This item only has " + eq.AllowedEnchantmentSlots + " slot for enchantments.");
						tooFewSlotsPop.AddOkButton();
						tooFewSlotsPop.Show();
						SetupGear();
						SetupGearList(FilterDropdown.value);
					}
					else if (eq.Enchantments.Find((EnchantmentItemEffectsData d) => d.EnchantmentScrollId == enchantment.uniqueID) != null)
					{
						// Reached when an existing enchantment on the item came from the same
						// scroll id.
						GenPop duplicatePop = PopupManager.Instance.SpawnGenPop("Unable To Enchant", "Not able to add the same enchantment type to the same item multiple times.");
						duplicatePop.AddOkButton();
						duplicatePop.Show();
						SetupGear();
						SetupGearList(FilterDropdown.value);
					}
					else if (eq.Enchantments.Sum((EnchantmentItemEffectsData d) => d.SlotsUsed) + enchantment.EnchantmentData.SlotsUsed <= eq.AllowedEnchantmentSlots)
					{
						// Reached when used slots plus the new scroll fit the item's allowance.
						// For example, allowance 3, used 1, scroll 2: 3 ≤ 3, so the player is
						// asked to confirm.
						GenPop pop = PopupManager.Instance.SpawnGenPop("Enchant Item?", "Are you sure you want to add the following enchantment to this item? This will consume this enchantment scroll (" + enchantment.DisplayName + ").\n\n" + enchantment.itemDesc);
						pop.AddButton("Enchant item", delegate
						{
							// Confirming adds the scroll's effect data to the item and removes the
							// scroll from guild storage.
							eq.Enchantments.Add(enchantment.EnchantmentData);
							GuildManager.Instance.RemoveItemFromGuildInventory(enchantment);
							SetupGear();
							SetupGearList(FilterDropdown.value);
							pop.Shutdown();
						});
						pop.AddCancelButton(delegate
						{
							BuildLists();
							pop.Shutdown();
						});
						pop.Show();
						// The lists are rebuilt while the confirmation is still open, so the
						// cursor graphic is already gone.
						SetupGear();
						SetupGearList(FilterDropdown.value);
					}
					else
					{
						GenPop pop = null;
						// The scroll doesn't fit alongside what is already on the item. If it
						// needs exactly as many slots as are in use, every existing enchantment is
						// replaced; otherwise the player picks one to replace.
						if (enchantment.EnchantmentData.SlotsUsed == eq.Enchantments.Sum((EnchantmentItemEffectsData d) => d.SlotsUsed))
						{
							pop = PopupManager.Instance.SpawnGenPop("Replace Enchantment", "Are you sure you want to destroy any existing enchantments and replace with " + enchantment.ItemNameWithColors + "? This cannot be undone.");
							pop.AddButton("Replace enchantment?", delegate
							{
								eq.Enchantments = new List<EnchantmentItemEffectsData>();
								eq.Enchantments.Add(enchantment.EnchantmentData);
								GuildManager.Instance.RemoveItemFromGuildInventory(enchantment);
								pop.Shutdown();
								SetupGear();
								SetupGearList(FilterDropdown.value);
							});
							pop.AddCancelButton(delegate
							{
								BuildLists();
								pop.Shutdown();
							});
							pop.Show();
						}
						else
						{
							pop = PopupManager.Instance.SpawnGenPop("Replace Enchantment", "Which enchantment would you like to destroy and replace? This cannot be undone.");
							for (int j = 0; j < eq.Enchantments.Count; j++)
							{
								// Copies the loop index so each button's delegate removes its own
								// enchantment.
								int enchantmentIndex = j;
								pop.AddButton(Utility.EnchantmentRarityFromType(eq.Enchantments[j].ItemData.rarity) + " " + eq.Enchantments[j].ItemData.itemDesc, delegate
								{
									eq.Enchantments.Remove(eq.Enchantments[enchantmentIndex]);
									eq.Enchantments.Add(enchantment.EnchantmentData);
									GuildManager.Instance.RemoveItemFromGuildInventory(enchantment);
									pop.Shutdown();
									SetupGear();
									SetupGearList(FilterDropdown.value);
								});
							}
							pop.AddCancelButton(delegate
							{
								SetupGear();
								SetupGearList(FilterDropdown.value);
								pop.Shutdown();
							});
							pop.Show();
						}
					}
				}
				else
				{
					GenPop incompatiblePop = PopupManager.Instance.SpawnGenPop("Enchantment Not Compatible", "This enchantment cannot be slotted into this piece of gear.");
					incompatiblePop.AddOkButton();
					incompatiblePop.Show();
				}
				if (CursorAttachedItem != null)
				{
					Object.Destroy(CursorAttachedItem.gameObject);
				}
			}
			else
			{
				Equipment equipment = item as Equipment;
				if (equipItem)
				{
					// Broken gear (durability 0) can be equipped only while on the world map.
					if (equipment.Durability.CurrentDurability > 0f || GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
					{
						if (WorldInfo.Instance.CurrentDaySinceStartOfTime < equipment.NextCanEquipDate)
						{
							// The wait shown is NextCanEquipDate minus the current day, in days.
							GenPop rechargingPop = PopupManager.Instance.SpawnGenPop("Cannot Equip", "This item is currently out of energy and needs time to recharge. It will be availabe in " + LocalizationManager.GetTranslation("tio_DaysX", (equipment.NextCanEquipDate - WorldInfo.Instance.CurrentDaySinceStartOfTime).ToString()).ToLowerInvariant() + ".");
							rechargingPop.AddOkButton();
							rechargingPop.Show();
						}
						else
						{
							FModSounds.Instance.PlayOneShot(FModEvents.Equip);
							// Equips through RosterCard.Character, which SetCharacter keeps
							// pointing at the same character as CurrentCharacter.
							RosterCard.Character.EquipItem(equipment);
						}
					}
					else
					{
						GenPop needsRepairPop = PopupManager.Instance.SpawnGenPop("Cannot Equip", "This item needs to be repaired before it can be equipped.");
						needsRepairPop.AddOkButton();
						needsRepairPop.Show();
					}
				}
				else
				{
					FModSounds.Instance.PlayOneShot(FModEvents.Unequip);
					RosterCard.Character.UnequpItem(item);
				}
				// Refreshes the slot for the clicked item's type, which also redraws the
				// attributes.
				UpdateCurEquipment(item.itemType);
			}
		}
		else if (item is EnchantmentEquipmentItem && eventData.button == PointerEventData.InputButton.Right)
		{
			// Right-clicking a scroll in storage attaches it to the cursor for enchanting.
			UseEnchantment(item as EnchantmentEquipmentItem);
		}
		SetupGear();
		SetupGearList(FilterDropdown.value);
	}

	/// <summary>
	/// Attaches a copy of the scroll's graphic to the cursor, replacing any graphic already held.
	/// </summary>
	private void UseEnchantment(EnchantmentEquipmentItem enchantment)
	{
		if (CursorAttachedItem != null)
		{
			Object.Destroy(CursorAttachedItem.gameObject);
		}
		// Parented to the screen's parent, not to a list, so clearing the lists leaves it in
		// place.
		EquipScreenItemGraphic heldGraphic = Object.Instantiate(ListItemPrefabGear, base.transform.parent).GetComponent<EquipScreenItemGraphic>();
		heldGraphic.Screen = this;
		heldGraphic.SetItem(enchantment);
		// Raycasts are turned off so clicks pass through to the gear underneath.
		heldGraphic.SetRayTargetOnOrOff(isOn: false);
		CursorAttachedItem = heldGraphic.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Loads one equipped slot from the character's gear. A two-handed weapon also fills the
	/// offhand slot, shown inactive. Every call ends by redrawing the attributes.
	/// </summary>
	private void UpdateCurEquipment(ItemType itemType, bool isInit = false)
	{
		switch (itemType)
		{
		case ItemType.Weapon:
			// When the shown weapon was two-handed, the offhand slot was mirroring it, so it is
			// cleared before the new weapon loads. During init there is nothing to clear.
			if (CurWeaponItem.item != null && !isInit && (CurWeaponItem.item as WeaponEquipment).IsTwoHanded)
			{
				CurOffhandItem.SetItem(null);
			}
			CurWeaponItem.SetItem(RosterCard.Character.Gear.WeaponItem);
			if (RosterCard.Character.Gear.WeaponItem != null && (RosterCard.Character.Gear.WeaponItem as WeaponEquipment).IsTwoHanded)
			{
				CurOffhandItem.SetItem(RosterCard.Character.Gear.WeaponItem);
				CurOffhandItem.SetAsInactive();
			}
			break;
		case ItemType.OffHand:
			// The offhand slot is left alone while a two-handed weapon occupies it.
			if (CurWeaponItem.item == null || !(CurWeaponItem.item as WeaponEquipment).IsTwoHanded)
			{
				CurOffhandItem.SetItem(RosterCard.Character.Gear.OffhandItem);
				CurOffhandItem.SetAsActive();
			}
			break;
		case ItemType.Accessory:
			CurOtherItem.SetItem(RosterCard.Character.Gear.ArtifactItem);
			break;
		case ItemType.Armor:
			CurArmorItem.SetItem(RosterCard.Character.Gear.ArmorItem);
			break;
		}
		SetupAttributes();
	}

	/// <summary>
	/// Spawns the repair screen centered on the canvas tagged "Canvas", hands it the item and
	/// points it back at this screen.
	/// </summary>
	public void RepairItem(Item item, GameObject prefab)
	{
		RepairItemScreen = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		RepairItemScreen.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, worldPositionStays: false);
		RepairItemScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		RepairItemScreen.GetComponent<RepairItemScreen>().SetItem(item);
		RepairItemScreen.GetComponent<RepairItemScreen>().Screen = this;
	}

	public void ItemRepaired(Item item)
	{
	}

	public void MouseOver(Item item)
	{
	}

	public void MouseExit(Item item)
	{
	}

	/// <summary>
	/// Moves ability focus to the next icon, wrapping from 5 to 0. It recurses past locked skills
	/// until it finds an unlocked one. It indexes icons 0 to 5 directly, so AbilityIcons needs at
	/// least six entries.
	/// </summary>
	public void NextAbility(PlayerSkill curSkill)
	{
		PlayerSkill playerSkill = null;
		for (int i = 0; i < 6; i++)
		{
			if (curSkill == AbilityIcons[i].CurSkill)
			{
				if (i == 5)
				{
					playerSkill = AbilityIcons[0].CurSkill;
				}
				else
				{
					playerSkill = AbilityIcons[i + 1].CurSkill;
				}
			}
		}
		if (playerSkill != null)
		{
			if (playerSkill.IsUnlocked)
			{
				OnAbilitySelected(playerSkill);
			}
			else
			{
				NextAbility(playerSkill);
			}
		}
	}

	/// <summary>
	/// Mirror of NextAbility that moves backward and wraps from 0 to 5.
	/// </summary>
	public void PrevAbility(PlayerSkill curSkill)
	{
		PlayerSkill playerSkill = null;
		for (int i = 0; i < 6; i++)
		{
			if (curSkill == AbilityIcons[i].CurSkill)
			{
				if (i == 0)
				{
					playerSkill = AbilityIcons[5].CurSkill;
				}
				else
				{
					playerSkill = AbilityIcons[i - 1].CurSkill;
				}
			}
		}
		if (playerSkill != null)
		{
			if (playerSkill.IsUnlocked)
			{
				OnAbilitySelected(playerSkill);
			}
			else
			{
				PrevAbility(playerSkill);
			}
		}
	}

	/// <summary>
	/// A locked skill, while unlock capacity remains, gets an unlock-or-view prompt. Any other
	/// skill opens its skill tree directly.
	/// </summary>
	public void OnAbilitySelected(PlayerSkill skill)
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		if (!skill.IsUnlocked && Mathf.Max(0, CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0)
		{
			GenPop pop = PopupManager.Instance.SpawnGenPopWithHeader("Unlock Ability?", "Do you want to unlock " + skill.Name + "?", 550);
			pop.AddCancelButton();
			pop.AddButton("Unlock Ability", delegate
			{
				FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);
				skill.IsUnlocked = true;
				// After this unlock, a character with four or fewer unlocked abilities has the new
				// one put straight into combat use.
				if (CurrentCharacter.NumAbilitiesUnlocked <= 4)
				{
					skill.IsBeingUsedForCombat = true;
				}
				SetupAbilities();
				pop.Shutdown();
			});
			pop.AddButton("View Ability Tree", delegate
			{
				ShowSkillTree(skill);
				pop.Shutdown();
			});
			pop.Show();
		}
		else
		{
			ShowSkillTree(skill);
		}
	}

	/// <summary>
	/// Opens the ability upgrade screen on the tagged canvas for the current character, with this
	/// screen as its callback.
	/// </summary>
	private void ShowSkillTree(PlayerSkill skill)
	{
		Object.Instantiate(AbilityUpgradeScreenPrefab, GameObject.FindGameObjectWithTag("Canvas").transform).GetComponent<GuildCharacterAbilityUpgradesScreen>().SetAbility(CurrentCharacter, skill, this);
	}

	/// <summary>
	/// Called back after an ability upgrade. Once no level-up points remain, the whole page is
	/// rebuilt; otherwise only the abilities are redrawn.
	/// </summary>
	public void AbilityUpgraded(PlayerSkill skill)
	{
		FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);
		if (!CurrentCharacter.HasLevelUpPointsToSpend)
		{
			RefreshPage();
		}
		else
		{
			SetupAbilities();
		}
	}

	public PlayerBaseClass GetCurrentCharacter()
	{
		return CurrentCharacter;
	}

	public void MouseOver(PlayerSkill skill)
	{
	}

	public void MouseExit(PlayerSkill skill)
	{
	}

	public void SetAbility(BaseClass character, PlayerSkill skill, AbilityIconHelper screen)
	{
	}

	/// <summary>
	/// Redraws only the abilities section.
	/// </summary>
	public void RefreshScreen()
	{
		SetupAbilities();
	}

	/// <summary>
	/// Uses the serialized repair prefab.
	/// </summary>
	public void RepairItem(Item item)
	{
		RepairItem(item, RepairPrefab);
	}
}
