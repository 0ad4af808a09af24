/*
 * Melee undead enemy with a single crushing weapon attack and no callbacks, kept in the turn order
 * on death. Its GetBlockOrDodgeValue override returns 0 in every case.
 */
using UnityEngine;
using System;

public class UndeadEnemy : BaseEnemy
{
    public override FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

    public UndeadEnemy() : base()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = false;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;
        WeaponAttack weaponAttack = new WeaponAttack((BaseClass)this);
        weaponAttack.InitWeaponAttack(ResistType.CRUSHING, "Icky Punch", "I dunno", 1f, 1f);
        mSkills.Add(weaponAttack);

        ClassName = "Undead";
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        PreferredCol = CombatPositionCol.FRONT;
    }

    public override float GetBlockOrDodgeValue()
    {
        return 0f;
    }
}
