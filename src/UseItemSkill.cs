/*
 * Implements an item-use skill that lets a character consume a bag item on a target in range,
 * including itself. Selecting it puts the grid into an input-waiting state and opens the
 * inventory. OnItemSelect records the item and switches the grid to ability targeting. DoSkill
 * consumes the item on the chosen cell's unit and ends the turn.
 */
using System.Linq;
using UnityEngine;
using CharacterEnums;

public class UseItemSkill : BaseSkill
{
    Item itemToUse;

    public UseItemSkill(BaseClass c)
        : base(c)
    {
        Name = "Use Item";
        IdName = "UseItem";


        mResourceSkillIcon = "";
        Description = "Use an item from your bag. This will end your turn.";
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

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        base.OnSelectedOnTaskBar(user);
        // The grid waits for input while the inventory is open.
        CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(CombatEngineTIO.Instance.CellGrid, mLastUser.StageObject.CharacterUnit);
        PlayerInventory.Instance.OpenInventory();
        // Returns false, unlike the undo skill, since targeting starts only after an item is
        // chosen.
        return false;
    }

    /// <summary>
    /// Must run before DoSkill, which consumes the stored item.
    /// </summary>
    public void OnItemSelect(Item item)
    {
        itemToUse = item;
        CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateAbilitySelected(CombatEngineTIO.Instance.CellGrid, mLastUser.StageObject.CharacterUnit, this);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        // The item goes to the unit in the chosen cell, and the turn then passes with an argument
        // of 0.
        GuildManager.Instance.OnConsumeItem(itemToUse, CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell).CharacterClass);
        CombatEngineTIO.Instance.GoToNextTurn(user, 0);
    }
}
