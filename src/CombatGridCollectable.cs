/*
 * Places a one-shot pickup on a combat hex that reacts to combat events from the shared
 * EventManager. It subscribes in OnEnable and unsubscribes in OnDisable. When a character enters
 * its hex, it plays the collect sound, starts the Exit animation and passes the cell, the
 * character and this object to OnEnterCellCallback. A linked character's death, or a round
 * countdown reaching zero, starts the same animation without sound. Combat end destroys the whole
 * GameObject.
 */
using UnityEngine;

public class CombatGridCollectable : TioStageObject
{
    public delegate void OnEnterObstacleCellCallback(Cell cell, BaseClass obj, CombatGridCollectable cgo);
    public OnEnterObstacleCellCallback OnEnterCellCallback;
    private MyHexagon Hex;
    public int SelfDestructInNumRounds = -1;
	public BaseClass SelfDestructOnPlayerDeath;

    public FModEvents OnCollectSound = FModEvents.Count;

    public MyHexagon GetHex()
    {
        return Hex;
    }

    public void SetHex(MyHexagon h)
    {
        Hex = h;
    }

    public void OnEnable()
    {

        EventManager.Instance.OnCombatEnd += OnCombatEnd;
        EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
        EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
    }

    /// <summary>
    /// Nothing happens unless a callback is assigned. The pickup is consumed before the callback
    /// runs, so the callback sees it already exiting.
    /// </summary>
    private void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass obj)
    {
        if (Hex == cell)
        {
            if (OnEnterCellCallback != null)
            {
                Consume(true);
                OnEnterCellCallback(cell, obj, this);
            }
        }
    }

    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell c)
    {
        if (SelfDestructOnPlayerDeath != null)
        {
            if (character == SelfDestructOnPlayerDeath)
            {
                Consume(false);
            }
        }
    }

    /// <summary>
    /// This is a post-decrement countdown, and -1 disables it. With 2, the pickup is consumed on
    /// the third counted turn start (2, 1, then 0). The value then drops to -1, which stops further
    /// counting. When a character is linked, only that character's turns count.
    /// </summary>
    private void Instance_OnStartCombatTurnEvent(BaseClass user)
    {
        if (SelfDestructInNumRounds != -1)
        {
            if (SelfDestructOnPlayerDeath != null)
            {
                if (SelfDestructOnPlayerDeath == user)
                {
                    if (SelfDestructInNumRounds-- == 0)
                    {
                        Consume(false);
                    }
                }
            }
            else
            {
                if (SelfDestructInNumRounds-- == 0)
                {
                    Consume(false);
                }
            }
        }
    }

    public void OnDisable()
    {
        EventManager.Instance.OnCombatEnd -= OnCombatEnd;
        EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;

        if (enabled && CombatEngineTIO.Instance != null)
        {
            OnCombatEnd(EndOfCombatReason.VICTORY);
        }
    }

    /// <summary>
    /// Consume only plays the sound and triggers the Exit animation; it neither destroys the object
    /// nor clears its hex.
    /// </summary>
    private void Consume(bool wasCollected)
    {

        if (wasCollected)
        {
            FModSounds.Instance.PlayOneShot(OnCollectSound);
        }
        
        Animator anim = GetComponent<Animator>();
        if (anim == null) anim = GetComponentInChildren<Animator>();

        if (anim != null)
        {
            anim.SetTrigger("Exit");
        }        
    }    

    public void OnCombatEnd(EndOfCombatReason reason)
    {
        Destroy(this.gameObject);
    }

}
