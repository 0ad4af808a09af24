/*
 * Pulls nearby allies into formation around the user.
 */
using System.Collections.Generic;

public class AbilityHouseCommanderHoldTheLine : BaseSkill
{
    public AbilityHouseCommanderHoldTheLine(BaseClass c) : base(c)
    {
        Name = "Hold The Line";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "HoldTheLine";
        PreventMovement = true;
        mDamageType = ResistType.NONE;
        mResourceSkillAnimation = "Attack1";
        CurrentSkillTypeClassification = SkillTypeClassification.BUFF_SELF;
        CooldownRounds = 3;
        mRange = 3;
    }

    protected override void DealDamage(float attackStrength)
    {
        List<Cell> cellsToMoveTo = new List<Cell>();

        // Directions are read in a fixed order: W, E, NW, NE, SW, SE. Only free cells are kept, so
        // allies fill west and east first.
        Cell farWest = mLastUser.StageObject.Cell.GetCelInDirection(HexDirection.W);
        Cell farEast = mLastUser.StageObject.Cell.GetCelInDirection(HexDirection.E);
        Cell midWest = mLastUser.StageObject.Cell.GetCelInDirection(HexDirection.NW);
        Cell midEast = mLastUser.StageObject.Cell.GetCelInDirection(HexDirection.NE);
        Cell closeWest = mLastUser.StageObject.Cell.GetCelInDirection(HexDirection.SW);
        Cell closeEast = mLastUser.StageObject.Cell.GetCelInDirection(HexDirection.SE);
        if (farWest != null && farWest.IsTaken == false)
            cellsToMoveTo.Add(farWest);
        if (farEast != null && farEast.IsTaken == false)
            cellsToMoveTo.Add(farEast);
        if (midWest != null && midWest.IsTaken == false)
            cellsToMoveTo.Add(midWest);
        if (midEast != null && midEast.IsTaken == false)
            cellsToMoveTo.Add(midEast);
        if (closeWest != null && closeWest.IsTaken == false)
            cellsToMoveTo.Add(closeWest);
        if (closeEast != null && closeEast.IsTaken == false)
            cellsToMoveTo.Add(closeEast);

        int cellIndex = 0;
        // Other enemies within range 3 are sent, in GetEnemies order, to the collected cells one
        // each until the cells run out. An ally that is already adjacent still uses up a slot.
        foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
        {
            if (cellIndex >= cellsToMoveTo.Count)
                break;

            if (enemy != mLastUser && enemy.StageObject.Cell.GetDistance(mLastUser.StageObject.Cell) <= mRange)
            {
                // The final argument is 1 when the user faces right and -1 otherwise.
                enemy.StageObject.MoveToNewLocationGradually(cellsToMoveTo[cellIndex], 1, true, true, 0, mLastUser.StageObject.IsFacingRight == true ? 1 : -1);
                cellIndex++;
            }
        }

        // Neighbors are read after the moves above have been started. Only ShieldWallSoldiers
        // found in these cells get the shield-wall check and 3 rounds of knockback immunity.
        List<Cell> neighbours = mLastUser.StageObject.Cell.GetNeighbours();
        foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
        {
            if (enemy != mLastUser && neighbours.Contains(enemy.StageObject.Cell))
            {
                if (enemy is ShieldWallSoldier)
                {
                    (enemy as ShieldWallSoldier).DoShieldWallPassiveCheck();
                    enemy.AddTempImmunity(ResistType.KNOCKBACK, 3);
                }
            }
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.HouseCommanderHoldTheLine);
    }
}
