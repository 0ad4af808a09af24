/*
 * Conduit channeling buff that grants knockback immunity and a flat +25 Evasion mod, both for 99
 * rounds, and also adds a separate one-round +25 Evasion generic buff. With upgrade (2,3), each
 * hit taken from a non-null attacker applies a static charge of 1 to that attacker before the base
 * handling. Shutdown removes the immunity and this buff's own Evasion mod; the generic buff
 * expires on its own.
 */
using UnityEngine;

public class BuffStormShroud : BuffBase
{
    public BuffStormShroud(BaseClass character, int roundsToLast, AbilityConduit ability) : base(character, null, roundsToLast, ResistType.NONE)
    {
        Ability = ability;
        mResourceIcon = "genericBuff";
        UniqueNameId = "stormShroud";
        mName = "Storm Shroud";
        mDescription = "+25 Evasion and Immunity to Push/Pull";
        if (Ability.CheckForUpgrade(2, 3))
        {
            mDescription += ". Taking damage applies Static Charge to attacker.";
        }
        immunity = character.AddTempImmunity(ResistType.KNOCKBACK, 99);
        character.AddBuff(new BuffGenericStatMod(character, null, 1, 25, "Storm Shroud", "+25 Evasion and Immune to Push/Pull while channeling Conduit", CharacterEnums.CharacterSubStats.EVA, false));
        mod = new StatMod(99, 25, 0f, character);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod);
    }

    public override void Shutdown()
    {
        
        mCharacter.RemoveTempImmunity(immunity);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod);
        base.Shutdown();
    }

    public override bool OnDamageReceived(BaseClass attacker)
    {
        if (attacker != null)
        {
            if (Ability.CheckForUpgrade(2, 3))
            {
                attacker.ApplyStaticCharge(true, 1);
            }
        }
        return base.OnDamageReceived(attacker);
    }

    private TempResist immunity;
    private StatMod mod;
    private AbilityConduit Ability;
}
