/*
 * Defines a melee enemy whose four abilities are built in the constructor and whose AI turns them
 * into weighted desires each turn. DoCombatAi offers Hold the Line only after a countdown, with a
 * chance that rises at low HP. ConsiderTargetViabilityFromCell then scores each skill for each
 * candidate cell. Together the two methods decide what the commander does.
 */
using System.Collections.Generic;

public class HouseCommander : ShieldWallSoldier {
    public override string VariantOfSameTypeName => nameof(HouseCommander);

    /// <summary>
    /// Counts down once per DoCombatAi call. From 2 it reaches 0 on the second call, and nothing
    /// here resets it, so Hold the Line stays eligible after that.
    /// </summary>
    private int TurnsTillWeCanHoldTheLine = 2;


    protected override bool CanShowViolentDeath => true;
    public override FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

    public HouseCommander() {

        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;




        mSkills.Add(new AbilityHouseCommanderPulverize(this));
        mSkills.Add(new AbilityHouseCommanderCripple(this));
        mSkills.Add(new AbilityHouseCommanderUnburden(this));
        mSkills.Add(new AbilityHouseCommanderHoldTheLine(this));

        // Pulverize doubles as the attack-of-opportunity skill.
        AttackOfOpportunitySkill = mSkills.Find((BaseSkill f) => f.GetType() == typeof(AbilityHouseCommanderPulverize));

        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Human";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.HouseCommanderDeath;
    }



    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
        // Counts non-good-guy units within two cells of the candidate cell, which can include the
        // commander. For example, three such units give 1.2, exactly two give 0.8, and fewer give
        // 0.
        if (skill.IdName == "HoldTheLine") {
            var list = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(cell, 2);
            var opps = 0;
            for (int i = 0; i < list.Count; i++) {
                if (list[i].Unit != null && !list[i].Unit.CharacterClass.IsGoodGuy) {
                    opps++;
                }
            }

            if( opps < 2) {
                return 0;
            }
            else if(opps == 2) {
                return 0.8f;
            }
            else {
                return 1.2f;
            }
        }
        else if(skill.IdName == "Cripple") {
            return TioAiFlow.CellValueForArcInFrontOf(skill, cell, target, true);
        }
        else if(skill.IdName == "Unburden") {
            // Only worth using on an adjacent target, scored by how many debuffs it carries, so an
            // undebuffed neighbour scores 0.
            if(cell.GetValidCellNeighboursWithUnits().Contains(target.StageObject.Cell)) {
                return target.CurrentDebuffs.Count;
            }
            return 0;
        }

        return 1;
    }

    public override System.Collections.Generic.List<AiCombatDesire> DoCombatAi() {
        List<AiCombatDesire> ret = new List<AiCombatDesire>();
        var chance = 20; //base chance if we aren't low hp


        if (--TurnsTillWeCanHoldTheLine <= 0) {
            if (GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) <= 0.7f) {
                chance += 70;
            }

            // Random.Range with ints returns 0 to 99, so the <= test succeeds 21 percent of the
            // time at the base chance and 91 percent at or below 70 percent HP.
            if (UnityEngine.Random.Range(0, 100) <= chance) {
                ret.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("HoldTheLine"), 1f));
            }
        }


        ret.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, GetSkillById("Unburden"), 1f));

        ret.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Cripple"), 1f));
        ret.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Pulverize"), 1f));

        return ret;
    }

}
