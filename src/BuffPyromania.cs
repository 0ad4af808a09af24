/*
 * Shows the Pyromania condition for a fire damage mod that the caller passes in. The constructor
 * does not add that mod, but Shutdown removes it, so this buff owns its removal. When
 * killCritRefresh is true, a crit landed by this character or a kill it made calls RefreshShields
 * on it. Both event handlers are global and filtered by character, and Shutdown unsubscribes them.
 */
using I2.Loc;
using UnityEngine;

public class BuffPyromania : BuffBase
{
    public BuffPyromania(BaseClass character, OnDamageMod dmgMod, int roundsToLast, bool killCritRefresh) : base(character, null, roundsToLast, ResistType.NONE)
    {
        val = dmgMod.Value;
        length = roundsToLast;
        mResourceIcon = "pyromania";
        mName = "Pyromania";
        mDescription = "Adds burn to attack";
        FireDmgMod = dmgMod;
        KillOrCritRefresh = killCritRefresh;
        EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
        EventManager.Instance.OnJustGotACritEvent += Instance_OnJustGotACritEvent;
    }

    private void Instance_OnJustGotACritEvent(BaseClass characterThatTookDamage, BaseSkill attack)
    {
        if (KillOrCritRefresh)
        {
            // Only the caster side decides this; the crit victim just has to be non-null.
            if (characterThatTookDamage != null && Character == attack.Caster)
            {
                Character.RefreshShields();
            }
        }
    }

    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
    {
        if (KillOrCritRefresh)
        {
            if (mCharacter.DidWeKill(character))
            {
                Character.RefreshShields();
            }
        }
    }

    public override void Shutdown()
    {
        EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
        EventManager.Instance.OnJustGotACritEvent -= Instance_OnJustGotACritEvent;
        if (Character != null && FireDmgMod != null)
            Character.RemoveOnDamageMod(FireDmgMod);
        base.Shutdown();
    }

    private int val;
    private int length;
    private OnDamageMod FireDmgMod;
    private bool KillOrCritRefresh;
}
