/*
 * Defines a ranged frost-damage class that uses the same projectile flow as the Huntress, but with
 * an ice shard prefab. The IceShard basic attack sends a shard toward a target unit, the last
 * targeted cell or an obstacle, and its damage callback resolves the hit. DoArrowAnim tweens the
 * shard and calls the skill's MiscCallback when it arrives. The passive is in
 * OnTakeDamageFinished, which slows any attacker whose skill is classed as melee damage. Range
 * enchantments extend only IceShard.
 */
using System.Collections.Generic;
using System.Collections;
using TinyTween;
using UnityEngine;

public class Icebinder : PlayerBaseClass {
    public override SexEnum PreferredSex => SexEnum.MALE;
    public override bool CanDoAttackOfOpportunity => false;

    public override int GetBonusRange(BaseSkill skill) {
        int bonusRange = 0;
        if (skill.IdName == "IceShard")
            bonusRange += (int)Gear.AddEnchantmentBonusOfType(EnchantmentEffect.RangeIncrease);

        return base.GetBonusRange(skill) + bonusRange;
    }

    public Icebinder() {
        Archetype = ClassArchetype.OFFENSE;
        MainDamageType = ResistType.FROST;

        SimpleSkillWithCallback basicAttack = new SimpleSkillWithCallback("IceShard", this);
        // OnBasicAttack and OnCastBasicAttack are passed into InitWeaponAttack, and
        // OnBasicAttackDmg is set as MiscCB to resolve the shard's hit.
        basicAttack.InitWeaponAttack(ResistType.FROST,
            I2.Loc.LocalizationManager.GetTranslation("tio_IcebinderBasicAttackName"),
            I2.Loc.LocalizationManager.GetTranslation("tio_IcebinderBasicAttackDescription"),
            0, FModEvents.IcebinderSmallCast, "", 6, "Attack0", OnBasicAttack, SkillTypeClassification.RANGE_DMG, OnCastBasicAttack);
        basicAttack.OnHitLandedSound = FModEvents.IcebinderIceHit;
        basicAttack.MiscCB = OnBasicAttackDmg;
        mSkills.Add(basicAttack);

        AttackOfOpportunitySkill = basicAttack;

        //Unlockables
        PlayerSkill tempSkill = new AbilityImpalingIce(this);
        tempSkill.OnHitLandedSound = FModEvents.SquishyImpact;
        mSkills.Add(tempSkill);

        tempSkill = new AbilityIceWall(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityArcticArmor(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityColdFeet(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityFrozenTomb(this);
        mSkills.Add(tempSkill);

        tempSkill = new AbilityFrostBurst(this);
        mSkills.Add(tempSkill);

        //Positioning
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.BACK, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.TOP));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.BOTTOM));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
        mDesiredCombatPositions.Add(new BaseClass.DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));

        //Misc stuff
        DeathCry = FModEvents.MaleVoice0TakeDamage;
        ClassName = "Icebinder";
        ClassDescription = I2.Loc.LocalizationManager.GetTranslation("tio_IcebinderClassDescription");
        PassiveDescription = "Passive - Chilling Touch\nAll melee attacks against the Icebinder chill the target, Slowing them for 1 Round.";

        // ImpalingIce is forced at creation for every Icebinder.
        ForceRequiredSkillsAtCreation(new List<string>() { "ImpalingIce" });
    }

    public override float AugmentDamageEstimationBasedOnRange(BaseSkill skill, float dmg, int range) {
        dmg = base.AugmentDamageEstimationBasedOnRange(skill, dmg, range);

        // Only IceShard estimates go through GetStrengthFromRange, which returns 1, so a 12-damage
        // estimate stays 12.
        if (skill.IdName == "IceShard")
            return dmg * GetStrengthFromRange(range);
        return dmg;
    }

    public override void OnTakeDamageFinished(bool didWeTakeDmg, BaseClass bc, BaseSkill skill) {
        // The slow is applied whenever a known attacker's melee-classified skill finishes, even if
        // didWeTakeDmg is false. It is applied before the base processing runs.
        if (bc != null && skill != null && skill.CurrentSkillTypeClassification == SkillTypeClassification.MELEE_DMG)
            bc.ApplySlow(1);

        base.OnTakeDamageFinished(didWeTakeDmg, bc, skill);
    }

    public void TriggerShootIceAtTargetAnim(Vector3 position, BaseSkill skill) {
        // Uses speed 1.5, and since speed multiplies the flight time, 750 units take 0.75 s rather
        // than 0.5 s.
        TriggerShootIceAtTargetAnim(StageObject.GetCenterOfCharacter().position, position, skill, 1.5f);
    }

    public void TriggerShootIceAtTargetAnim(Vector3 startPosition, Vector3 position, BaseSkill skill, float speed) {
        // Outside active combat no shard is spawned; the quest and dialogue loader's ShootTarget
        // is called instead.
        if (CombatEngineTIO.Instance.IsCombatActive) {
            GameObject arrow = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/IceShard.prefab"));
            arrow.transform.position = startPosition;
            arrow.transform.localScale = new Vector3(-1, 1, 1);
            Vector3 direction = position - arrow.transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            // The mirrored sprite is turned by the direction angle plus 180 degrees; a target
            // straight above gives 90, so the rotation is 270 degrees about Z.
            Quaternion rotationToReach = Quaternion.LookRotation(Vector3.forward);
            rotationToReach *= Quaternion.Euler(0, 0, (angle + 180));
            arrow.transform.localRotation = rotationToReach;

            SystemsManager.Instance.StartChildCoroutine(DoArrowAnim(position, arrow, skill, speed));
        }
        else {
            TIO.Quests.QuestAndDialogueLoader.Instance.ShootTarget();
        }
    }

    IEnumerator DoArrowAnim(Vector3 fireAtPosition, GameObject arrow, BaseSkill skill, float speed) {
        Vector3Tween tween = new Vector3Tween();
        float dist = Vector3.Distance(fireAtPosition, arrow.transform.position);
        // Duration is distance / 1500 multiplied by speed; for example, 300 units at speed 1.5
        // take 0.3 s.
        tween.Start(arrow.transform.position, fireAtPosition, (dist / 1500) * speed, ScaleFuncs.Linear);
        while (tween.State == TweenState.Running) {
            tween.Update(Time.deltaTime);
            arrow.transform.position = tween.CurrentValue;
            yield return null;
        }
        // The shard is destroyed before the skill's MiscCallback runs.
        GameObject.Destroy(arrow);
        skill.MiscCallback();
    }

    private void OnBasicAttack(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        FModSounds.Instance.PlayOneShot(FModEvents.Count);
        // With no target unit, the shard flies to the position of the last targeted cell.
        if (target == null) {
            TriggerShootIceAtTargetAnim(s.LastCellTargeted.transform.position, s);
        }
        else {
            TriggerShootIceAtTargetAnim(target.StageObject.GetCenterOfCharacterWorldPos(), s);
        }
    }

    private void OnCastBasicAttack(SimpleSkillWithCallback s, BaseClass caster, Cell cell) {
        MyHexagon hex = cell as MyHexagon;
        // Fires only at a cell with no unit but an obstacle. Shots at units are launched by
        // OnBasicAttack.
        if (hex.Unit == null && hex.Obstacle != null) {
            FModSounds.Instance.PlayOneShot(FModEvents.Count);
            TriggerShootIceAtTargetAnim(hex.transform.position, s);
        }
    }

    private float GetStrengthFromRange(int dist) {
        return 1.0f;
    }

    private void OnBasicAttackDmg(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        if (target != null) {
            // Distance scaling is 1.0 at any range, so the target takes the skill's full damage.
            int dist = caster.StageObject.Cell.GetDistance(target.StageObject.Cell);
            float dmgScale = GetStrengthFromRange(dist);

            s.ApplyDmgToTarget(dmgScale, target.StageObject);
        }
        else {
            // With no target, an obstacle on the last targeted cell takes a flat 1 damage; an
            // empty cell takes nothing.
            if ((s.LastCellTargeted as MyHexagon).Obstacle != null) {
                (s.LastCellTargeted as MyHexagon).Obstacle.TakeDamage(1f);
            }
        }

        SystemsManager.Instance.StartChildCoroutine(_endTurnCheck());
    }

    IEnumerator _endTurnCheck() {
        yield return new WaitForSeconds(.5f);
    }

    protected override void SetDefaultPortrait() {
        // The face id is set before the base call so the base method runs with it.
        PortraitFaceTypeId = "male2";
        base.SetDefaultPortrait();
    }
}
