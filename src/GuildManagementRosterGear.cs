/*
 * Shows one guild member's equipped gear beside the items they could equip, and lets the player
 * equip, unequip, repair and enchant those items. SetCharacter loads a character, refreshes the
 * four slot graphics through UpdateCurEquipment and rebuilds the scrollable item list through
 * BuildLists; nearly every action ends by rebuilding that list from inventory. An enchantment
 * scroll is picked up onto the cursor by right-clicking it in ItemSelected, follows the pointer in
 * Update, and is applied by left-clicking an equipment item; right-click or Cancel drops it.
 * Controller input arrives in HandleInput, which moves focus between the left list and the
 * right-hand slots, tracked by FocusingOnLeft. Tab actions replace this screen by asking
 * GuildManager to open a sibling screen and then destroying this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Serves as the IEquipmentItemSelectable for the slot graphics and the list graphics, each of
/// which is handed this instance as its Screen.
/// </summary>
public class GuildManagementRosterGear : BaseGuildManagementScreen, IEquipmentItemSelectable
{
    /// <summary>
    /// Instantiated for every list entry, for the blank filler entries that pad the list, and for
    /// the icon that follows the cursor while an enchantment scroll is held.
    /// </summary>
    [SerializeField]
    private GameObject ListItemPrefab;

    [SerializeField]
    private TioScrollRect ItemsScrollRect;
    [SerializeField]
    private TextMeshProUGUI UpgradePoints;
    [SerializeField]
    private TextMeshProUGUI Header;
    [SerializeField]
    private ItemDescriptionDetailsComponent ItemDetails;
    [SerializeField]
    private GuildMemberRosterCard RosterCard;

    /// <summary>
    /// The offhand slot also shows a two-handed weapon, set inactive, so that slot is never free to
    /// hold a separate item while that weapon is shown.
    /// </summary>
    [SerializeField]
    private EquipScreenItemGraphic CurOffhandItem;
    [SerializeField]
    private EquipScreenItemGraphic CurArmorItem;
    [SerializeField]
    private EquipScreenItemGraphic CurWeaponItem;
    [SerializeField]
    private EquipScreenItemGraphic CurOtherItem;

    /// <summary>
    /// Hidden when the roster is null, has one member, or the screen is in minimal mode.
    /// </summary>
    [SerializeField]
    private GameObject ChangeCharacterContainer;
    /// <summary>
    /// Non-null while an enchantment scroll is held on the cursor; Update moves it each frame and
    /// BuildLists reads it to choose which slots to highlight.
    /// </summary>
    [SerializeField]
    private RectTransform CursorAttachedItem;

    /// <summary>
    /// Holds the instance spawned by RepairItem so OnCloseButton can destroy it with this screen,
    /// and so the repair hotkey opens no second one while it exists.
    /// </summary>
    private GameObject RepairItemScreen;

    /// <summary>
    /// Roster is the list cycled by the previous and next character actions; CurrentCharacter is
    /// located in it with IndexOf.
    /// </summary>
    private IList<BaseClass> Roster;
    private BaseClass CurrentCharacter;

    /// <summary>
    /// True while controller focus is on the scrollable item list, false while it is on the four
    /// slot graphics.
    /// </summary>
    private bool FocusingOnLeft = true;

    /// <summary>
    /// Last frame's value of TioInputManager.UsingController, compared in Update to notice a switch
    /// between controller and mouse.
    /// </summary>
    private bool usingController;
    public void Awake()
    {
        // Marking the four slots as current equipment and pointing them at this screen sets them
        // apart from the inventory entries built later; tab 1 is then selected in the shared tab
        // bar.
        Header.SetText(ScriptLocalization.tio_GuildMngmntHeader);
        CurArmorItem.Screen = this;
        CurOffhandItem.Screen = this;
        CurOtherItem.Screen = this;
        CurWeaponItem.Screen = this;

        CurOffhandItem.IsCurEquipment = true;
        CurArmorItem.IsCurEquipment = true;
        CurWeaponItem.IsCurEquipment = true;
        CurOtherItem.IsCurEquipment = true;
        usingController = TioInputManager.UsingController;

        Tabs.SetTabSelected(1);
    }

    /// <summary>
    /// Rebuilt from scratch on every call: Customize is offered only on the world map and character
    /// cycling only when a roster has members, and both are dropped in minimal mode.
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
            }

            if (Roster != null && Roster.Count > 0)
            {
                Hints.Add(new HintObject("PrevCharacter", "Previous Character"));
                Hints.Add(new HintObject("NextCharacter", "Next Character"));
            }
        }
        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();
    }

    public override void SetRestrictiveMode(bool minimalMode)
    {
        // The edit button on the roster card is hidden whatever value minimalMode has.
        base.SetRestrictiveMode(minimalMode);
        RosterCard.SetEditButtonVisibility(false);
    }

    public void SetCharacter(IList<BaseClass> roster, BaseClass character)
    {
        ItemDetails.SetItem(null, character as PlayerBaseClass);
        RosterCard.SetCharacter(character, this);

        CurrentCharacter = character;

        Roster = roster;
        // Passing true stops the weapon case from clearing the offhand slot because of the
        // previous character's two-handed weapon; the weapon goes before the offhand so the
        // offhand case already sees the new weapon.
        UpdateCurEquipment(ItemType.Weapon, true);
        UpdateCurEquipment(ItemType.Armor, true);
        // Head has no case in UpdateCurEquipment, so this call changes nothing.
        UpdateCurEquipment(ItemType.Head, true);
        UpdateCurEquipment(ItemType.Accessory, true);
        UpdateCurEquipment(ItemType.OffHand, true);
        BuildLists();

        // Zero or negative points show nothing; for example, 3 points passes "3" to the translated
        // tio_AbilityUpgradePoint term.
        if (character.AbilityUpgradePoints <= 0)
            UpgradePoints.SetText("");
        else
            UpgradePoints.SetText(LocalizationManager.GetTranslation("tio_AbilityUpgradePoint", character.AbilityUpgradePoints.ToString()));

        if (roster == null || roster.Count == 1 || MinimalMode)
        {
            ChangeCharacterContainer.SetActive(false);
        }
        SetHints();
    }

    /// <summary>
    /// The repair popup is destroyed too, so it does not stay open after this screen is gone.
    /// </summary>
    protected override void OnCloseButton()
    {
        if (this.RepairItemScreen != null)
        {
            Destroy(RepairItemScreen);
        }
        Destroy(gameObject);
    }

    public void Update()
    {
        // On switching to a controller, focus goes back to the list at its origin; on switching to
        // the mouse, the list highlight is cleared.
        if (TioInputManager.UsingController && !usingController)
        {
            FocusingOnLeft = true;
            ItemsScrollRect.FocusOnPosition(Vector2.zero);
        }
        else if (!TioInputManager.UsingController && usingController)
        {
            ItemsScrollRect.SetCurHighlight(null);
        }
        
        usingController = TioInputManager.UsingController;
        
        if (CursorAttachedItem != null)
        {

            // Right-click drops the held scroll, and rebuilding the list clears the slot
            // highlights that were chosen for it.
            if (Mouse.current.rightButton.wasPressedThisFrame)
            {
                Destroy(CursorAttachedItem.gameObject);
                CursorAttachedItem = null;
                BuildLists();
            }
            else
            {
                // The icon sits half its width left of the cursor and half its height above it;
                // for a 64 by 64 icon with the cursor at (500, 300), it goes to (468, 332).
                Vector2 mousePos = TioInputManager.Instance.CursorPosition;
                float x = mousePos.x - CursorAttachedItem.sizeDelta.x / 2;
                float y = mousePos.y + CursorAttachedItem.sizeDelta.y / 2;
                CursorAttachedItem.position = new Vector2(x, y);
            }
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Every action is routed to the single HandleInput, and each registration goes into the
        // base class Inputs list.
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevTab", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("NextTab", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("ScrollWheel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Customize", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevCharacter", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("NextCharacter", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Repair Item", HandleInput, this));
        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);
        
        // Opening the screen fires the equipment screen dialogue for a random guild person and
        // plays it.
        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_EQUIPMENT_SCREEN, GuildManager.Instance.GetRandomPerson(true));
        DynamicDialogueManager.Instance.PlayDialogue();
    }

    /// <summary>
    /// Steps back with wraparound: index 0 gives -1, which selects the last member; a character
    /// missing from the roster also gives a negative index, so it too lands on the last member.
    /// </summary>
    public void OnPrevCharacter()
    {
        if (Roster != null && Roster.Count > 1)
        {
            int i = Roster.IndexOf(CurrentCharacter) - 1;
            SetCharacter(Roster, i < 0 ? Roster[Roster.Count - 1] : Roster[i]);
        }
    }

    /// <summary>
    /// Steps forward with wraparound: with 4 members, index 3 gives 4, which wraps to index 0; a
    /// character missing from the roster gives 0, the first member.
    /// </summary>
    public void OnNextCharacter()
    {
        if (Roster != null && Roster.Count > 1)
        {
            int i = Roster.IndexOf(CurrentCharacter) + 1;
            SetCharacter(Roster, i >= Roster.Count ? Roster[0] : Roster[i]);
        }
    }

    /// <summary>
    /// Unity's Destroy runs at the end of the frame, so the old entries are still children of
    /// content until then, while new entries are added beside them.
    /// </summary>
    private void DestroyLists()
    {
        foreach (Transform child in ItemsScrollRect.content.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The details panel shows the item currently equipped in the hovered item's slot, not the
    /// hovered item, so the player compares against what they wear.
    /// </summary>
    public void MouseOver(Item item)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.MouseOver);
        Item i = CurrentCharacter.Gear.GetEquippedItem(item.itemType);
        ItemDetails.SetItem(i, CurrentCharacter as PlayerBaseClass);
    }

    /// <summary>
    /// Refreshes by closing this screen and opening a new gear screen with the same character,
    /// roster and modes.
    /// </summary>
    public override void RefreshPage()
    {
        OnCloseButton();
        GuildManager.Instance.GoToGearScreen(transform.parent, CurrentCharacter, Roster, IsRestrictiveMode, MinimalMode);    
    }

    /// <summary>
    /// Acts only outside minimal mode, and only on the world map or while no combat is active.
    /// Equipment with a scroll held and a left click is enchanted; other equipment is equipped or
    /// unequipped according to equipItem; a scroll clicked with the right button is picked up onto
    /// the cursor.
    /// </summary>
    public void ItemSelected(Item item, bool equipItem, PointerEventData eventData)
    {
        if (!MinimalMode)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP || !CombatEngineTIO.Instance.IsCombatActive)
            {
                // The character's default weapon is refused here before any branch, so it can be
                // neither unequipped, equipped again nor enchanted from this screen.
                if (item.uniqueID == CurrentCharacter.DefaultWeapon)
                {
                    GenPop message = PopupManager.Instance.SpawnGenPop("Gear", "Cannot remove your basic weapon. Equip a better item to replace this item.");
                    message.AddOkButton();
                    message.Show();
                    return;
                }
                if (item is Equipment)
                {
                    if (CursorAttachedItem != null && eventData.button == PointerEventData.InputButton.Left)
                    {
                        Equipment eq = item as Equipment;
                        // The scroll is read from the cursor icon before that icon is destroyed
                        // just below.
                        EnchantmentEquipmentItem enchantment = (CursorAttachedItem.GetComponent<InvItemGraphic>().item as EnchantmentEquipmentItem);
                        if (CursorAttachedItem != null)
                        {
                            Destroy(CursorAttachedItem.gameObject);
                            CursorAttachedItem = null;

                        }
                        
                        // Equipment whose own type is Enchantment cannot take an enchantment.
                        if (eq.itemType != ItemType.Enchantment)
                        {
                            // A required type of None means the scroll fits any gear type.
                            if (enchantment.EnchantmentData.RequiredEquipmentType == ItemType.None ||
                                enchantment.EnchantmentData.RequiredEquipmentType == eq.itemType)
                            {
                                // Rejects a scroll that could not fit even on an empty item; for
                                // example, a 2-slot scroll on an item that allows 1.
                                if (enchantment.EnchantmentData.SlotsUsed > eq.AllowedEnchantmentSlots)
                                {
                                    GenPop message = PopupManager.Instance.SpawnGenPop("Unable To Enchant",
                                        "This enchantment requires " + enchantment.EnchantmentData.SlotsUsed + " slots. This item only has " +
                                        eq.AllowedEnchantmentSlots + " slot for enchantments.");
                                    message.AddOkButton();
                                    message.Show();
                                    BuildLists();
                                }
                                else if (eq.Enchantments.Find(d => d.EnchantmentScrollId == enchantment.uniqueID) != null) //prevent stacking the same enchantments
                                {
                                    GenPop message = PopupManager.Instance.SpawnGenPop("Unable To Enchant",
                                        "Not able to add the same enchantment type to the same item multiple times.");
                                    message.AddOkButton();
                                    message.Show();
                                    BuildLists();
                                }
                                else if (eq.Enchantments.Sum(d => d.SlotsUsed) + enchantment.EnchantmentData.SlotsUsed <= eq.AllowedEnchantmentSlots)
                                {
                                    GenPop pop = PopupManager.Instance.SpawnGenPop("Enchant Item?",
                                        "Are you sure you want to add the following enchantment to this item? This will consume this enchantment scroll (" + enchantment.DisplayName + ").\n\n" +
                                        enchantment.itemDesc);
                                    // Nothing changes until the player confirms; the enchantment
                                    // data is then added to the item and the scroll is removed
                                    // from guild inventory.
                                    pop.AddButton("Enchant item", () =>
                                    {
                                        //add the enchantment to the item
                                        eq.Enchantments.Add(enchantment.EnchantmentData);
                                        // Only refreshed when the details panel is already showing
                                        // this item.
                                        if (ItemDetails.ItemGraphic.item == eq)
                                        {
                                            //update description of the item to update colors any descriptions
                                            ItemDetails.SetItem(eq, CurrentCharacter as PlayerBaseClass);
                                        }
                                        GuildManager.Instance.RemoveItemFromGuildInventory(enchantment);
                                        BuildLists();
                                        pop.Shutdown();
                                    });
                                    pop.AddCancelButton(() => { BuildLists(); pop.Shutdown(); });
                                    pop.Show();
                                    // Rebuilt at once so the list reflects the dropped cursor icon
                                    // while the popup waits for an answer.
                                    BuildLists();
                                }
                                else //or remove existing enchantments
                                {
                                    // The scroll does not fit beside what is there. If it uses
                                    // exactly as many slots as all existing enchantments together,
                                    // they are all replaced; for example, two 1-slot enchantments
                                    // and a 2-slot scroll, since 2 equals 2.
                                    if (enchantment.EnchantmentData.SlotsUsed == eq.Enchantments.Sum(d => d.SlotsUsed))
                                    {
                                        GenPop pop = PopupManager.Instance.SpawnGenPop("Replace Enchantment",
                                            "Are you sure you want to destroy any existing enchantments and replace with " + enchantment.ItemNameWithColors + "? This cannot be undone.");
                                        pop.AddButton("Replace enchantment?", () =>
                                        {
                                            // A fresh list replaces the old one, so every earlier
                                            // enchantment on the item is discarded.
                                            eq.Enchantments = new List<EnchantmentItemEffectsData>();
                                            eq.Enchantments.Add(enchantment.EnchantmentData);
                                            GuildManager.Instance.RemoveItemFromGuildInventory(enchantment);
                                            pop.Shutdown();
                                            if (ItemDetails.ItemGraphic.item == eq)
                                            {
                                                ItemDetails.SetItem(eq, CurrentCharacter as PlayerBaseClass);
                                            }
                                            BuildLists();
                                        });
                                        pop.AddCancelButton(() => { BuildLists(); pop.Shutdown(); });
                                        pop.Show();
                                    }
                                    else
                                    {
                                        GenPop pop = PopupManager.Instance.SpawnGenPop("Replace Enchantment",
                                            "Which enchantment would you like to destroy and replace? This cannot be undone.");
                                        
                                        // One button per existing enchantment, labelled with its
                                        // rarity and description; choosing it replaces that
                                        // enchantment with the new one.
                                        for (int i = 0; i < eq.Enchantments.Count; i++)
                                        {
                                            // Each lambda captures its own copy of the index;
                                            // capturing i directly would give every button the
                                            // loop's final value.
                                            int currentI = i;
                                            pop.AddButton(Utility.EnchantmentRarityFromType(eq.Enchantments[i].ItemData.rarity) + " " +
                                                          eq.Enchantments[i].ItemData.itemDesc, () =>
                                            {
                                                eq.Enchantments.Remove(eq.Enchantments[currentI]);
                                                eq.Enchantments.Add(enchantment.EnchantmentData);
                                                GuildManager.Instance.RemoveItemFromGuildInventory(enchantment);
                                                pop.Shutdown();
                                                if (ItemDetails.ItemGraphic.item == eq)
                                                {
                                                    ItemDetails.SetItem(eq, CurrentCharacter as PlayerBaseClass);
                                                }
                                                BuildLists();
                                            });
                                        }
                                        
                                        pop.AddCancelButton(() => { BuildLists(); pop.Shutdown(); });
                                        pop.Show();
                                    }
                                }
                            }
                            else
                            {
                                GenPop message = PopupManager.Instance.SpawnGenPop("Enchantment Not Compatible",
                                    "This enchantment cannot be slotted into this piece of gear.");
                                message.AddOkButton();
                                message.Show();
                            }
                        }
                        else
                        {
                            GenPop message = PopupManager.Instance.SpawnGenPop("Enchantment Not Compatible",
                                "This enchantment cannot be slotted into this piece of gear.");
                            message.AddOkButton();
                            message.Show();
                        }
                        
                        if (CursorAttachedItem != null)
                        {
                            Destroy(CursorAttachedItem.gameObject);
                        }

                    }
                    else
                    {
                        if (equipItem)
                        {
                            Equipment eq = item as Equipment;
                            // An item with no durability left can still be equipped inside a
                            // dungeon; elsewhere it must be repaired first.
                            if (eq.Durability.CurrentDurability > 0 || GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                            {
                                FModSounds.Instance.PlayOneShot(FModEvents.Equip);
                                RosterCard.Character.EquipItem(eq);
                            }
                            else
                            {
                                GenPop message = PopupManager.Instance.SpawnGenPop("Cannot Equip",
                                    "This item needs to be repaired before it can be equipped.");
                                message.AddOkButton();
                                message.Show();
                            }

                            // Refreshes the details panel with whatever now sits in that slot.
                            MouseOver(item);
                        }
                        else
                        {
                            FModSounds.Instance.PlayOneShot(FModEvents.Unequip);
                            RosterCard.Character.UnequpItem(item);
                            // After unequipping, the details panel shows whatever the character
                            // still has equipped in that slot, if anything.
                            ItemDetails.SetItem(CurrentCharacter.GetEquippedItem(item.itemType), CurrentCharacter as PlayerBaseClass);
                        }
                        // For a weapon, this also clears the offhand slot when the outgoing weapon
                        // was two-handed.
                        UpdateCurEquipment(item.itemType);
                    }
                }
                else if(item is EnchantmentEquipmentItem && eventData.button == PointerEventData.InputButton.Right)
                {
                    //Currently dragging a gem from items and expects to right click
                    if (CursorAttachedItem != null)
                    {
                        Destroy(CursorAttachedItem.gameObject);
                    }
                    
                    // The icon is parented to this screen's parent, outside the scroll list, and
                    // turned off as a ray target so clicks reach the items beneath it.
                    GameObject i = Instantiate(ListItemPrefab, transform.parent);
                    
                    EquipScreenItemGraphic icon = i.GetComponent<EquipScreenItemGraphic>();
                    icon.Screen = this;
                    icon.SetItem(item);
                    icon.SetRayTargetOnOrOff(false);

                    CursorAttachedItem = icon.GetComponent<RectTransform>();
                }

                // Every allowed path ends with a rebuild, so list contents and highlights follow
                // the new state of inventory and cursor.
                BuildLists();
            }
        }
    }

    /// <summary>
    /// Reads slot contents from RosterCard.Character.Gear; types without a case, such as Head, do
    /// nothing. isInit is used only by the weapon case.
    /// </summary>
    private void UpdateCurEquipment(ItemType itemType, bool isInit = false)
    {
        switch (itemType)
        {             
            case ItemType.Armor:
                CurArmorItem.SetItem(RosterCard.Character.Gear.ArmorItem);
                break;
            case ItemType.OffHand:
                // The offhand slot is left as it is while a two-handed weapon is shown, because
                // the weapon case puts that weapon there as inactive.
                if (CurWeaponItem.item == null || !(CurWeaponItem.item as WeaponEquipment).IsTwoHanded)
                {
                    CurOffhandItem.SetItem(RosterCard.Character.Gear.OffhandItem);
                    CurOffhandItem.SetAsActive();
                }
                break;
            case ItemType.Weapon:
                // Outside initialisation, a two-handed weapon leaving the slot also leaves the
                // offhand slot, so it does not stay shown there after a one-handed swap.
                if (CurWeaponItem.item != null && !isInit && (CurWeaponItem.item as WeaponEquipment).IsTwoHanded)
                {
                    CurOffhandItem.SetItem(null);
                }
                    
                CurWeaponItem.SetItem(RosterCard.Character.Gear.WeaponItem);

                // A two-handed weapon is mirrored into the offhand slot and set inactive.
                if (RosterCard.Character.Gear.WeaponItem != null && (RosterCard.Character.Gear.WeaponItem as WeaponEquipment).IsTwoHanded)
                {
                    CurOffhandItem.SetItem(RosterCard.Character.Gear.WeaponItem);
                    CurOffhandItem.SetAsInactive();
                }
                break;
            case ItemType.Accessory:
                CurOtherItem.SetItem(RosterCard.Character.Gear.ArtifactItem);
                break;
        }
    }

    /// <summary>
    /// Clears the list, then fills it from guild inventory outside dungeons or when in a city, and
    /// from party inventory otherwise. Equipment is listed only when the character's class may use
    /// it, while enchantment scrolls are always listed. Entries matching a held scroll's required
    /// type are highlighted, and the list is padded with blanks to 12 entries.
    /// </summary>
    private void BuildLists()
    {
        DestroyLists();

        if (TioInputManager.UsingController)
        {
            ItemsScrollRect.SetCurSelection();
        }
        
        // Necklace is the filter when no scroll is held; it matches none of the four slot checks
        // below, so those slot frames stay unhighlighted.
        ItemType slotFilter = ItemType.Necklace;
        if (CursorAttachedItem != null && CursorAttachedItem.TryGetComponent(out EquipScreenItemGraphic graphic))
        {
            //hover over gear to equip can only equip matching item type
            if (graphic.item is EnchantmentEquipmentItem)
            {
                slotFilter = (graphic.item as EnchantmentEquipmentItem).EnchantmentData.RequiredEquipmentType;
            }
        }
        int numItems = 0;
        // Outside a dungeon, or inside a city, the guild's items are offered; otherwise only the
        // party's carried items are.
        if ((GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON || CityViewerController.Instance.IsInCity))
        {
            foreach (Item item in GuildManager.Instance.GuildInventoryItemsNotEquipped)
            {
                if (item is Equipment)
                {
                    Equipment eq = item as Equipment;
                    // An empty class requirement lets any class use the item, and armor is listed
                    // whatever its requirement.
                    if (eq.ClassRequirement.Count == 0 || eq.ClassRequirement.Contains(CurrentCharacter.ClassName) || eq is ArmorEquipment)
                    {
                        EquipScreenItemGraphic i = Instantiate(ListItemPrefab, ItemsScrollRect.content).GetComponent<EquipScreenItemGraphic>();
                        i.Screen = this;
                        i.Character = CurrentCharacter as PlayerBaseClass;
                        i.SetItem(item);
                        numItems++;
                        // A scroll whose required type is None highlights every listed equipment
                        // item.
                        if (item.itemType == slotFilter || slotFilter == ItemType.None)
                        {
                            i.SetFocusFrameHighlight(true);
                        }
                    }
                }
                else if(item is EnchantmentEquipmentItem)
                {
                    EquipScreenItemGraphic i = Instantiate(ListItemPrefab, ItemsScrollRect.content).GetComponent<EquipScreenItemGraphic>();
                    i.Screen = this;
                    i.Character = CurrentCharacter as PlayerBaseClass;
                    i.SetItem(item);
                    numItems++;
                }
            }   
        }
        else
        {
            foreach (Item item in PartyManager.Instance.InventoryItemsNotEquipped)
            {
                if (item is Equipment)
                {
                    Equipment eq = item as Equipment;
                    if (eq.ClassRequirement.Count == 0 || eq.ClassRequirement.Contains(CurrentCharacter.ClassName) || eq is ArmorEquipment)
                    {
                        EquipScreenItemGraphic i = Instantiate(ListItemPrefab, ItemsScrollRect.content).GetComponent<EquipScreenItemGraphic>();
                        i.Screen = this;
                        i.Character = CurrentCharacter as PlayerBaseClass;
                        i.SetItem(item);
                        numItems++;
                        if (item.itemType == slotFilter || slotFilter == ItemType.None)
                        {
                            i.SetFocusFrameHighlight(true);
                        }
                    }
                }
                else if(item is EnchantmentEquipmentItem)
                {
                    EquipScreenItemGraphic i = Instantiate(ListItemPrefab, ItemsScrollRect.content).GetComponent<EquipScreenItemGraphic>();
                    i.Screen = this;
                    i.Character = CurrentCharacter as PlayerBaseClass;
                    i.SetItem(item);
                    numItems++;
                }
            }   
        }

        // A slot frame is highlighted only when the slot holds an item and the held scroll can go
        // on that type, or on any type.
        CurOffhandItem.SetFocusFrameHighlight(CurOffhandItem.item != null && (slotFilter == ItemType.OffHand || slotFilter == ItemType.None));
        CurArmorItem.SetFocusFrameHighlight(CurArmorItem.item != null &&(slotFilter == ItemType.Armor || slotFilter == ItemType.None));
        CurWeaponItem.SetFocusFrameHighlight(CurWeaponItem.item != null &&(slotFilter == ItemType.Weapon || slotFilter == ItemType.None));
        CurOtherItem.SetFocusFrameHighlight(CurOtherItem.item != null &&(slotFilter == ItemType.Accessory || slotFilter == ItemType.None));

        // Postfix increment pads to 12 entries: 5 real items add 7 blanks, and 12 or more add
        // none.
        while (numItems++ < 12) //how many to fill the list
        {
            EquipScreenItemGraphic i = Instantiate(ListItemPrefab, ItemsScrollRect.content).GetComponent<EquipScreenItemGraphic>();
            i.Screen = this;
        }
    }

    /// <summary>
    /// The held cursor icon and the list entries are removed before the base class disables.
    /// </summary>
    protected override void OnDisable()
    {
        if (CursorAttachedItem != null)
        {
            Destroy(CursorAttachedItem.gameObject);
        }
        DestroyLists();
        base.OnDisable();
    }

    [SerializeField]
    private GameObject RepairPrefab;
    /// <summary>
    /// Repairs whichever item the details panel is showing.
    /// </summary>
    public void OnRepairButtonClicked()
    {
        RepairItem(ItemDetails.ItemGraphic.item, RepairPrefab);
    }

    /// <summary>
    /// The repair screen is placed at the centre under the object tagged "Canvas", given the item,
    /// and handed this screen as its Screen.
    /// </summary>
    public void RepairItem(Item item, GameObject prefab)
    {
        this.RepairItemScreen = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        this.RepairItemScreen.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
        this.RepairItemScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        this.RepairItemScreen.GetComponent<RepairItemScreen>().SetItem(item);
        this.RepairItemScreen.GetComponent<RepairItemScreen>().Screen = this;
    }
    
    /// <summary>
    /// Returns whether the action was consumed. Cancel with a held scroll only drops the scroll;
    /// otherwise the item list gets the first chance while it has focus, and anything it leaves
    /// unhandled goes to the switch.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool handled = false;

        if (action == "Cancel" && inputValue.AsBool && CursorAttachedItem != null)
        {
            Destroy(CursorAttachedItem.gameObject);
            CursorAttachedItem = null;
            BuildLists();
            handled = true;
        }
        else
        {
            if (FocusingOnLeft)
                handled = ItemsScrollRect.HandleInput(action, inputValue);

            if (!handled)
            {
                switch (action)
                {
                    case "Repair Item":
                        // The repair hotkey works only outside dungeons, takes its item from the
                        // condensed hover description on screen, and opens nothing while a repair
                        // screen is already open.
                        if (inputValue.AsBool && GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON)
                        {
                            ItemDescriptionCondensedHover hover = FindObjectOfType<ItemDescriptionCondensedHover>();
                            if (hover != null && RepairItemScreen == null)
                            {
                                Item item = hover.GetItem();
                                if (item is Equipment)
                                {
                                    RepairItem(item, hover.RepairScreenPrefab);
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
                    // Customize is consumed here, and nothing else happens.
                    case "Customize":
                        if (inputValue.AsBool && !MinimalMode)
                        {
                            handled = true;
                        }
                        break;
                    // Tab actions swap to the abilities or details screen for the same character
                    // and destroy this one; they leave handled false.
                    case "NextTab":
                        if (inputValue.AsBool)
                        {
                            GuildManager.Instance.GoToAbilityScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode, MinimalMode);
                            Destroy(gameObject);
                        }

                        break;
                    case "PrevTab":
                        if (inputValue.AsBool)
                        {
                            GuildManager.Instance.GoToDetailsScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode, MinimalMode);
                            Destroy(gameObject);
                        }

                        break;
                    case "Confirm":
                        if (inputValue.AsBool)
                        {
                            // Confirm selects the highlighted list entry and counts as handled.
                            ItemsScrollRect.SelectItem();
                            handled = true;
                        }
                        break;
                    case "Move":
                        Vector2 inputVal = inputValue.AsVector2;

                        // Among the slots, Armor sits above Offhand and Other sits above Weapon,
                        // so up and down move between those pairs.
                        if (!FocusingOnLeft)
                        {
                            if (CurOffhandItem.IsHighlighted && inputVal.y > 0)
                            {
                                CurOffhandItem.SetHighlight(false);
                                CurArmorItem.SetHighlight();
                                handled = true;
                            }
                            else if (CurWeaponItem.IsHighlighted && inputVal.y > 0)
                            {
                                CurWeaponItem.SetHighlight(false);
                                CurOtherItem.SetHighlight();
                                handled = true;
                            }
                            else if (CurOffhandItem.IsHighlighted && inputVal.y < 0)
                            {
                                CurArmorItem.SetHighlight(false);
                                CurOffhandItem.SetHighlight();
                                handled = true;
                            }
                            else if (CurOtherItem.IsHighlighted && inputVal.y < 0)
                            {
                                CurOtherItem.SetHighlight(false);
                                CurWeaponItem.SetHighlight();
                                handled = true;
                            }
                        }

                        // Pressing right while on the list leaves it, clears the list highlight
                        // and highlights the offhand slot.
                        if (FocusingOnLeft)
                        {
                            if (inputVal.x > 0)
                            {
                                FocusingOnLeft = false;
                                ItemsScrollRect.SetCurHighlight(null);
                                CurOffhandItem.OnPointerEnter(null);
                                handled = true;
                            }
                        }
                        else if (CurOffhandItem.IsHighlighted && inputVal.x != 0)
                        {
                            CurOffhandItem.SetHighlight(false);
                            if (inputVal.x > 0)
                            {
                                CurWeaponItem.SetHighlight();
                                handled = true;
                            }
                            else if(inputVal.x < 0)
                            {
                                FocusingOnLeft = true;
                                ItemsScrollRect.FocusBasedOnPosition(new Vector2(1000, 0));
                                handled = true;
                            }
                        }
                        else if (CurArmorItem.IsHighlighted && inputVal.x != 0)
                        {
                            CurArmorItem.SetHighlight(false);
                            if (inputVal.x > 0)
                            {
                                CurOtherItem.SetHighlight();
                                handled = true;
                            }
                            else if(inputVal.x < 0)
                            {
                                FocusingOnLeft = true;
                                ItemsScrollRect.FocusBasedOnPosition(new Vector2(1000, 0));
                                handled = true;
                            }
                        }
                        else if (CurWeaponItem.IsHighlighted && inputVal.x != 0) 
                        {
                            if (inputVal.x < 0)
                            {
                                CurWeaponItem.SetHighlight(false);
                                CurOffhandItem.SetHighlight();
                                handled = true;
                            }
                        }
                        else if (CurOtherItem.IsHighlighted && inputVal.x != 0)
                        {
                            if (inputVal.x < 0)
                            {
                                CurOtherItem.SetHighlight(false);
                                CurArmorItem.SetHighlight();
                                handled = true;
                            }
                        }
                        break;
                }
            }
        }

        return handled;
    }
    /// <summary>
    /// Hovering off an item leaves the details panel as it is.
    /// </summary>
    public void MouseExit(Item item)
    {
    }

    /// <summary>
    /// Button handlers that match the PrevTab and NextTab actions, with a click sound added.
    /// </summary>
    public void OnDetailsTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        GuildManager.Instance.GoToDetailsScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode, MinimalMode);
        Destroy(gameObject);
    }

    public void OnAbilitiesTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        GuildManager.Instance.GoToAbilityScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode, MinimalMode);
        Destroy(gameObject);
    }

    /// <summary>
    /// Called with a repaired item; the details panel is refreshed only if it is showing that same
    /// item, so its durability display updates.
    /// </summary>
    public void ItemRepaired(Item item)
    {
        if (ItemDetails.ItemGraphic.item == item) 
        {
            ItemDetails.SetItem(item, CurrentCharacter as PlayerBaseClass);
        }
    }

    public void RepairItem(Item item)
    {
    }
}
