/*
 * Dark spell whose range is given to the constructor. DealDamage spawns a hit effect on the unit
 * in the targeted cell. Unless that unit blocks or dodges, it then deals damage with a possible
 * crit, gives a SoulFragmentUser caster one fragment, and adds a 99-round Decay sourced from the
 * caster. Only on the caster's own turn is a non-adjacent target pulled toward the caster. An
 * empty cell takes obstacle damage instead.
 */
using System;
using UnityEngine;
public class AbilitySoulConjurerAbsorb : BaseSkill
{
    public FModEvents Sound = FModEvents.SoulConjurerAbsorb;
    public AbilitySoulConjurerAbsorb(BaseClass c, int range) : base(c)
    {
        IdName = "SoulReave";
        Name = "Soul Reave";
        mResourceSkillIcon = "";
        Description = " ";
		
        mDamageType = ResistType.DARK;
        mDamageStrength = 1.0f;
        mDamageOnKnockbackCollision = false;
        mCooldownRounds = 0;
        mResourceSkillAnimation = AnimationNames.ATTACK0_ANIM;
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;

        mRange = range;
    }

    protected override void DealDamage(float attackStrength)
    {
        // The hit effect is parented to the unit on the targeted cell, and is skipped when the
        // cell holds no unit.
        var hitUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        if (hitUnit != null)
        {
            // The effect is parented to the target's transform, so it follows that unit. Its first
            // child's AbilityArtPrefabBase is given this skill.
            GameObject sphere = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/SoulConjurer/Attack0/SoulConjurerHitEffect.prefab"), hitUnit.CharacterClass.StageObject.GetCenterOfCharacter().position, Quaternion.identity, hitUnit.CharacterClass.StageObject.transform);
            sphere.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;

            // Mirrors the effect when the caster's cell lies to the right of the targeted cell,
            // that is, at a larger x.
            float flip = mLastUser.StageObject.CharacterUnit.Cell.transform.position.x > mLastCellTargetted.transform.position.x ? -1 : 1;
            sphere.transform.localScale = new Vector3(flip, 1, 1);
        }

        if (hitUnit != null)
        {
            BaseClass target = hitUnit.CharacterClass;
            if (!CheckForBlockOrDodge(target))
            {
                float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);
                bool crit = false;
                if (_CheckForCrit(mLastUser, target))
                {
                    crit = true;
                    dmgAmount = GetCritDamageAmount(dmgAmount);
                }
                target.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, crit, false, true);

                // Casters of any other class get no fragment; the rest of the hit still applies.
                if (mLastUser is SoulFragmentUser)
                {
                    (mLastUser as SoulFragmentUser).GainFragment(1);
                }

                DebuffDecay decay = new DebuffDecay(target, mLastUser, 99);
                target.AddDebuff(decay);

                // Outside the caster's own turn no pull happens, even for a distant target.
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == mLastUser)
                {
                    int dist = target.StageObject.Cell.GetDistance(mLastUser.StageObject.Cell);
                    // For example, a target at distance 3 is pulled, while one at distance 1 is
                    // already adjacent and stays in place.
                    if (dist > 1)
                    {
                        target.StageObject.PullCharacter(mLastUser.StageObject.Cell, 1, 0, 0);
                    }
                }
            }
        }
        else
        {
            DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1.0f);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(Sound);
    }
}
