/*
 * Defines a ranged piercing-damage class whose basic attack, QuickShot, runs through callbacks. On
 * attack it plays a sound and sends an arrow prefab toward the target or the last targeted cell.
 * On cast it fires at a unit-free cell that holds an obstacle. OnBasicAttackDmg applies damage or
 * hits the obstacle, then ends the attack animation half a second later. DoArrowAnim moves the
 * arrow with a linear tween and calls the skill's MiscCallback when it arrives. The passive
 * compares the cell saved in StartCombatTurn with the cell at EndOfTurn and grants an accuracy
 * buff when they match.
 */
using System.Collections.Generic;
using System.Collections;
using TinyTween;
using UnityEngine;

public class Huntress : PlayerBaseClass {

    AbilityVolley volleyAbility;
    /// <summary>
    /// Cell occupied at the start of this character's turn; EndOfTurn compares it with the current
    /// cell.
    /// </summary>
    Cell curCell;

    public override SexEnum PreferredSex => SexEnum.FEMALE;
    public override bool CanDoAttackOfOpportunity => false;

    public override int GetBonusRange(BaseSkill skill) {
        int bonusRange = 0;
        // Range enchantments apply only to QuickShot and are truncated to int, so a 1.7 bonus adds
        // 1. An active TrueSight buff adds 1 more, or 2 when its BonusRange flag is set, so the
        // extra can reach enchantment plus 2 on top of the base range.
        if (skill.IdName == "QuickShot")
            bonusRange += (int)Gear.AddEnchantmentBonusOfType(EnchantmentEffect.RangeIncrease);

        if (CurrentBuffs.Find(d => d.UniqueNameId == "TrueSight") != null) {
            bonusRange++;
            if ((CurrentBuffs.Find(d => d != null && d.UniqueNameId == "TrueSight") as BuffTrueSight).BonusRange) {
                bonusRange++;
            }
        }

        return base.GetBonusRange(skill) + bonusRange;
    }

