/*
 * Connects the shared Inventory events to the party: it equips and unequips gear on the active
 * character, vetoes weapons that character can't use, and applies consumables. Outside combat a
 * consumable enters a targeting mode in which alive party members are outlined and clickable until
 * one is clicked, Cancel is pressed or the inventory closes; inside combat it is applied at once
 * to the character whose turn it is. The item waiting for a target is held in
 * CurrentItemInUseTemp, and the game state UsingItem marks the targeting mode, so ExitUseItem only
 * cleans up while that state is current. It also opens and closes the inventory, character and
 * loot windows, checking the game state first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{

    public static PlayerInventory _instance;

    public GameObject inventory;
    public GameObject characterSystem;
    public GameObject postCombatRewardsGameObject;
    public GameObject lootSystem;
    public GameObject useItemUi;
    /// <summary>
    /// Lazily finds the scene's PlayerInventory on first access and caches it in _instance; it
    /// stays null if none exists.
    /// </summary>
    public static PlayerInventory Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PlayerInventory)) as PlayerInventory;
            }

            return _instance;
        }
    }

    private Inventory postCombatRewardScreen;
    private Inventory mainInventory;
    private Inventory characterSystemInventory;
    private Inventory lootSystemInventory;

    private Tooltip toolTip;
    private ConsumeItem CurrentItemInUseTemp;

    /// <summary>
    /// Each subscription here is mirrored in OnDisable so a disabled component receives no
    /// inventory events.
    /// </summary>
    public void OnEnable()
    {
        Inventory.ItemEquip += OnBackpack;
        Inventory.UnEquipItem += UnEquipBackpack;
        Inventory.ItemEquip += OnGearItem;
        Inventory.ItemConsumed += OnConsumeItem;
        Inventory.UnEquipItem += OnUnEquipItem;
        Inventory.CanWeEquipItem += CanWeEquipWeapon;
        EventManager.Instance.OnInventoryClosed += OnInventoryClosed;
    }

    public void OnDisable()
    {
        Inventory.ItemEquip -= OnBackpack;
        Inventory.UnEquipItem -= UnEquipBackpack;
        Inventory.ItemEquip -= OnGearItem;
        Inventory.ItemConsumed -= OnConsumeItem;
        Inventory.UnEquipItem -= OnUnEquipItem;
        Inventory.CanWeEquipItem -= CanWeEquipWeapon;
        EventManager.Instance.OnInventoryClosed -= OnInventoryClosed;
    }

    /// <summary>
    /// Closing any inventory also leaves item targeting, which does nothing unless the state is
    /// UsingItem.
    /// </summary>
    private void OnInventoryClosed(Inventory inventory)
    {
        if (inventory != null)
        {
            var invIsLootOverlay = inventory.tag == "LootOverlay" ? true : false;
        }
        ExitUseItem();
    }


    /// <summary>
    /// Non-weapons are always allowed; weapons are checked by the currently active character.
    /// </summary>
    private bool CanWeEquipWeapon(Item item)
    {
        if (item.itemType != ItemType.Weapon)
        {
            return true;
        }
        BaseClass character = PartyManager.Instance.GetCurrentlyActiveCharacter();
        return character.CanWeEquipWeapon(item);
    }

    void OnBackpack(Item item)
    {

    }

    void UnEquipBackpack(Item item)
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each window's Inventory is cached and its GameObject hidden, so all windows start closed
        // and later code can reach them while inactive.
        if (postCombatRewardsGameObject != null)
        {
            postCombatRewardScreen = postCombatRewardsGameObject.GetComponent<Inventory>();
            postCombatRewardsGameObject.SetActive(false);
        }

        if (GameObject.FindGameObjectWithTag("Tooltip") != null)
        {
            toolTip = GameObject.FindGameObjectWithTag("Tooltip").GetComponent<Tooltip>();

        }
        if (inventory != null)
        {
            mainInventory = inventory.GetComponent<Inventory>();
            mainInventory.gameObject.SetActive(false);
        }

        if (characterSystem != null)
        {
            characterSystemInventory = characterSystem.GetComponent<Inventory>();
            characterSystemInventory.gameObject.SetActive(false);
        }

        if (lootSystem != null)
        {
            lootSystemInventory = lootSystem.GetComponent<Inventory>();
            lootSystemInventory.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The outline is cleared before being redrawn in cyan while the pointer is over a target.
    /// </summary>
    private void HighlightUnit(object sender, System.EventArgs e)
    {
        if (sender is BaseUnitStageObject)
        {
            (sender as BaseUnitStageObject).ShowOutline(false);
            (sender as BaseUnitStageObject).ShowOutline(true, Color.cyan);
        }
    }
    /// <summary>
    /// Restores the yellow targeting outline used while choosing a target.
    /// </summary>
    private void UnitDehighlighted(object sender, System.EventArgs e)
    {
        if (sender is BaseUnitStageObject)
        {
            (sender as BaseUnitStageObject).ShowOutline(false);
            (sender as BaseUnitStageObject).ShowOutline(true, Color.yellow, false);
        }
    }
    /// <summary>
    /// A click on a unit applies the held item to it, then leaves targeting; the state then changes
    /// to Inventory whether or not the sender was a unit.
    /// </summary>
    private void UnitClicked(object sender, System.EventArgs e)
    {
        if (sender is BaseUnitStageObject)
        {
            BaseUnitStageObject unit = sender as BaseUnitStageObject;
            ConsumedItemUsed(unit);
            ExitUseItem();
        }
        SystemsManager.Instance.StateManager.ChangeGameState(GameState.Inventory);
    }
    /// <summary>
    /// Requires CurrentItemInUseTemp to be set; every attribute of the item is applied in order, so
    /// one item can both heal and restore spirit.
    /// </summary>
    private void ConsumedItemUsed(BaseUnitStageObject user)
    {

        Item item = CurrentItemInUseTemp.item;
        for (int i = 0; i < item.itemAttributes.Count; i++)
        {
            if (item.itemAttributes[i].attributeName == "RestoreHP")
            {
                FModSounds.Instance.PlayOneShot(FModEvents.UseHealingPotion);

                // The healing bonus is the MENDING sub-stat rounded up: a value of 20 with MENDING
                // 3.2 heals 24.
                int mendingPlus = 0;
                if (CombatEngineTIO.Instance.IsCombatActive)
                {
                    // In combat the bonus comes from the character whose turn it is, otherwise
                    // from the target itself.
                    BaseClass character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
                    if (character is not null)
                    {
                        mendingPlus = Mathf.CeilToInt(character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING));
                    }
                }
                else
                {
                    mendingPlus = Mathf.CeilToInt(user.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING));
                }

                user.CharacterClass.HealSelf(item.itemAttributes[i].attributeValue + mendingPlus);
            }
            else if (item.itemAttributes[i].attributeName == "RestoreSpirit")
            {
                FModSounds.Instance.PlayOneShot(FModEvents.UseSpiritPotion);
                user.CharacterClass.ModifySpirit(item.itemAttributes[i].attributeValue);
            }
            else if (item.itemAttributes[i].attributeName == "UseBandage")
            {
                FModSounds.Instance.PlayOneShot(FModEvents.UseBandage);
                user.CharacterClass.RemoveDebuffByType(ResistType.BLEED);
                user.CharacterClass.ApplyBandage();
                // A bandage clears bleeding, marks the bandage and heals a fixed 50, then
                // refreshes the combat stat display.
                user.CharacterClass.HealSelf(50, false, true);
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(user.CharacterClass);
            }

        }

        // Using an item in combat spends the turn.
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            CombatEngineTIO.Instance.GoToNextTurn(user.CharacterClass);
        }

        CurrentItemInUseTemp.ItemEffectsActivated();
        CurrentItemInUseTemp = null;
    }

    /// <summary>
    /// Out of combat this switches to targeting: items become unusable, each alive party member
    /// gets a yellow outline and click and hover handlers, and the state becomes UsingItem.
    /// </summary>
    public void OnConsumeItem(ConsumeItem consumable)
    {
        CurrentItemInUseTemp = consumable;
        if (!CombatEngineTIO.Instance.IsCombatActive)
        {
            mainInventory.SetItemsUsable(false);
            IList<BaseClass> targets = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].StageObject.ShowOutline(true, Color.yellow, false);
                targets[i].StageObject.UnitClicked += UnitClicked;
                targets[i].StageObject.UnitHighlighted += HighlightUnit;
                targets[i].StageObject.UnitDehighlighted += UnitDehighlighted;
                targets[i].StageObject.SetMouseOverCollisionEnabled(true);
            }
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.UsingItem);

        }
        else
        {
            // The state moves to Combat before CloseInventorySystem runs, so its ExitUseItem call
            // does nothing; the item is applied straight to the character whose turn it is.
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.Combat);
            ConsumedItemUsed(CombatEngineTIO.Instance.GetCurrentCharactersTurn().StageObject);
            CloseInventorySystem();
            useItemUi.GetComponent<UseItemUi>().closeUi(true);
        }



    }

    /// <summary>
    /// Closes the use-item UI only if the object and its UseItemUi component both exist.
    /// </summary>
    public void ForceCloseUseItemUi()
    {
        if (useItemUi != null && useItemUi.GetComponent<UseItemUi>() != null)
        {
            useItemUi.GetComponent<UseItemUi>().closeUi();
        }
    }

    public void OnGearItem(Item item)
    {
        // Anything that isn't a consumable is treated as Equipment.
        if (item.itemType != ItemType.Consumable)
        {
            Equipment itemE = item as Equipment;
            // With durability left, the item already in that slot type is unequipped, the new one
            // equipped and taken out of the guild inventory; at zero durability nothing changes.
            if (itemE.Durability.CurrentDurability > 0) {
                 Item itemToRemove = PartyManager.Instance.GetCurrentlyActiveCharacter().GetEquippedItem(item.itemType);
                PartyManager.Instance.GetCurrentlyActiveCharacter().UnequpItem(itemToRemove);
                PartyManager.Instance.GetCurrentlyActiveCharacter().EquipItem(itemE);
                GuildManager.Instance.RemoveItemFromGuildInventory(item);
            } else {
                Debug.Log("Can't equip because the durability is 0. Needs to be repaired first! TODO play a sfx and probably warn the player why they couldn't equip it.");
            }
           
        }
    }

    public void OnUnEquipItem(Item item)
    {
        if (item.itemType != ItemType.Consumable)
        {
            PartyManager.Instance.GetCurrentlyActiveCharacter().UnequpItem(item);
        }
    }

    /// <summary>
    /// Does nothing if the loot window is already open; otherwise fills it with the loot, places it
    /// 150 units below its anchor and halts party movement.
    /// </summary>
    public void OpenLootWindow(List<LootDetails> loot)
    {
        if (!lootSystem.activeSelf)
        {
            lootSystemInventory.openInventory(loot);
            lootSystemInventory.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150f);
            PartyManager.Instance.StopAllPlayerMovements();
        }
    }

    /// <summary>
    /// Hides the tooltip, empties the slots before closing, and returns control to the player.
    /// </summary>
    public void CloseCharacterSystem()
    {
        if (toolTip != null)
        {
            toolTip.deactivateTooltip();
        }

        characterSystemInventory.RemoveAllFromSlots();
        characterSystemInventory.closeInventory();
        SystemsManager.Instance.StateManager.ChangeGameState(GameState.PlayerControl);
    }

    /// <summary>
    /// Acts as a toggle, but only in the PlayerControl or Inventory state.
    /// </summary>
    public void OpenCharacterSystem()
    {

        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.PlayerControl || SystemsManager.Instance.StateManager.CurrentGameState == GameState.Inventory)
        {
            if (!characterSystem.activeSelf)
            {

                characterSystemInventory.openInventory();
                SystemsManager.Instance.StateManager.ChangeGameState(GameState.Inventory);
            }
            else
            {
                CloseCharacterSystem();
            }
        }
    }

    public void OpenInventory()
    {
        // The inventory can only be opened from tile view, player control, combat or an already
        // open inventory.
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.DungeonTileView || SystemsManager.Instance.StateManager.CurrentGameState == GameState.PlayerControl || SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat || SystemsManager.Instance.StateManager.CurrentGameState == GameState.Inventory)
        {
            if (CombatEngineTIO.Instance.IsCombatActive && CombatEngineTIO.Instance.GetCurrentCharactersTurn().StageObject.isMoving)
            {
                // Wait until they are done moving.
                return;
            }
            // If the use-item UI is already showing, this call closes everything instead, making
            // the action a toggle.
            if(useItemUi.activeInHierarchy) {
                CloseInventorySystem();
                useItemUi.GetComponent<UseItemUi>().closeUi();
                return;
            }
            // The Burden dungeon modifier blocks opening provisions during combat and explains why
            // with a popup.
            if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.Burden) && SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat)
			{
				GenPop myPop = PopupManager.Instance.SpawnGenPop("Unable To Use Provisions", "The dungeon modifier \"Burden\" is active which prevents you from using provisions.");
				myPop.AddOkButton();
				myPop.Show();
				return;
			}
            useItemUi.GetComponent<UseItemUi>().openUi();
           
        }
    }

    /// <summary>
    /// Targeting is left first so outlines and unit handlers are cleared before the slots are
    /// emptied and the window closed.
    /// </summary>
    public void CloseInventorySystem()
    {
        ExitUseItem();
        if (toolTip != null)
        {
            toolTip.deactivateTooltip();

        }
        mainInventory.RemoveAllFromSlots();
        mainInventory.closeInventory();
    }

    private int normalSize = 3;

    // Update is called once per frame
    void Update()
    {

        // Cancel input only leaves targeting while the state is UsingItem.
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.UsingItem)
        {

            if (TioInputManager.Instance.HandleInput("Cancel").AsBool)
            {
                ExitUseItem();
            }
        }
    }

    /// <summary>
    /// Mirrors OnConsumeItem: removes outlines, handlers and mouse-over collision from the alive
    /// party, calls SetItemsUsable with its default argument, drops the held item and returns to
    /// the Inventory state.
    /// </summary>
    private void ExitUseItem()
    {
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.UsingItem)
        {
            IList<BaseClass> targets = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].StageObject.ShowOutline(false);
                targets[i].StageObject.UnitClicked -= UnitClicked;
                targets[i].StageObject.UnitHighlighted -= HighlightUnit;
                targets[i].StageObject.UnitDehighlighted -= UnitDehighlighted;
                targets[i].StageObject.SetMouseOverCollisionEnabled(false);
            }
            mainInventory.SetItemsUsable();
            CurrentItemInUseTemp = null;

            SystemsManager.Instance.StateManager.ChangeGameState(GameState.Inventory);
        }
    }



}
