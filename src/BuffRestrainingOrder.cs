/*
 * Adds +2 flat Move and +20 flat Evasion, using text from the localization tables. The two mods
 * get different durations, roundsToLast for Move and 1 for Evasion. Shutdown removes both
 * instances from their stat lists before the base shutdown.
 */
using I2.Loc;
using UnityEngine;

public class BuffRestrainingOrder : BuffBase
{
    public BuffRestrainingOrder(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = "genericBuff";
        mName = LocalizationManager.GetTranslation("tio_BuffRestrainingOrderName");
        mDescription = LocalizationManager.GetTranslation("tio_BuffRestrainingOrderDescription");
        mod = new StatMod(roundsToLast, 2, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod);

        mod2 = new StatMod(1, 20, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod2);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod);

        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, mod2);
        base.Shutdown();
    }

    private StatMod mod;
    private StatMod mod2;
}
