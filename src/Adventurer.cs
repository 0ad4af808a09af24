/*
 * Defines a melee undead enemy and a variant that differs only in its type name and in not showing
 * violent deaths. The constructor registers a crushing attack whose callback adds a sundered-armor
 * debuff on damaging hits, and a heal with a cooldown. The AI steers the heal toward wounded
 * non-good-guy targets and lists both skills as desires.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class BlackSkullJourneyman : Adventurer
{
    /// <summary>
    /// The Adventurer constructor reads this virtual property when it sets ClassName, so instances
    /// of this subclass get ClassName "BlackSkullJourneyman".
    /// </summary>
    public override string VariantOfSameTypeName { get { return "BlackSkullJourneyman"; } }
    protected override bool CanShowViolentDeath { get { return false; } }

    public BlackSkullJourneyman() : base()
    {
    }
}


public class Adventurer : BaseEnemy
{
    public override string VariantOfSameTypeName { get { return "Adventurer"; } }
    protected override bool CanShowViolentDeath { get { return true; } }
    public override FModEvents BasicWeaponSfx { get { return FModEvents.HeavyImpact; } }

    public Adventurer() : base()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.SLASHING;
        WeaponAttack attack = new WeaponAttack("attack", this);
        // This attack is also the attack-of-opportunity skill, and OnSunder runs as its callback.
        attack.InitWeaponAttack(ResistType.CRUSHING, "Sunder Armor", "I dunno", 1, 1, FModEvents.HitByAxe, "", 1, "Attack0", OnSunder);
        mSkills.Add(attack);
        AttackOfOpportunitySkill = attack;

        SimpleSkillWithCallback mend = new SimpleSkillWithCallback("mend", this);
        mend.InitWeaponAttack(ResistType.NONE, "Mend", "", 0, FModEvents.UseBandage, "", 1, "Attack1", MendCallback, SkillTypeClassification.SPELL_BUFF);
        mend.CooldownRounds = 4;
        mend.CanWeCrit = false;
        mend.CanTargetAlly = true;
        mend.ShowTargettingOnCell = false;
        mSkills.Add(mend);

        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        DeathCry = FModEvents.GenericMaleDeath;
        PreferredCol = CombatPositionCol.FRONT;
    }

    /// <summary>
    /// Returns the damage unchanged. A hit dealing 0 or less adds no debuff.
    /// </summary>
    private float OnSunder(BaseClass target, bool didWeCrit, float damageDealt)
    {
        if (damageDealt > 0)
        {
            target.AddDebuff(new DebuffSunderedArmor(target, null, 1, 10));
        }
        return damageDealt;
    }

    /// <summary>
    /// Heals the target by 160 and spawns this unit's first effect prefab on the target. The prefab
    /// is flipped on x when the target is not facing right.
    /// </summary>
    public void MendCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        target.HealSelf(160, true, true);
        GameObject effectPrefab = GameObject.Instantiate(StageObject.EffectPrefabs[0]);
        effectPrefab.transform.position = target.StageObject.transform.position;
        effectPrefab.transform.localScale = new Vector3(target.StageObject.IsFacingRight ? 1 : -1, 1, 1);
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        // Only for mend, non-good-guy targets at or under half HP score 1.1, above the 1 every
        // other skill gets. For example, Percent 0.4 gives 1.1 and 0.6 gives 0.
        if (skill.IdName == "mend")
        {
            if (!target.IsGoodGuy && target.GetSubStat(CharacterEnums.CharacterSubStats.HP).Percent <= 0.5f)
                return 1.1f;
            else
                return 0;
        }
        return 1;
    }

        public override List<AiCombatDesire> DoCombatAi()
    {
        return new List<AiCombatDesire>
        {
            new AiCombatDesire(AiCombatDesireType.BuffUnit, GetSkillById("mend"), 1),
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("attack"), 1),                        
        };
    }
}
