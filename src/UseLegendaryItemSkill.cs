/*
 * Adds a combat skill-bar entry that lets a character fire the special ability of a legendary
 * equipped item. Choosing the skill fills the legendary panel with the equipped items that have an
 * active combat ability. Clicking one checks the class requirement and once-per-combat use. It
 * then grants a temporary ability skill, uses it at once, and registers an end-of-turn listener
 * that removes the temporary skills again. A separate path, OnItemSelect followed by DoSkill,
 * consumes a chosen item on the targeted unit and ends the turn.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UseLegendaryItemSkill : BaseSkill
{
    /// <summary>
    /// Set by OnItemSelect and consumed by DoSkill; it stays null until OnItemSelect runs.
    /// </summary>
    private Item itemToUse = null; // The chosen item to use this turn

    /// <summary>
    /// Track used item skills
    /// </summary>
    public List<string> LegendaryItemsUsedThisDungeon = new List<string>();
    /// <summary>
    /// Replaced with an empty list at each StartOfCombat. Checked by ability name before an ability
    /// is granted.
    /// </summary>
    public List<string> LegendaryItemsUsedThisEncounter = new List<string>();

    public UseLegendaryItemSkill(BaseClass c) : base(c)
    {
        Name = "Use Legendary Item Abilies";
        IdName = "UseLegendaryItems";
        mResourceSkillIcon = "";
        Description = "Choose unique abilities tied to Legendary gear";
        CanBeDisabled = false;

        mDamageType = ResistType.NONE;
        mDamageStrength = 0;
        mResourceSkillAnimation = "Attack1";
        CanTargetEmptyCell = false;

        ForUseOnAlly = true;
        CanTargetSelf = true;

        mRange = 1;

        mToolTipInfo.minimalDetails = true;
        CanBeRedirected = false;

        CurrentSkillTypeClassification = SkillTypeClassification.NONE;
        SkillBarInfoType = InfoBarDetailEnum.None;
    }

    /// <summary>
    /// Show skill in UI if you have a legendary item that grants an ability.
    /// </summary>
    public override bool GetIsUsable()
    {
        // Also shows or hides the legendary panel, so each usability check updates the UI.
        bool isActive = LegendaryItemManager.HasActiveCombatAbility(Caster);
        CombatEngineTIO.Instance.SkillBarUiObject.SetLegendaryItemAbilityVisible(isActive);
        return isActive && base.GetIsUsable();
    }

    /// <summary>
    /// Reset encounter skills
    /// </summary>
    public override void StartOfCombat()
    {
        base.StartOfCombat();
        // A fresh list each combat makes once-per-encounter abilities available again. The dungeon
        // list is left untouched.
        LegendaryItemsUsedThisEncounter = new List<string>();
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        base.OnSelectedOnTaskBar(user);

        // Puts the grid back into plain waiting state, so no target is pending while an item is
        // chosen.
        CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(CombatEngineTIO.Instance.CellGrid, mLastUser.StageObject.CharacterUnit);

        //Show abilities in UI
        RectTransform legendaryAbilityPanel = CombatEngineTIO.Instance.SkillBarUiObject.LegendaryItemAbilityContainer;

        //Get legendary gear items abilities
        List<Item> equipments = user.GetEquippedItems();
        // After a removal, i is decremented so the item that shifted into slot i is checked too.
        for (int i = 0; i < equipments.Count; i++)
        {
            if (!LegendaryItemManager.HasActiveCombatAbilityOnItem(equipments[i] as Equipment))
                equipments.RemoveAt(i--);
        }

        //Set items
        int childIndex = 0;
        // Fills one panel slot per qualifying item, in order. Extra slots are hidden, and items
        // beyond the slot count get no slot.
        foreach (RectTransform child in legendaryAbilityPanel)
        {
            if (childIndex < equipments.Count)
            {
                child.gameObject.SetActive(true);
                child.GetComponent<EquipScreenItemGraphic>().SetItem(equipments[childIndex]);
                child.GetComponent<EquipScreenItemGraphic>().SelectedCallback = _OnSelectItem;
                child.GetComponent<UiElementWithTooltip>().SetTooltip(equipments[childIndex].ItemNameWithColors + "\n\n" + equipments[childIndex].itemDesc);
            }
            else
                child.gameObject.SetActive(false);
            childIndex++;
        }

        return false;
    }

    /// <summary>
    /// Runs when a panel slot is clicked. It first removes any temporary ability and listener from
    /// an earlier pick, so abilities don't pile up. An empty ClassRequirement list lets any class
    /// use the item.
    /// </summary>
    private void _OnSelectItem(GridListItem listItem, PointerEventData eventData)
    {
        //End existing effect
        Instance_EndOfTurn(mLastUser);

        //Ensure character can perform ability
        if (((listItem as InvItemGraphic).item as Equipment).ClassRequirement.Count > 0 && !((listItem as InvItemGraphic).item as Equipment).ClassRequirement.Contains(mLastUser.ClassName))
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Cannot Use", mLastUser.ClassName + " is not able to use this ability.");
            pop.AddOkButton();
            pop.Show();
            return;
        }

        switch (((listItem as InvItemGraphic).item as Equipment).LegendaryEffect)
        {
            case LegendaryEffect.Lumella:
                //Abilities can only be used once per combat
                if (LegendaryItemsUsedThisEncounter.Contains("AbilityLumellasWings"))
                {
                    ShowOutOfUsesPerCombatPop();
                    return;
                }
                // Movement undo is disabled once the ability is committed. The temporary skill is
                // added, used at once, and removed by Instance_EndOfTurn when the turn ends.
                mLastUser.CanUndoMovement = false;
                AbilityLumellasWings lw = new AbilityLumellasWings(mLastUser);
                mLastUser.AddSkill(lw);
                CombatEngineTIO.Instance.UseAbility(lw);
                EventManager.Instance.AddEndOfTurnCombatListener(Instance_EndOfTurn);
                //Cleanup skillbar (hide selector UI)
                foreach (RectTransform child in CombatEngineTIO.Instance.SkillBarUiObject.LegendaryItemAbilityContainer)
                    child.gameObject.SetActive(false);
                break;
            case LegendaryEffect.DarkFragment:
                //Abilities can only be used once per combat
                if (LegendaryItemsUsedThisEncounter.Contains("AbilityDarkFragment"))
                {
                    ShowOutOfUsesPerCombatPop();
                    return;
                }
                mLastUser.CanUndoMovement = false;
                AbilityDarkFragment df = new AbilityDarkFragment(mLastUser);
                mLastUser.AddSkill(df);
                CombatEngineTIO.Instance.UseAbility(df);
                EventManager.Instance.AddEndOfTurnCombatListener(Instance_EndOfTurn);
                //Cleanup skillbar (hide selector UI)
                foreach (RectTransform child in CombatEngineTIO.Instance.SkillBarUiObject.LegendaryItemAbilityContainer)
                    child.gameObject.SetActive(false);
                break;
        }
    }

    private void ShowOutOfUsesPerCombatPop()
    {
        GenPop pop = PopupManager.Instance.SpawnGenPop("Out of Uses", "Can only use this once per combat.");
        pop.AddOkButton();
        pop.Show();
    }

    private void ShowOutOfUsesPerDungeonPop()
    {
        GenPop pop = PopupManager.Instance.SpawnGenPop("Out of Uses", "Can't use this again during this mission.");
        pop.AddOkButton();
        pop.Show();
    }

    /// <summary>
    /// Removes the temporary legendary item abilities from the character at the end of the turn.
    /// </summary>
    /// <param name="bc">Character using ability</param>
    private void Instance_EndOfTurn(BaseClass bc)
    {
        // Unregisters itself first, so it fires once per pick. Removing both ids clears whichever
        // ability was granted, and removing one that is absent is attempted harmlessly.
        EventManager.Instance.RemoveEndOfTurnCombatListener(Instance_EndOfTurn);
        mLastUser.RemoveSkill("AbilityLumellasWings");
        mLastUser.RemoveSkill("AbilityDarkFragment");
    }

    public void OnItemSelect(Item item)
    {
        itemToUse = item;
        // Switches the grid to wait for a target for this skill. The cell clicked next is what
        // reaches DoSkill.
        CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateAbilitySelected(CombatEngineTIO.Instance.CellGrid, mLastUser.StageObject.CharacterUnit, this);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        // Consumes the stored item on the unit standing on the targeted cell, then passes the
        // turn.
        GuildManager.Instance.OnConsumeItem(itemToUse, CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell).CharacterClass);
        CombatEngineTIO.Instance.GoToNextTurn(user);
    }
}
