/*
 * Builds the Hone buff from the ability's upgrade choices. It always adds one on-damage mod, bleed
 * by default or sleep with upgrade (2,0), and may add a crit-chance mod, a weaken-on-crit mod, a
 * defense-ignore flag and a separate speed buff. A global death handler may give back one Hone use
 * after a kill. Shutdown removes the crit mod, both damage mods and the handler.
 */
using I2.Loc;
using System;
using UnityEngine;

public class BuffHone : BuffBase
{
    public BuffHone(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, AbilityHone hone) : base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
    {
        honeAbility = hone;
        mResourceIcon = "hone";
        UniqueNameId = "Hone";

        huntress = character;
        mName = LocalizationManager.GetTranslation("tio_BuffHoneName");

        // Deft Hands is added as its own buff with a flat +5 Speed for the same rounds, so it
        // expires on its own timer and this Shutdown does not remove it.
        if (hone.CheckForUpgrade(1, 1))
        {
            character.AddBuff(new BuffGenericStatMod(Character, null, roundsToLast, 5f, "Deft Hands", "Speed +5", CharacterEnums.CharacterSubStats.SPD, false, "genericBuff", ""));
        }

        // Without upgrade (2,0), hits inflict bleed with value 99; with it, they inflict sleep
        // with value 1. Exactly one of the two ends up in dmgMod.
        if (!hone.CheckForUpgrade(2, 0))
        {
            mDescription = LocalizationManager.GetTranslation("tio_BuffHoneDescription");

            dmgMod = new OnDamageMod(character, character, roundsToLast, false, OnDamageModTypes.BLEED_FOR_X_ROUNDS, 99, "");
            character.AddDamageMod(dmgMod);
        }
        else
        {
            mDescription = LocalizationManager.GetTranslation("tio_BuffHoneDescriptionSleepUpgrade");

            dmgMod = new OnDamageMod(character, character, roundsToLast, false, OnDamageModTypes.SLEEP_FOR_X_ROUNDS, 1, "");
            character.AddDamageMod(dmgMod);
        }

        if (hone.CheckForUpgrade(0, 1))
        {
            // With upgrade (1,2), crit chance rises by a flat 20, otherwise by 15; the returned
            // StatMod is kept so Shutdown can remove it.
            if (hone.CheckForUpgrade(1, 2))
            {
                mDescription += LocalizationManager.GetTranslation("tio_BuffHoneAddCrit");
                statMod = character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, new StatMod(roundsToLast, 20, 0f, null));
            }
            else
            {
                mDescription += LocalizationManager.GetTranslation("tio_BuffHoneAddCrit2");
                statMod = character.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, new StatMod(roundsToLast, 15, 0f, null));
            }
        }
        // This is kept in dmgMod2, so the bleed or sleep mod in dmgMod stays tracked and Shutdown
        // removes both.
        if (hone.CheckForUpgrade(2, 2))
        {
            mDescription += LocalizationManager.GetTranslation("tio_BuffHoneAddWeakenOnCrit");
            dmgMod2 = new OnDamageMod(character, character, roundsToLast, true, OnDamageModTypes.WEAKEN_FOR_X_ROUNDS, 2, "");
            character.AddDamageMod(dmgMod2);
        }

        if (hone.CheckForUpgrade(2, 3))
        {
            IgnoreDefSometimes = true;
        }

        EventManager.Instance.OnCharacterDiedEvent += new EventManager.CharacterDiedEvent(Instance_OnCharacterDiedEvent);
    }

    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
    {
        if (Character.DidWeKill(character) && huntress != null)
        {
            // Random.Range with integer bounds returns 0 to 99, so <= 25 passes on 26 of 100
            // values. A success clears CanRestoreUseInCombat, which limits this to one restored
            // use until that flag is set again.
            if (honeAbility.CheckForUpgrade(3, 1) && honeAbility.CanRestoreUseInCombat && UnityEngine.Random.Range(0, 100) <= 25)//tier4, resotre charge on kill
            {
                huntress.AddStatusText("Hone charge restored");
                honeAbility.CanRestoreUseInCombat = false;
                honeAbility.UpgradeData.GiveNumUses(1);
            }
        }
    }

    public override void Shutdown()
    {

        if (honeAbility.CheckForUpgrade(0, 1))
        {
            mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, statMod);
        }
        if (dmgMod != null)
            Character.RemoveOnDamageMod(dmgMod);
        if (dmgMod2 != null)
            Character.RemoveOnDamageMod(dmgMod2);
        // Unsubscribing with a newly built delegate works because delegates compare equal when
        // their target and method match.
        EventManager.Instance.OnCharacterDiedEvent -= new EventManager.CharacterDiedEvent(Instance_OnCharacterDiedEvent);
        base.Shutdown();
    }

    private OnDamageMod dmgMod;
    private OnDamageMod dmgMod2;
    private StatMod statMod;
    private StatMod statMod2;
    private AbilityHone honeAbility;
    public BaseClass huntress;
    public bool IgnoreDefSometimes;
}
