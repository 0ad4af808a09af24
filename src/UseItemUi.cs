/*
 * Runs the in-dungeon use-item panel. openUi fills a scroll list with the party's consumables; out
 * of combat it also shows the party's skills that can be used outside combat and moves the game
 * into the ScriptedEvent state, remembering the previous state in Prev. Choosing an item either
 * consumes a party-wide item at once or attaches a graphic of it to the cursor, and choosing a
 * skill attaches its icon the same way. UseCurrentlySelectedItem then applies what is held to a
 * chosen character and either ends the turn in combat or rebuilds the panel and advances dungeon
 * time. closeUi restores the portraits and state, and clears the slots one frame later.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class UseItemUi : InputHandlerBase, IEquipmentItemSelectable

{
    /// <summary>
    /// Holds the items shown, in the same order as the scroll content's children; addItem uses its
    /// Count as the index of the next child to fill.
    /// </summary>
    public List<Item> ItemsInInventory = new List<Item>();
    private int numRows = 1;

    [SerializeField]
    private TioScrollRect ItemsScrollRect;

    [SerializeField]
    private RectTransform RT;

    public GameObject prefabItem;

    [SerializeField]
    public RectTransform Thumbnails;

    RectTransform rectTransform;

    public GameObject BG;

    [SerializeField]
    public OutOfCombatSkillUI[] Skills;

    [SerializeField]
    GameObject AbilityDraggablePrefab;

    /// <summary>
    /// The skill held for out-of-combat use; while it is set, ItemSelected ignores item clicks.
    /// </summary>
    OutOfCombatSkillUI CurrentSkillSelected;

    GameState Prev;

    /// <summary>
    /// These graphics follow the cursor in Update. A new one is created only after any previous one
    /// of the same kind has been destroyed, so at most one of each exists.
    /// </summary>
    RectTransform CursorAttachedItem;
    RectTransform CursorAttachedSkill;

    [SerializeField]
    TextMeshProUGUI UseItemText;

    [SerializeField]
    public TextMeshProUGUI Warning;

    public void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // The panel starts hidden; openUi is what activates it.
        gameObject.SetActive(false);
    }

    private void _RemoveDynamicSkillStuff()
    {
        if (CursorAttachedSkill != null)
        {
            // The reference is not cleared after Destroy; Unity's equality makes a destroyed
            // object compare equal to null, which is enough for the later checks.
            Destroy(CursorAttachedSkill.gameObject);
        }

        if (CurrentSkillSelected != null)
        {
            CurrentSkillSelected.UnSelect();
        }
        CurrentSkillSelected = null;
    }

    public void AbilitySelected(OutOfCombatSkillUI skill)
    {
        _RemoveDynamicSkillStuff();
        CurrentSkillSelected = skill;
        // The icon is parented two levels up so that it draws outside this panel while it follows
        // the cursor.
        GameObject go = Instantiate(AbilityDraggablePrefab, transform.parent.parent);
        go.GetComponent<Image>().overrideSprite = skill.Skill.GetIconSprite();
        CursorAttachedSkill = go.GetComponent<RectTransform>();
    }

    public void openUi()
    {
        // Activating the panel triggers OnEnable, which registers the Cancel and Open Inventory
        // inputs and the targeting listener.
        gameObject.SetActive(true);
        _RemoveDynamicSkillStuff();
        numRows = 1;
        // Only consumables are listed, appended in PartyManager order; callers clear the slots
        // first so that indexing restarts at zero.
        for (int i = 0; i < PartyManager.Instance.InventoryItems.Count; i++)
        {
            if (PartyManager.Instance.InventoryItems[i].IsConsumable)
            {
                addItem(PartyManager.Instance.InventoryItems[i]);
            }
        }
        // The panel grows to a fixed height once more than five entries exist and is not shrunk
        // back here.
        if (ItemsScrollRect.content.transform.childCount > 5)
        {
            RT.sizeDelta = new Vector2(RT.sizeDelta.x, 323);
        }


        foreach (OutOfCombatSkillUI skill in Skills)
        {
            skill.gameObject.SetActive(false);
        }

        if ((CombatEngineTIO.Instance.IsCombatActive))
        {
            // In combat, members farther from the acting character than the reach have their stat
            // UI faded. The reach is 2 cells with a FieldMedic in the party and 1 otherwise.
            // Example: with no FieldMedic, a member 2 cells away is faded.
            int outOfCombatRange = PartyManager.Instance.HasJob(CharacterJobEnum.FieldMedic) ? 2 : 1;
            UseItemText.SetText("");
            Cell current = CombatEngineTIO.Instance.GetCurrentCharactersTurn().StageObject.Cell;
            foreach (var character in PartyManager.Instance.GetCurrentAliveParty(false))
            {
                if (character != null && character.StageObject != null && character.StageObject.Cell.GetDistance(current) > outOfCombatRange)
                {
                    CombatEngineTIO.Instance.GetPlayerStatsUI(character)?.Fader.SetActive(true);
                }
                else
                {
                    CombatEngineTIO.Instance.GetPlayerStatsUI(character)?.Fader.SetActive(false);
                }
            }
        }
        else
        {
            // Out of combat, using costs one time unit unless the guild has the extended camp
            // upgrade and the current tile is Fortified; UseCurrentlySelectedItem applies the same
            // test before advancing time.
            if (GuildManager.Instance.Upgrades.ExtendedCampAmount() > 0 && TioDungeons.Instance.MapManager.CurrentTile.EventIcon.ActualIcon == TileEventIcon.Fortified)
            {
                UseItemText.SetText("(Fortified) Costs 0" + Utility.TimeCostIcon);
            }
            else
            {
                UseItemText.SetText("Costs 1" + Utility.TimeCostIcon);
            }
            // Prev is saved only when the state is not already ScriptedEvent, so that a rebuild
            // while open never replaces the state to return to with ScriptedEvent.
            if (SystemsManager.Instance.StateManager.CurrentGameState != GameState.ScriptedEvent)
            {
                Prev = SystemsManager.Instance.StateManager.CurrentGameState;
                SystemsManager.Instance.StateManager.ChangeGameState(GameState.ScriptedEvent);
            }

            // The slot counter is shared across characters, so skill slots fill in party order.
            int i = 0;
            foreach (BaseClass character in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {

                foreach (BaseSkill skill in character.GetSkills())
                {
                    // Only skills that can be used out of combat and have IsBeingUsedForCombat set
                    // get a slot.
                    if (skill.CanUseOutOfCombat && (skill as PlayerSkill).IsBeingUsedForCombat)
                    {
                        OutOfCombatSkillUI outOfCombatSkillUI = Skills[i++];
                        outOfCombatSkillUI.gameObject.SetActive(true);
                        outOfCombatSkillUI.SetToolTipItemInfo(skill);
                        Image im = outOfCombatSkillUI.GetComponent<Image>();

                        // The icon is overridden only when ResourceSkillIcon is set and found in
                        // AbilityArt; otherwise the image keeps its current sprite.
                        if (skill.ResourceSkillIcon != "")
                        {
                            DynamicArt art = null;
                            if (DynamicDataManager.Instance.AbilityArt.TryGetValue(skill.ResourceSkillIcon, out art))
                            {
                                im.overrideSprite = art.Art;
                            }
                        }
                        outOfCombatSkillUI.SetInactiveState();

                    }
                }
            }
           

        }
        BG.SetActive(true);
        // closeUi reverses this by passing true.
        CombatEngineTIO.Instance.SetCharacterPortraitParent(false);
    }

    protected override void OnDisable()
    {

        // Clears the faders that openUi may have set and drops the targeting listener added in
        // OnEnable.
        FModSounds.Instance.PlayOneShot(FModEvents.ClosePopup);


        foreach (var character in PartyManager.Instance.GetCurrentAliveParty(false))
        {
            CombatEngineTIO.Instance.GetPlayerStatsUI(character)?.Fader.SetActive(false);
        }

        EventManager.Instance.OnCharacterTargetted -= Instance_OnCharacterTargetted;
        base.OnDisable();
    }

    private void Instance_OnCharacterTargetted(BaseClass bc, bool show)
    {
        Warning.gameObject.SetActive(false);
        // The warning shows only when a friendly character with the GRIEVOUSWOUNDS debuff is
        // targeted; any other targeting event hides it.
        if (show && bc.IsGoodGuy && bc.HasDebuff(ResistType.GRIEVOUSWOUNDS))
        {
            Warning.gameObject.SetActive(true);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Open Inventory", HandleInput, this));
        EventManager.Instance.OnCharacterTargetted += Instance_OnCharacterTargetted;
        HasSoloFocus = true;
    }
    public virtual bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool result = false;
        // The scroll rect gets the first chance at every action, and only unhandled actions reach
        // the close logic below.
        result = ItemsScrollRect.HandleInput(action, inputValue);
        if (result == false)
        {
            //won't even register as cancel if it's handled by scroll logic
            //but just in case!
            if (action == "Open Inventory" || action == "Cancel")
            {
                // Each true cancel unwinds one layer: a held skill first, then a held item, and
                // only then closes the panel.
                if (inputValue.AsBool)
                {
                    if (CurrentSkillSelected != null)
                    {
                        _RemoveDynamicSkillStuff();
                    }
                    else if (CursorAttachedItem != null)
                    {
                        Destroy(CursorAttachedItem.gameObject);
                    }
                    else
                    {
                        OnCloseButton();
                    }
                    return true;
                }
            }
        }
        return result;
    }

    public void closeUi(bool endTurn = false)
    {
        CombatEngineTIO.Instance.SetCharacterPortraitParent(true);
        for (int i = 0; i < Skills.Length; i++)
        {
            // Passing null to the pointer exits clears skill tooltips and character outlines
            // before the panel goes away.
            Skills[i].OnPointerExit(null);
        }
        MouseExit(null);
        if (gameObject.activeInHierarchy)
        {
            // The coroutine can start only while the panel is active, so an already inactive panel
            // is not cleared here.
            StartCoroutine(WaitToClose(endTurn));
        }
        // Prev is restored only out of combat, which matches openUi changing the state only out of
        // combat.
        if (!CombatEngineTIO.Instance.IsCombatActive)
        {
            SystemsManager.Instance.StateManager.ChangeGameState(Prev);
        }
        BG.SetActive(false);
    }

    IEnumerator WaitToClose(bool endTurn)
    {
        // Waits one frame before ending the turn, clearing the slots and deactivating the panel.
        yield return null;
        if (endTurn)
        {
            CombatEngineTIO.Instance.OnAttackAnimComplete();
        }
        RemoveAllFromSlots();
        gameObject.SetActive(false);
    }

    public void removeItemFromInventory(Item item)
    {
    }

    public void addItem(Item item)
    {
        // The content keeps one spare child. Example: with 3 items and 4 children, 3 + 1 >= 4
        // creates a fifth child before child 3 is filled. The layout is rebuilt at once so the new
        // child is placed.
        if (ItemsInInventory.Count + 1 >= ItemsScrollRect.content.transform.childCount)
        {
            Instantiate(prefabItem, ItemsScrollRect.content);
            LayoutRebuilder.ForceRebuildLayoutImmediate(ItemsScrollRect.content.GetComponent<RectTransform>());
        }
        EquipScreenItemGraphic itemObj = ItemsScrollRect.content.transform.GetChild(ItemsInInventory.Count).GetComponent<EquipScreenItemGraphic>();
        itemObj.Screen = this;
        itemObj.SetItem(item);
        ItemsInInventory.Add(item);

        updateItemList();
    }

    public void updateItemList()
    {

    }

    public void UseCurrentlySelectedItem(BaseClass bc)
    {
        if (CursorAttachedItem != null)
        {

            Item item = CursorAttachedItem.GetComponent<EquipScreenItemGraphic>().item;

            // A false result from OnConsumeItem leaves the item on the cursor and costs no time.
            if (GuildManager.Instance.OnConsumeItem(item, bc))
            {
                // The graphic is removed at once and its reference cleared, so Update and cancel
                // stop treating an item as held.
                DestroyImmediate(CursorAttachedItem.gameObject);
                CursorAttachedItem = null;

                if (CombatEngineTIO.Instance.IsCombatActive)
                {

                    // In combat, using an item ends the acting character's turn and closes the
                    // panel; out of combat, the panel is rebuilt to show the new counts.
                    CombatEngineTIO.Instance.GoToNextTurn(CombatEngineTIO.Instance.GetCurrentCharactersTurn());

                    closeUi(false);
                }
                else
                {
                    RemoveAllFromSlots();
                    openUi();
                }

                // Time advances under the same upgrade and Fortified test that openUi shows as the
                // cost.
                if (!CombatEngineTIO.Instance.IsCombatActive)
                {
                    if (GuildManager.Instance.Upgrades.ExtendedCampAmount() == 0 || TioDungeons.Instance.MapManager.CurrentTile.EventIcon.ActualIcon != TileEventIcon.Fortified)
                    {
                        TioDungeons.Instance.MapManager.DungeonTime.AdvanceTime(TimeActionEnum.Event);
                    }
                }
            }
        }
        else if (CurrentSkillSelected != null)
        {
            (CurrentSkillSelected.Skill as PlayerSkill).OutOfCombatUse(bc);
            // The skill branch refreshes and charges time the same way, but has no success result
            // to check.
            RemoveAllFromSlots();
            openUi();

            if (!CombatEngineTIO.Instance.IsCombatActive)
            {
                if (GuildManager.Instance.Upgrades.ExtendedCampAmount() == 0 || TioDungeons.Instance.MapManager.CurrentTile.EventIcon.ActualIcon != TileEventIcon.Fortified)
                {
                    TioDungeons.Instance.MapManager.DungeonTime.AdvanceTime(TimeActionEnum.Event);
                }
            }
        }
    }

    public void RemoveAllFromSlots()
    {
        // The list is replaced, while the scroll children are kept and emptied so that addItem can
        // reuse them.
        ItemsInInventory = new List<Item>();


        foreach (Transform child in ItemsScrollRect.content.transform)
        {
            EquipScreenItemGraphic itemObj = child.GetComponent<EquipScreenItemGraphic>();
            itemObj.Screen = null;
            itemObj.SetItem(null);
        }
    }
    
    public void ItemSelected(Item item, bool equipItem, PointerEventData eventData)
    {
        // Item clicks are ignored while a skill is held.
        if (CurrentSkillSelected == null)
        {
            // Party-wide consumables are applied at once with a null target, with no cursor step.
            if (item is ConsumableEquipment && (item as ConsumableEquipment).AppliesToEveryone)
            {
                if (item is ConsumableEquipment && !(item as ConsumableEquipment).Castable)
                {
                    GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Can't Use Here", item.DisplayName + " cannot be used right now.", true);
                    pop.AddOkButton();
                    pop.Show();
                    return;
                }
                if (GuildManager.Instance.OnConsumeItem(item, null))
                {

                    RemoveAllFromSlots();
                    openUi();
                }
                if (!CombatEngineTIO.Instance.IsCombatActive)
                {
                    // Out of combat, an item with a "Camp" attribute closes the panel after this
                    // branch, whatever the consume result was.
                    if (item.itemAttributes.Find(d => d.attributeName == "Camp") != null)
                    {
                        closeUi(false);
                        return;
                    }
                }
            }
            else
            {
                if (CursorAttachedItem != null)
                {
                    Destroy(CursorAttachedItem.gameObject);
                }

                if (item is ConsumableEquipment && !(item as ConsumableEquipment).Castable)
                {
                    GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Unusable Here", item.DisplayName + " cannot be used right now.", true);
                    pop.AddOkButton();
                    pop.Show();
                    return;
                }
                //Item handle stuff
                GameObject go = Instantiate(prefabItem, transform.parent);
                EquipScreenItemGraphic graphic = go.GetComponent<EquipScreenItemGraphic>();
                graphic.Screen = this;
                graphic.SetItem(item);
                graphic.SetRayTargetOnOrOff(false);
                CursorAttachedItem = graphic.GetComponent<RectTransform>();
            }
        }

    }

    protected override void OnCloseButton()
    {
        // Held graphics are destroyed and the inventory-closed event is raised before the panel
        // closes.
        base.OnCloseButton();
        if (CursorAttachedItem != null)
        {
            Destroy(CursorAttachedItem.gameObject);
        }
        if (CursorAttachedSkill != null)
        {
            Destroy(CursorAttachedSkill.gameObject);
        }


        EventManager.Instance.TriggerInventoryClosed(null);
        closeUi(false);
    }

    public void Update()
    {
        if (CursorAttachedItem != null)
        {
            Vector2 cursor = TioInputManager.Instance.CursorPosition;
            // The item is shifted left by half its width and up by half its height. Example: a
            // 100x60 graphic with the cursor at (500, 300) goes to (450, 330); a held skill of
            // that size goes to (550, 330).
            float fx = cursor.x - CursorAttachedItem.sizeDelta.x / 2;
            float fy = cursor.y + CursorAttachedItem.sizeDelta.y / 2;
            CursorAttachedItem.position = new Vector2(fx, fy);
        }

        if (CursorAttachedSkill != null)
        {
            Vector2 cursor = TioInputManager.Instance.CursorPosition;
            float fx = cursor.x + CursorAttachedSkill.sizeDelta.x / 2;
            float fy = cursor.y + CursorAttachedSkill.sizeDelta.y / 2;
            CursorAttachedSkill.position = new Vector2(fx, fy);
        }
    }

    public void MouseOver(Item item)
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            // In combat, hovering an item outlines the members within reach of the acting
            // character, using the same reach as openUi; MouseExit clears the outlines.
            int outOfCombatRange = PartyManager.Instance.HasJob(CharacterJobEnum.FieldMedic) ? 2 : 1;
            Cell current = CombatEngineTIO.Instance.GetCurrentCharactersTurn().StageObject.Cell;
            foreach (var character in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                if (character != null && character.StageObject != null && character.StageObject.Cell.GetDistance(current) <= outOfCombatRange)
                {
                    character.StageObject.ShowOutline(true);
                }

            }
        }
    }

    public void MouseExit(Item item)
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            foreach (var character in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                // Clears every outline, skipping members without a stage object.
                if (character != null && character.StageObject != null)
                {
                    character.StageObject.ShowOutline(false);
                }
            }
        }
    }

    public void ItemRepaired(Item item)
    {
    }

    public void RepairItem(Item item)
    {
    }
}
