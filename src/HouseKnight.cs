/*
 * Defines a melee knight whose skills and AI change with the variant name that subclasses report.
 * The constructor reads VariantOfSameTypeName, which dispatches to the subclass override even
 * during construction, to choose damage types and attack names. OnCrush and DoCombatAi check the
 * name again. Skill callbacks apply damage and effects, and Bull Rush runs as a coroutine that
 * knocks the target back and moves the knight into its cell. ConsiderTargetViabilityFromCell gates
 * each skill on the board around a candidate cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseKnight : ShieldWallSoldier {
    public override string VariantOfSameTypeName => nameof(HouseKnight);

    public override FModEvents BasicWeaponSfx => FModEvents.Count;

    public int RoundsUntilSummon = -1;
    public bool HasSummoned = false;

    protected override bool CanShowViolentDeath => true;

    public HouseKnight() {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;



        WeaponAttack crush = new WeaponAttack("Crush", this);
        // Only HouseKnight gets piercing damage; every other variant gets slashing. HouseKnight
        // and RebelKnight name this attack Sunder Armor, and the rest name it Slice.
        crush.InitWeaponAttack(VariantOfSameTypeName == "HouseKnight" ? ResistType.PIERCING : ResistType.SLASHING, VariantOfSameTypeName == "HouseKnight" || VariantOfSameTypeName == "RebelKnight" ? "Sunder Armor" : "Slice", "", 1, 0f, FModEvents.BluntImpact, "", 1, "Attack0", OnCrush);


        mSkills.Add(crush);



        // Crush also serves as the attack of opportunity.
        AttackOfOpportunitySkill = crush;

        var skullHunter = new SimpleSkillWithCallback("SkullHunter", this);
        skullHunter.InitWeaponAttack(VariantOfSameTypeName == "HouseKnight" ? ResistType.PIERCING : ResistType.SLASHING, "Skull Hunter", "", 0f, FModEvents.BluntImpact, "", 1, "Attack1", OnSkullHunter, SkillTypeClassification.MELEE_DMG);
        skullHunter.CooldownRounds = 2;
        mSkills.Add(skullHunter);

        var bullRush = new SimpleSkillWithCallback("BullRush", this);
        bullRush.InitWeaponAttack(VariantOfSameTypeName == "HouseKnight" ? ResistType.PIERCING : ResistType.SLASHING, "BullRush", "", 0f, FModEvents.HouseKnightBullRushCast, "", 1, "Attack2", OnBullRush, SkillTypeClassification.MELEE_DMG);
        bullRush.IsMovementTypeAbility = true;
        mSkills.Add(bullRush);

        var mocking = new SimpleSkillWithCallback("Mocking", this);
        mocking.InitWeaponAttack(ResistType.SLASHING, "Mocking Guard", "", 0f, FModEvents.BluntImpact, "", 1, "Attack1", OnMocking, SkillTypeClassification.SPELL_DEBUFF);
        mocking.CooldownRounds = 3;
        mSkills.Add(mocking);



        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Warrior";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.Count;
    }

    public float OnCrush(BaseClass target, bool didWeCrit, float damageDealt) {
        if(VariantOfSameTypeName == "HouseKnight" || VariantOfSameTypeName == "RebelKnight") {
            // Only the two Sunder Armor variants attach the sundered-armor debuff on hit.
            target.AddDebuff(new DebuffSunderedArmor(target, null, 1, 10));
        }
        return 0;
    }

    public void OnSkullHunter(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        // A null target passes a null cell and false; otherwise the flag passed is whether the
        // target carries a stun debuff.
        s.ApplyDmgToTarget(1.0f, target?.StageObject.Cell, (target == null ? false : target.HasDebuff(ResistType.STUN)), null, false);
    }

    public void OnMocking(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        target.AddDebuff(new DebuffTaunt(target, caster, 1));
        caster.AddBuff(new BuffDefense(caster, null, 1, 0, 25));
        caster.AddBuff(new BuffGenericStatMod(caster, null, 1, 25f, string.Empty, string.Empty, CharacterEnums.CharacterSubStats.EVA, false, "genericBuff"));
    }

    public void OnBullRush(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        SystemsManager.Instance.StartChildCoroutine(_doRush(s, caster, target));
    }

    System.Collections.IEnumerator _doRush(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {

        // Recorded before the knockback moves the target, so the knight can step into the cell the
        // target leaves.
        Cell myNewHex = target.StageObject.Cell;
        yield return new WaitForSeconds(0.1f);
        bool knockedBack = false;
        // A non-null result counts as a hit. Only then is the target pushed one cell away from the
        // knight and disabled for two rounds, and only then does the knight advance.
        if(s.ApplyDmgToTarget(1.0f, target.StageObject, false) != null) {
            knockedBack = true;
            target.StageObject.KnockbackCharacter(caster.StageObject.Cell, 1, 0, false);
            target.AddDebuff(new DebuffDisabled(target, null, 2));
        }

        FModSounds.Instance.PlayOneShot(FModEvents.HouseKnightBullRushEnd);
        yield return new WaitForSeconds(0.1f);
        caster.SetTriggerAnim("PlayExtraAnim0", true);

        if(knockedBack)
            caster.StageObject.MoveToNewLocationGradually(myNewHex, 0.2f, false, true);
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
        if(skill.IdName == "SkullHunter") { //only us if they have stunned
            // Checks every opponent around the candidate cell, not only the chosen target; one
            // stunned neighbour is enough.
            foreach(var i in cell.GetNeighbourOpponents(true, StageObject.Cell)) {
                if(i.CharacterClass.HasDebuff(ResistType.STUN))
                    return 1;
            }
            return 0;
        }
        else if(skill.IdName == "BullRush") {
            if(cell.GetValidCellNeighboursWithUnits().Contains(target.StageObject.Cell)) {


                // Bull Rush needs the target adjacent and a standable cell directly behind it, as
                // seen from the candidate cell, since the knockback sends it there.
                var c = target.StageObject.Cell.GetCellBehind(cell);
                if(c != null && c.CanWeStandHere)
                    return 1;
            }

            return 0;
            
        }
        else if(skill.IdName == "Mocking") {
            // Mocking scores 0 on an already taunted target; every other case falls through to 1.
            if(target.HasDebuff(ResistType.TAUNT))
                return 0;
        }

        return 1;
    }

    public override System.Collections.Generic.List<AiCombatDesire> DoCombatAi() {
        List<AiCombatDesire> ret = new List<AiCombatDesire>();

        if(VariantOfSameTypeName == "HedgeKnight" || VariantOfSameTypeName == "BlackSkullKnight") {
            // Random.Range with ints yields 0 to 99, so the strict < test gives exactly 15 or 70
            // percent. The higher chance applies as soon as any other unit returned by GetEnemies
            // is below 65 percent HP.
            int mockRollChance = 15;
            foreach(var e in CombatEngineTIO.Instance.GetEnemies()) {
                if(e != this && e.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.65f) {
                    mockRollChance = 70;
                    break;
                }
            }

            if(Random.Range(0,100) < mockRollChance) {
                var mock = new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Mocking"), 1);
                ret.Add(mock);
            }


            ret.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Crush"), 1));
        }
        else {
            // Variants without Mocking offer Bull Rush, Skull Hunter and Crush every turn, leaving
            // viability scores to rule out the ones that don't fit.
            var move = new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("BullRush"), 1);
            ret.Add(move);

            move = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("SkullHunter"), 1);
            ret.Add(move);

            ret.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Crush"), 1));
        }

        return ret;
    }

}
