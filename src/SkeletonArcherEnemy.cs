/*
 * Ranged skeleton enemy whose AI alternates every turn between a shot and a reload skill whose
 * callback does nothing. It derives from SkeletonEnemy but replaces the group list and skill list
 * that constructor filled.
 */
using System.Collections.Generic;

public class SkeletonArcherEnemy : SkeletonEnemy
{
    public override bool CanDoAttackOfOpportunity => false;

    public SkeletonArcherEnemy() : base()
    {
        mIsGoodGuy = false;
        MainDamageType = ResistType.PIERCING;
        Type = EnemyType.RANGED;
        CanBleed = false;

        GroupClassifications = new List<EnemyGroupClassification>();
        GroupClassifications.Add(EnemyGroupClassification.SKELETON);

        // SkeletonEnemy's constructor has already run, so this new list discards its bash and
        // ShieldBash; only the shot and reload remain.
        mSkills = new List<BaseSkill>();
        mSkills.Add(new AbilityArrowShot("Bone Bolt", 1f, this, 5));

        ClassName = "SkeletonArcher";
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        
        var reload = new SimpleSkillWithCallback("reload", this);
        reload.InitWeaponAttack(ResistType.PIERCING, "Reloading", "", 0f, FModEvents.Crushing, "", 99, "Attack1", OnReload, SkillTypeClassification.MELEE_DMG);
        reload.OnHitLandedSound = FModEvents.Count;
        reload.CanWeCrit = false;
        reload.ShowTargettingOnCell = false;
        mSkills.Add(reload);
        PreferredCol = CombatPositionCol.BACK;

        AwakeningSound = FModEvents.SkeletonRes;

        BlockDodgeSoundEffect = FModEvents.DodgeSound;

        // Clears the bash that SkeletonEnemy set as the attack of opportunity skill.
        AttackOfOpportunitySkill = null;
    }

    public void OnReload(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        return;
    }

    /// <summary>
    /// The flag flips on every DoCombatAi call. The first call sets it and asks for "Quickdraw";
    /// the next clears it and asks for "reload".
    /// </summary>
    bool reloading = false;
    public override List<AiCombatDesire> DoCombatAi()
    {
        var returnVal = new List<AiCombatDesire>();
        if (reloading)
        {
            reloading = false;
            returnVal.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("reload")));
        }
        else
        {
            reloading = true;
            returnVal.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Quickdraw")));
        }
        return returnVal;
    }
}