    public Huntress() {
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.PIERCING;

        //Basic Attack
        SimpleSkillWithCallback basicAttack = new SimpleSkillWithCallback("QuickShot", this);
        // OnBasicAttack and OnCastBasicAttack are passed into InitWeaponAttack, and
        // OnBasicAttackDmg is set as MiscCB. Together they launch the arrow and resolve its hit.
        basicAttack.InitWeaponAttack(ResistType.PIERCING,
            I2.Loc.LocalizationManager.GetTranslation("tio_HuntressBasicAttackName"),
            I2.Loc.LocalizationManager.GetTranslation("tio_HuntressBasicAttackDescription"),
            0, FModEvents.BowPull, "", 6, "Attack0", OnBasicAttack, SkillTypeClassification.RANGE_DMG, OnCastBasicAttack);
        basicAttack.OnHitLandedSound = FModEvents.SquishyImpact;
        basicAttack.MiscCB = OnBasicAttackDmg;
        mSkills.Add(basicAttack);

        AttackOfOpportunitySkill = basicAttack;

        //Unlockables
        PlayerSkill tempSkill = new AbilityHone(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityRapidFire(this);
        tempSkill.OnHitLandedSound = FModEvents.SquishyImpact;
        mSkills.Add(tempSkill);

        tempSkill = new AbilityRestrainingOrder(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityTrueSight(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityOverwatch(this);
        tempSkill.OnHitLandedSound = FModEvents.SquishyImpact;
        mSkills.Add(tempSkill);

        volleyAbility = new AbilityVolley(this);
        volleyAbility.OnHitLandedSound = FModEvents.SquishyImpact;
        mSkills.Add(volleyAbility);

        //Positioning
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));

        //Misc elements
        DeathCry = FModEvents.FemaleTakeDamage0;
        ClassName = "Huntress";
        ClassDescription = I2.Loc.LocalizationManager.GetTranslation("tio_HuntressClassDescription");
        PassiveDescription = "Passive - Precision Aim\nIf the Huntress does not move on her turn, then she gets a bonus 20% to her Accuracy for 1 round.";

        // The int overload of UnityEngine.Random.Range excludes 100. Values 51–99 (49 of 100)
        // force RapidFire, and 0–50 (51 of 100) force Volley.
        string requiredSkill = UnityEngine.Random.Range(0, 100) > 50 ? "RapidFire" : "Volley";

        ForceRequiredSkillsAtCreation(new List<string>() { requiredSkill });
    }

    public override float AugmentDamageEstimationBasedOnRange(BaseSkill skill, float dmg, int range) {
        dmg = base.AugmentDamageEstimationBasedOnRange(skill, dmg, range);

        // Only QuickShot estimates are scaled by distance. GetStrengthFromRange returns 1 for
        // every distance, so a 10-damage estimate stays 10.
        if (skill.IdName == "QuickShot")
            return dmg * GetStrengthFromRange(range);
        return dmg;
    }

    public void TriggerShootArrowAtTargetAnim(Vector3 position, BaseSkill skill) {
        // Starts from the character's centre transform at speed 1.
        TriggerShootArrowAtTargetAnim(StageObject.GetCenterOfCharacter().position, position, skill, 1);
    }

    public void TriggerShootArrowAtTargetAnim(Vector3 startPosition, Vector3 position, BaseSkill skill, float speed = 1f) {
        if (CombatEngineTIO.Instance.IsCombatActive) {
            // Outside active combat no projectile is spawned; the quest and dialogue loader's
            // ShootTarget is called instead.
            GameObject arrow = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/ArrowProjectile.prefab"));
            arrow.transform.position = startPosition;
            // The sprite is mirrored on X and turned by the direction angle plus 180 degrees. For
            // example, a target straight to the right gives atan2 = 0, so the arrow is rotated 180
            // degrees about Z.
            arrow.transform.localScale = new Vector3(-1, 1, 1);
            Vector3 direction = position - arrow.transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            Quaternion rotationToReach = Quaternion.LookRotation(Vector3.forward);
            rotationToReach *= Quaternion.Euler(0, 0, (angle + 180));
            arrow.transform.localRotation = rotationToReach;

            // The flight runs as a coroutine on SystemsManager, and the skill's MiscCallback fires
            // only when that coroutine reaches its end.
            SystemsManager.Instance.StartChildCoroutine(DoArrowAnim(position, arrow, skill, speed));
        }
        else {
            TIO.Quests.QuestAndDialogueLoader.Instance.ShootTarget();
        }
    }

    IEnumerator DoArrowAnim(Vector3 fireAtPosition, GameObject arrow, BaseSkill skill, float speed) {
        Vector3Tween tween = new Vector3Tween();
        float dist = Vector3.Distance(fireAtPosition, arrow.transform.position);
        // Duration is distance / 1500 multiplied by speed, so a larger speed gives a longer
        // flight. At speed 1, 750 units take 0.5 s.
        tween.Start(arrow.transform.position, fireAtPosition, (dist / 1500) * speed, ScaleFuncs.Linear);
        while (tween.State == TweenState.Running) {
            tween.Update(Time.deltaTime);
            arrow.transform.position = tween.CurrentValue;
            yield return null;
        }
        // The arrow is destroyed before MiscCallback runs.
        GameObject.Destroy(arrow);
        skill.MiscCallback();
    }

    private void OnBasicAttack(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        FModSounds.Instance.PlayOneShot(FModEvents.ArrowShot);
        // With no target unit, the arrow flies to the position of the last targeted cell.
        if (target == null) {
            TriggerShootArrowAtTargetAnim(s.LastCellTargeted.transform.position, s);
        }
        else {
            TriggerShootArrowAtTargetAnim(target.StageObject.GetCenterOfCharacterWorldPos(), s);
        }
    }

    private void OnCastBasicAttack(SimpleSkillWithCallback s, BaseClass caster, Cell cell) {
        MyHexagon hex = cell as MyHexagon;
        // Fires only at a cell with no unit but an obstacle. Shots at units are launched by
        // OnBasicAttack.
        if (hex.Unit == null && hex.Obstacle != null) {
            FModSounds.Instance.PlayOneShot(FModEvents.ArrowShot);
            TriggerShootArrowAtTargetAnim(hex.transform.position, s);
        }
    }

    private float GetStrengthFromRange(int dist) {
        return 1.0f;
    }

    private void OnBasicAttackDmg(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        if (target != null) {
            // Hex distance feeds GetStrengthFromRange, which gives 1.0 for any distance, so the
            // skill applies its full damage.
            int dist = caster.StageObject.Cell.GetDistance(target.StageObject.Cell);
            float dmgScale = GetStrengthFromRange(dist);

            s.ApplyDmgToTarget(dmgScale, target.StageObject);
        }
        else {
            // With no target, only an obstacle on the last targeted cell is hit, for a flat 1
            // damage; an empty cell takes nothing.
            if ((s.LastCellTargeted as MyHexagon).Obstacle != null) {
                (s.LastCellTargeted as MyHexagon).Obstacle.TakeDamage(1f);
            }
        }

        // After the damage is resolved, _endTurnCheck waits 0.5 s and then calls
        // OnAttackAnimComplete.
        SystemsManager.Instance.StartChildCoroutine(_endTurnCheck(s));
    }

    public override bool StartCombatTurn() {
        // The starting cell is recorded before base.StartCombatTurn so EndOfTurn can tell whether
        // she moved.
        curCell = StageObject.Cell;
        return base.StartCombatTurn();
    }

    public override void EndOfTurn() {
        base.EndOfTurn();

        // Checked after base.EndOfTurn. Standing still adds a BuffGenericStatMod on ACCURACY built
        // with 1 and 20, matching the passive text's 20% for 1 round.
        if (curCell == StageObject.Cell) {
            AddBuff(new BuffGenericStatMod(this, null, 1, 20, "Passive - Precision Aim", "+20% Accuracy", CharacterEnums.CharacterSubStats.ACCURACY, false, "genericBuff", "precisionAim"));
        }
    }

    IEnumerator _endTurnCheck(SimpleSkillWithCallback s) {
        yield return new WaitForSeconds(.5f);
        s.OnAttackAnimComplete();
    }

    protected override void SetDefaultPortrait() {
        // The face id is set before the base call so the base method runs with it.
        PortraitFaceTypeId = "male2";
        base.SetDefaultPortrait();
    }
}
