/*
 * Makes a hex on the combat grid hold an obstacle that can block the cell, take damage and fade
 * out. SetHex links the obstacle and its hex both ways and, for targettable obstacles, builds a
 * hover healthbar on the tagged canvas. TakeDamage lowers Health and, at zero or below, unlinks
 * the hex and removes this component. Handlers registered in OnEnable drive hover display,
 * cell-entry callbacks and self-destruction. The obstacle sits in the combat engine's
 * CombatObstacles list while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatGridObstacle : TioStageObject
{
    public delegate void OnEnterObstacleCellCallback(Cell cell, BaseClass obj, CombatGridObstacle cgo);
    public OnEnterObstacleCellCallback OnEnterCellCallback;
    public BoxCollider2D collider2D;
    public float Width;
    public float Health = 1;
    public int StartingHp = 1;
    public MyHexagon Hex;
    public bool IsTargettable = false;
    public bool RequireTargetingBeAdjacent = false;
    protected ObstacleHealthbarOverlay HpOverlay;
    public int SelfDestructInNumRounds = -1;
	public BaseClass SelfDestructOnPlayerDeath;
    public SizeID KnockIntoDamageAmount = SizeID.Medium;
    public ResistType KnockIntoDamageType = ResistType.CRUSHING;
    public FModEvents DestructionSound = FModEvents.ObstacleDestruction;
    public bool CenterOnHex = false;
    public bool IsHole = false;
    public bool BounceOutOfHole = false;
    public bool AiIsPrimeKnockbackIntoTarget;
    public int BounceOfHexFreezeForXRounds;

    public MyHexagon GetHex()
    {
        return Hex;
    }

    //METHOD: Sets the health value of the obstacle (triggered via the obstacle setup script)
    public void SetHealth(int hp)
    {
        Health = hp;
        StartingHp = hp;
        if (HpOverlay != null)
        {
            HpOverlay.UpdateHealth();
        }
    }

    private void DestroyHpOverlay()
    {
        if (HpOverlay != null)
        {
            Destroy(HpOverlay.gameObject);
        }
    }

    //METHOD: Sets the cell that the obstacle is within
    public void SetHex(MyHexagon h)
    {
        // Clears any overlay from an earlier hex before a new one may be built.
        DestroyHpOverlay();

        // The old hex is returned to a free state: no occupant, no obstacle, targettable again and
        // active.
        if (Hex != null)
        {
            Hex.SetOccupiedObject(null);
            Hex.Obstacle = null;
            Hex.ForceUntargettable = false;
            Hex.gameObject.SetActive(true);
        }
        Hex = h;
        if (Hex != null)
        {
            Hex.Obstacle = this;
            Hex.SetOccupiedObject(this);
            if (CenterOnHex)
            {
                transform.position = Hex.transform.position;
            }
            // Non-targettable obstacles hide their hex entirely so it can't be picked. Targettable
            // ones get a healthbar overlay that starts hidden until hover or damage.
            if (!IsTargettable)
            {
                Hex.ForceUntargettable = true;
                Hex.gameObject.SetActive(false);
            }
            else
            {
                GameObject go = Instantiate(GlobalPrefabs.Instance.ObstacleHealthbar, GameObject.FindGameObjectWithTag("Canvas").transform);
                HpOverlay = go.GetComponent<ObstacleHealthbarOverlay>();
                HpOverlay.SetObstacle(this);
                HpOverlay.gameObject.SetActive(false);
            }
        }
    }

    public virtual void OnEnable()
    {
        // Overwrites the inspector's destruction sound with the Count member on each enable.
        DestructionSound = FModEvents.Count;
        
        EventManager.Instance.OnCombatEnd += OnCombatEnd;
        // Requires CombatEngineTIO.Instance to exist when enabling; OnDisable removes the entry
        // again.
        CombatEngineTIO.Instance.CombatObstacles.Add(this);
        EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
        EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnMouseOverCombatCell += Instance_OnMouseOverCombatCell;
        EventManager.Instance.OnMouseExitCombatCell += Instance_OnMouseExitCombatCell;

        AiIsPrimeKnockbackIntoTarget = IsHole;
        // Casting truncates, so a Health of 2.7 gives a StartingHp of 2.
        StartingHp = (int)Health;
    }

    public Transform HealthbarAnchor;
    /// <summary>
    /// The anchor's localPosition is added to this object's position as a plain offset. With no
    /// anchor, the bar sits 50 units up, so (100, 0, 0) gives (100, 50, 0).
    /// </summary>
    public Vector3 GetHealthbarPosition()
    {
        if (HealthbarAnchor != null)
        {
            return transform.position + HealthbarAnchor.localPosition;
        }
        return transform.position + new Vector3(0, 50f, 0);
    }


    /// <summary>
    /// Once the obstacle is damaged the bar stays visible, because it is only hidden while Health
    /// still equals StartingHp.
    /// </summary>
    private void Instance_OnMouseExitCombatCell(Cell cell)
    {
        if (Hex == cell)
        {
            if (HpOverlay != null)
            {
                if (StartingHp == Health)
                {
                    HpOverlay.gameObject.SetActive(false);
                }
            }
        }
    }

    private void Instance_OnMouseOverCombatCell(Cell cell)
    {
        if (Hex == cell)
        {
            if (HpOverlay != null)
            {
                HpOverlay.gameObject.SetActive(true);
            }
        }
    }

    private void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass obj)
    {
        if (Hex == cell)
        {
            if (OnEnterCellCallback != null)
            {
                OnEnterCellCallback(cell, obj, this);
            }
        }
    }

    /// <summary>
    /// Self-destruction deals 100000 damage with no attacker, so it follows TakeDamage's rules. It
    /// has no effect on a non-targettable obstacle or on one that requires an adjacent attacker.
    /// </summary>
    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell c)
    {
        if (SelfDestructOnPlayerDeath != null)
        {
            if (character == SelfDestructOnPlayerDeath)
            {
                TakeDamage(100000);
            }
        }
    }

    /// <summary>
    /// This uses the same post-decrement countdown: a value of 1 fires on the second counted turn
    /// start, then becomes -1 and counting stops. When a character is linked, only that character's
    /// turns count.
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
                        TakeDamage(100000);
                    }
                }
            }
            else
            {
                if (SelfDestructInNumRounds-- == 0)
                {
                    TakeDamage(100000);
                }
            }
        }
    }

    /// <summary>
    /// The obstacle leaves the engine list and clears its hex link only while the combat engine
    /// still exists; the overlay is destroyed either way.
    /// </summary>
    public virtual void OnDisable()
    {
        EventManager.Instance.OnCombatEnd -= OnCombatEnd;
        EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnMouseOverCombatCell -= Instance_OnMouseOverCombatCell;
        EventManager.Instance.OnMouseExitCombatCell -= Instance_OnMouseExitCombatCell;

        if (CombatEngineTIO.Instance != null)
        {
            CombatEngineTIO.Instance.CombatObstacles.Remove(this);
            OnCombatEnd(EndOfCombatReason.VICTORY);
        }
        
        DestroyHpOverlay();
    }

    /// <summary>
    /// Forwards with playSoundOnDestruction set to true.
    /// </summary>
    public void TakeDamage(float damage, BaseClass attacker = null)
    {
        TakeDamage(damage, true, attacker);
    }

    /// <summary>
    /// Damage applies only to targettable obstacles. When adjacency is required, it applies only
    /// from an attacker whose cell lists this hex among its valid neighbours. Every accepted hit
    /// plays the stab sound and shows the healthbar.
    /// </summary>
    public virtual void TakeDamage(float damage, bool playSoundOnDestruction, BaseClass attacker = null)
    {
        if (IsTargettable)
        {
            if (!RequireTargetingBeAdjacent || ((attacker != null) && attacker.StageObject.Cell.GetValidCellNeighbours().Contains(Hex)))
            {
                FModSounds.Instance.PlayOneShot(FModEvents.StabGround);
                Health -= damage;

                // Destruction runs in order: play the sound, free the hex through SetHex(null),
                // trigger the Exit animation, then destroy this component. The GameObject itself
                // is not destroyed here.
                if (Health <= 0)
                {
                    FModSounds.Instance.PlayOneShot(DestructionSound);
                    SetHex(null);
                    try
                    {
                        Animator anim = GetComponent<Animator>();
                        if (anim == null) anim = GetComponentInChildren<Animator>();

                        if (anim != null)
                        {
                            anim.SetTrigger("Exit");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.Log("Tried to remove a grid obstacle twice most likey here " + ex.Message); 
                    }
                    try
                    {
                        Destroy(this);
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("I'm here!");
                    }
                    
                }
                else
                {
                    // Hits the obstacle survives flash the first SpriteRenderer found on this
                    // object or its children.
                    SpriteRenderer sr = GetComponent<SpriteRenderer>();
                    if (sr == null) sr = GetComponentInChildren<SpriteRenderer>();
                    if (sr != null)
                    {
                        GlobalPrefabs.Instance.FlashDamage(sr);
                    }
                }

                if (HpOverlay != null)
                {
                    HpOverlay.UpdateHealth();
                    HpOverlay.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Clears only the obstacle link in both directions; the hex's occupant and untargettable state
    /// stay as SetHex left them.
    /// </summary>
    public void OnCombatEnd(EndOfCombatReason reason)
    {
        if (Hex != null)
        {
            Hex.Obstacle = null;
            Hex = null;
        }
    }

}
