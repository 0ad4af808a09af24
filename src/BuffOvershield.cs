/*
 * A damage shield that absorbs a pool of damage. It subscribes to the global overshield check and,
 * for hits on its own character, subtracts the rounded damage from TempHp, updates Value and the
 * text, and adds to BaseClass.OvershieldMitigated. When the pool reaches zero or below, it asks
 * the character to remove its overshield-type buff. RefreshShield restores the full pool, and
 * Shutdown unsubscribes.
 */
using System;
using UnityEngine;

public class BuffOvershield : BuffBase
{
    private StatMod mod;
    public float TempHp;
    public float FullShieldValue;
    public BuffOvershield(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val) : base(character, secondaryCharacter, roundsToLast, ResistType.OVERSHIELD)
    {
        ShowValue = false;
        Value = (int)val;
        val = Mathf.Round(val);
        UniqueNameId = "Overshield";

        mResourceIcon = "damageShield";
        mName = "Damage Shield";
        mDescription = "A temporary shield which can absorb " + val + " damage.";
        ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/Overshield/Overshield.prefab";
        ConditionEffectOnPlayer = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
        ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetHeadOfCharacter(), false);
        TempHp = val;
        FullShieldValue = val;
        EventManager.Instance.OnBaseClassCheckForOvershield += Instance_OnBaseClassCheckForOvershield;
    }

    public void RefreshShield()
    {
        Value = (int)FullShieldValue;
        TempHp = FullShieldValue;
        // The round counter goes back to 0 along with the full pool, and the stats UI is redrawn
        // to show it.
        CurrentRound = 0;
        mDescription = "Pool of temporary HP. " + TempHp + " remaining";
        CombatEngineTIO.Instance.UpdatePlayerStatsUI(Character);
    }

    private void Instance_OnBaseClassCheckForOvershield(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
    {
        if (characterThatTookDamage == mCharacter)
        {
            // With 30 left, a 12.4 hit removes 12 and leaves 18, adding the unrounded 12.4 to the
            // mitigated total. A 40 hit drives TempHp to -10, removes the buff and counts only the
            // 30 that was left.
            float dmg = Mathf.Round(dmgAmount);
            float initial = TempHp;
            TempHp -= dmg;
            Value = (int)TempHp;
            if (TempHp <= 0)
            {
                characterThatTookDamage.RemoveBuffByType(ResistType.OVERSHIELD);
                BaseClass.OvershieldMitigated += initial;
            }
            else
            {
                mDescription = "Pool of temporary HP. " + TempHp + " remaining";
                ConditionEffectOnPlayer = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
                ConditionEffectOnPlayer.transform.SetParent(mCharacter.StageObject.GetHeadOfCharacter(), false);
                BaseClass.OvershieldMitigated += dmgAmount;
            }



        }
    }

    public override void Shutdown()
    {
        EventManager.Instance.OnBaseClassCheckForOvershield -= Instance_OnBaseClassCheckForOvershield;
        base.Shutdown();
    }
}
