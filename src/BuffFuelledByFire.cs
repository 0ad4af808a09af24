/*
 * Raises Power by 5% per Pyrolancer passive count, read once at construction, and removes the
 * modifier in Shutdown.
 */
using I2.Loc;
using UnityEngine;

public class BuffFuelledByFire : BuffBase
{
    private StatMod mod;

    public BuffFuelledByFire(BaseClass character) : base(character, null, 9999, ResistType.NONE)
    {
        mName = "Fuelled By Fire";
        mResourceIcon = "fuelledByFire";
        UniqueNameId = "fuelledByFire";
        if (Character is Pyrolancer)
        {
            Value = (int)(Character as Pyrolancer).GetPassiveCount();    
        }
            

        // For a count of 3 this is 3 × 5 = 15, so the multiplier is 1.15 and the text reads "+15%
        // Power"; for a non-Pyrolancer, Value keeps whatever the base left.
        float bonusPower = ((float)Value * 5);
        mod = new StatMod(999, 0, 1.0f + (((float)bonusPower) * .01f),character);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);
        mDescription = "+" + bonusPower + "% Power (From Pyrolancer's Passive for standing next to fire or burning targets)";
    }

    public override void Shutdown()
    {
        Character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, mod);

        base.Shutdown();
    }
}
