/*
 * Adds three flat modifiers for the buff's rounds: +10 Speed, +2 Move and +50 Critical Chance.
 * Each is a separate StatMod kept in its own field, because removal works per stat list and needs
 * the exact instance. Shutdown removes all three before the base shutdown.
 */
using UnityEngine;

public class BuffMotivate : BuffBase
{
    public BuffMotivate(BaseClass character, int roundsToLast) : base(character, null, roundsToLast, ResistType.NONE)
    {

        mResourceIcon = "genericBuff";
        mName = "Motivate";
        mDescription = "+10 Speed, +2 Move, +50 Critical Chance";
        mod = new StatMod(roundsToLast, 10, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod);
        mod2 = new StatMod(roundsToLast, 2, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod2);
        mod3 = new StatMod(roundsToLast, 50, 0f, null);
        character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod3);
    }

    public override void Shutdown()
    {
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, mod);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, mod2);
        mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, mod3);
        base.Shutdown();
    }

    private StatMod mod;
    private StatMod mod2;
    private StatMod mod3;
}
