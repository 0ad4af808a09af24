/*
 * Blade trap tile that never expires. At the end of each round it drops on whoever stands on its
 * cell, dealing crushing damage and disabling them, and then destroys itself. Each end-of-turn
 * event checks whether the turn order has reached the last person of the round; if so, the tile
 * blocks the end of the round and starts the attack. A static flag makes blades attack one after
 * another, and the block is lifted after the attack or when the tile is disabled.
 */
using UnityEngine;

public class SpectralBladeTileTrap : EffectedTile
{
    public override EffectedTileType TileType => EffectedTileType.SpectralBlade;

    /// <summary>
    /// Shared by all blades; holdsAttackingFlag records whether this instance is the one that set
    /// it.
    /// </summary>
    public static bool SpectralBladesAttacking;
    private TurnOrderUI TurnorderUi;
    public void Awake()
    {
        base.DestroyInNumRounds = -1;
        base.AlwaysUseCallbacks = true;
        base.TooltipName = "Spectral Blade";
        base.TooltipDesc = "At the end of every round they will attack every member of your team adjacent to it.";
        TurnorderUi = GameObject.FindGameObjectWithTag("TurnOrder").GetComponent<TurnOrderUI>();
        IsKnockbackIntoCandidate = true;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.AddEndOfTurnCombatListener(_endOfTurn);
    }

    private void _endOfTurn(BaseClass bc)
    {
        if(TurnorderUi.AreWeOnTheLastPersonForThisRound())
        {
            sg = CombatEngineTIO.Instance.AddEndOfRoundBlock("SpectralBladeAttacking", -1f);
            StartCoroutine(_doAttack());
        }
    }

    private ShortGuid sg = ShortGuid.Empty;
    private bool holdsAttackingFlag;

    private System.Collections.IEnumerator _doAttack()
    {
        //Queue it up
        while(SpectralBladesAttacking)
        {
            // Waits one frame at a time until no other blade is attacking.
            yield return null;
        }

        if(CombatEngineTIO.Instance.IsCombatActive)
        {
            SpectralBladesAttacking = true;
            holdsAttackingFlag = true;
            //Start attack
            FModSounds.Instance.PlayOneShot(FModEvents.LargeRocksFallingQuick);
            Anim.SetTrigger("Exit");

            CameraAnimManager.Instance.AddCameraFocus(transform.position, 0.15f, 1f);

            yield return new WaitForSeconds(0.65f);

            if(OurCell != null && OurCell.Unit != null)
            {
                // Damage is 75 times the dungeon difficulty, with the difficulty floored at 1;
                // difficulty 3 gives 225 and difficulty 0 gives 75.
                OurCell.Unit.CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, 75 * Mathf.Max(1, TioDungeons.Instance.DungeonDifficulty), null, false, false, true, false, true, true, false);

                if(OurCell.Unit != null) //This could still kill them off, I guess
                {
                    OurCell.Unit.CharacterClass.AddDebuff(new DebuffDisabled(OurCell.Unit.CharacterClass, null, 1));
                }
            }
            yield return new WaitForSeconds(1.15f);
            CombatEngineTIO.Instance.RemoveEndOfRoundBlock(sg);
        }

        SpectralBladesAttacking = false;
        holdsAttackingFlag = false;
        // Runs even when combat has ended, so the tile is removed either way.
        Destroy(gameObject);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.RemoveEndOfTurnCombatListener(_endOfTurn);

        // Releases the shared flag only if this blade owns it, so a flag set by another blade is
        // left alone.
        if(holdsAttackingFlag)
        {
            SpectralBladesAttacking = false;
            holdsAttackingFlag = false;
        }

        if(!Boot.IsShuttingDown)
        {
            CombatEngineTIO.Instance.RemoveEndOfRoundBlock(sg);
        }
    }
}
