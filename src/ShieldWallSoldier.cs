/*
 * Gives a living soldier that stands next to at least two opponents +25 evasion and +25 defense
 * buffs, each created with a duration argument of 1. The check runs before the base turn start and
 * again after the base end of turn.
 */
using UnityEngine;

   public class ShieldWallSoldier : BaseEnemy
  {
    public void DoShieldWallPassiveCheck()
    {
      if (!this.IsAlive || !((Object) this.StageObject.Cell != (Object) null) || this.StageObject.Cell.GetNeighbourOpponents(false).Count < 2)
        return;
      this.AddBuff((BuffBase) new BuffGenericStatMod((BaseClass) this, (BaseClass) null, 1, 25f, "Shieldwall Evasion", "+25 Evasion", CharacterEnums.CharacterSubStats.EVA, false, "genericBuff", ""));
      this.AddBuff((BuffBase) new BuffGenericStatMod((BaseClass) this, (BaseClass) null, 1, 25f, "Shieldwall Defense", "+25 Defense", CharacterEnums.CharacterSubStats.DEF, false, "genericBuff", ""));
    }

    public override bool StartCombatTurn()
    {
      this.DoShieldWallPassiveCheck();
      return base.StartCombatTurn();
    }

    public override void EndOfTurn()
    {
      base.EndOfTurn();
      this.DoShieldWallPassiveCheck();
    }
  }
