/*
 * Applies Renewing Melody effects by upgrade. With (0,0) it adds flat +10 Speed and +1 Move mods
 * lasting one round; with (2,0) it heals its character for 15% of the damage its attacks deal. The
 * heal runs from a global damage event filtered by caster, so any target the character hits
 * counts. Shutdown unsubscribes and removes both stat mods.
 */
using I2.Loc;
using UnityEngine;

public class BuffRenewingMelody : BuffBase
{
    public BuffRenewingMelody(BaseClass character, int roundsToLast, AbilityRenewingMelody ability) : base(character, null, roundsToLast, ResistType.NONE)
    {
        Ability = ability;
        mResourceIcon = "genericBuff";
        mName = "Renewing Melody";
        mDescription = "";
        if(ability.CheckForUpgrade(0,0))
        {
            mDescription += "+10 Speed\n+1 Move\n";
            mod1 = new StatMod(1, 10, 0f, character);
            mod2 = new StatMod(1, 1, 0f, character);
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod1);
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod2);
        }
        if (ability.CheckForUpgrade(2, 0))
        {
            mDescription += "15% Life Leech";
        }

        EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
    }

    private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
    {
        // Damage with no source skill is ignored.
        if(attack != null)
        {
            if (attack.Caster == Character)
            {
                if (Ability.CheckForUpgrade(2, 0))
                {
                    // A 33 damage hit heals 33 × 0.15 = 4.95, which rounds to 5.
                    attack.Caster.HealSelf(Mathf.RoundToInt(dmgAmount * .15f), true, true);
                }
            }
        }
    }

    public override void Shutdown()
    {
        EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod1);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod2);

        base.Shutdown();
    }

    private StatMod mod1;
    private StatMod mod2;
    private AbilityRenewingMelody Ability;
}
