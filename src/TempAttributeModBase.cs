/*
 * Base for timed buffs and debuffs. It holds display text, an icon, an integer Value, an owner and
 * a secondary character, and a round limit. The main constructor subscribes to an element-cast
 * event and a start-of-turn event. The first start-of-turn event after creation enables round
 * counting and drops that subscription. ProcessEndOfTurn advances the round counter and reports
 * expiry. Shutdown runs the optional callback and removes the event hooks.
 */
using UnityEngine;

public class TempAttributeModBase
{
    public delegate void OnShutdown(TempAttributeModBase b);

    public OnShutdown OnShutdownCallback;

    protected string mResourceIcon;
    protected string mName;
    protected string mDescription;
    protected string mResourcePrefab = "";
    public string UniqueNameId = "";
    private int mValue;
    protected int mRoundsToLast;
    protected int mCurrentRound;
    public bool CanTickDown = true;
    /// <summary>
    /// Stays false until the first start-of-turn event after creation, so a mod made before any
    /// turn starts does not tick down at the next end of turn.
    /// </summary>
    bool CanIncrementRoundCounter = false;

    public virtual int Value
    {
        get { return mValue; }
        set {
            // Each set refreshes the owner's stats UI when one exists. The constructor sets Value
            // before mCharacter, so that first assignment refreshes nothing.
            mValue = value;
            if(mCharacter != null)
            {
                CombatEngineTIO.Instance.GetPlayerStatsUI(mCharacter)?.UpdateBuffDebuffInfo();
            }
        }
    }
    protected BaseClass mCharacter;
    public BaseClass Character
    {
        get { return mCharacter; }
    }
    protected BaseClass mSecondaryCharacter;
    public BaseClass SecondaryCharacter
    {
        get { return mSecondaryCharacter; }
    }
    // for most things, attributemods do not trigger when your character is locked in a turn
    // but there are some things such as the marks rest/healing that you still want to trigger if you decide to wait for turn
    public bool AlwaysDoOnTurnEvenIfWeDelayTurn = false;
    // whether this attribute mod should ignore overwatch
    public bool IgnoreAoo = false;
    public bool IgnorePartialLOS = false;

    public virtual string GetValueForDisplay()
    {
        // For example, Value 3 shows as "x3".
        return "x" + Value;
    }

    #region Triggers
    public delegate void ExtraEffectPerTick(BaseClass character, TempAttributeModBase burn);
    public event ExtraEffectPerTick TriggerExtraEffectPerTick;
    #endregion

    #region Construction

    public TempAttributeModBase()
    {
        // This constructor assigns no character and subscribes to no events.
        Debug.LogWarning("We made a temp attribute mod but didn't assign a character in the constructor");
    }

    public TempAttributeModBase(BaseClass character, BaseClass secondaryCharacter, int roundsTolast)
    {
        Value = 0;
        mCharacter = character;
        mRoundsToLast = roundsTolast;
        mSecondaryCharacter = secondaryCharacter;

        EventManager.Instance.OnCastElementTypeOnCell += OnElementCastOnCell;
        EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
    }

    private void Instance_OnStartCombatTurnEvent(BaseClass user)
    {
        // The handler unsubscribes itself, so only the first start-of-turn event counts. The user
        // argument is not checked, so any character's turn starting enables counting.
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        CanIncrementRoundCounter = true;
    }

    public virtual void Shutdown()
    {
        if (OnShutdownCallback != null)
        {
            OnShutdownCallback(this);
        }

        CanIncrementRoundCounter = true;
        // Drops all per-tick subscribers so nothing runs for this mod after Shutdown.
        TriggerExtraEffectPerTick = null;
        EventManager.Instance.OnCastElementTypeOnCell -= OnElementCastOnCell;
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;

    }
    #endregion


    #region Triggers
    protected virtual void OnElementCastOnCell(Cell cell, ElementType element)
    {

    }
    #endregion

    #region Processing

    public virtual bool ProcessNextTurn(BaseClass character)
    {
        if (TriggerExtraEffectPerTick != null)
        {
            TriggerExtraEffectPerTick(character, this);
        }

        return false;
    }

    public virtual void BeforeProcessNextTurn(BaseClass character)
    {

    }

    public virtual bool ProcessEndOfTurn()
    {
        // Worked example: with roundsToLast 2, the first counted end of turn makes mCurrentRound 1
        // and returns false; the second makes it 2 and returns true. With -1, the && stops before
        // ++, so the counter never moves. CanTickDown false also freezes it.
        if(CanTickDown && CanIncrementRoundCounter)//round counter should not tick down if no moves have been made yet
            if (mRoundsToLast != -1 && ++mCurrentRound >= mRoundsToLast)
            {
                return true;
            }

        return false;
    }

    public virtual bool OnDamageReceived(BaseClass attacker)
    {
        return false;
    }
    #endregion

    #region properties
    public string Name
    {
        get { return mName; }
    }

    public virtual string Description
    {
        get { return mDescription; }
    }

    public string ResourceIcon
    {
        get { return mResourceIcon; }
    }

    public string ResourcePrefab
    {
        get { return mResourcePrefab; }
    }

    public bool ShowValue = true;

    public int RoundsToLast
    {
        get
        {
            return mRoundsToLast;
        }
    }

    /// <summary>
    /// mCurrentRound is not reset here. Lowering the limit below the current count makes the next
    /// counted end of turn report expiry; for example, current 3 with a new limit of 2 gives 4
    /// &gt;= 2.
    /// </summary>
    public void SetRoundsToLast(int r)
    {
        mRoundsToLast = r;
    }

    public int CurrentRound
    {
        get
        {
            return mCurrentRound;
        }

        set
        {
            mCurrentRound = value;
        }
    }
    #endregion
}
