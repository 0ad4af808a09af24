/*
 * True Sight can add flat crit chance and sets the partial line-of-sight and bonus-range flags.
 * With ontheHunt, it extends its own duration by one round for each kill its character makes,
 * through the death event. Shutdown removes the crit mod if one was made and unsubscribes;
 * removing a handler that was never added does nothing for C# events.
 */
using I2.Loc;
using UnityEngine;

public class BuffTrueSight : BuffBase
{
    private StatMod critMod;

    public BuffTrueSight(BaseClass character, int roundsToLast, float amount, bool bonusRange, bool ontheHunt, bool ignorePartialos) : base(character, null, roundsToLast, ResistType.NONE)
    {
        mResourceIcon = "genericBuff";

        mName = LocalizationManager.GetTranslation("tio_BuffTrueSightName");
        UniqueNameId = "TrueSight";
        mDescription = LocalizationManager.GetTranslation("tio_BuffTrueSightDescription", true, 0, true, false, null, null);
        ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/Guard/Guard.prefab";

        if (amount > 0)
        {
            // The amount is truncated, so 12.9 adds 12; an amount of zero or less adds no mod and
            // leaves critMod null.
            critMod = new StatMod(roundsToLast, (int)amount, 0f, null);
            character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, critMod);


        }
        IgnorePartialLOS = ignorePartialos;
        BonusRange = bonusRange;
        if(ontheHunt)
            EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;

    }

    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
    {
        if(Character.DidWeKill(character))
        {
            mRoundsToLast++;
        }
    }

    public override void Shutdown()
    {
        if (critMod!=null)
        {
            mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, critMod);
        }
        EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
        base.Shutdown();
    }

    public bool BonusRange;
}
