/*
 * Arrow trap that, when triggered, holds the end of the round, plays the volley and damages
 * whoever stands on its cell, then destroys itself. It sets the static
 * FallingRocksTrapTile.BigRocksFalling flag while the volley runs and clears it afterward. Its
 * end-of-round block key is kept in sg so OnDisable can release it if the object goes early.
 */
using System;
using System.Collections;
using UnityEngine;

public class FallingArrowTrapTile : HazardTileBase
{
    public void Awake()
    {
        this.DestroyInNumRounds = -1;
        // Callbacks fire for all cells rather than only this one.
        this.AlwaysUseCallbacks = true;
        this.TooltipName = "Rain of Arrows";
        this.TooltipDesc = "At the end of the round, arrows will rain from the sky damaging anyone in the way.";
        this.IsKnockbackIntoCandidate = true;
        FallingRocksTrapTile.BigRocksFalling = false;
        FModSounds.Instance.PlayOneShot(FModEvents.BowPull);
    }

    public override void TriggerHazard()
    {
        base.TriggerHazard();
        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.sg);
        // Unity's overloaded null check is false for a destroyed component, so a trap already
        // removed skips the volley.
        if (this != null && base.gameObject != null)
        {
            this.sg = CombatEngineTIO.Instance.AddEndOfRoundBlock("ArrowsFalling", -1f);
            // The coroutine runs on SystemsManager rather than on this component.
            SystemsManager.Instance.StartChildCoroutine(this._makeArrowsFall());
            return;
        }
        Debug.Log("Tried to do some arrow hazard stuff but it was removed already");
    }

    private IEnumerator _makeArrowsFall()
    {
        // With combat over, the volley is skipped, but the block, flag and object are still
        // cleaned up.
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            FallingRocksTrapTile.BigRocksFalling = true;
            yield return null;
            FModSounds.Instance.PlayOneShot(FModEvents.ArrowReleased);
            yield return new WaitForSeconds(0.5f);
            try
            {
                if (this.Anim != null)
                {
                    this.Anim.SetTrigger("Exit");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            yield return new WaitForSeconds(0.7f);
            try
            {
                if (this.OurCell != null && this.OurCell.Unit != null)
                {
                    // Damage scales with dungeon difficulty, floored at 1: difficulty 0 or 1 deals
                    // 75, and difficulty 3 deals 225.
                    this.OurCell.Unit.CharacterClass.TakeDamage(null, null, ResistType.PIERCING, (float)(75 * Mathf.Max(1, TioDungeons.Instance.DungeonDifficulty)), null, false, false, true, false, true, true, false);
                }
            }
            catch (Exception ex2)
            {
                Debug.LogError(ex2.Message);
            }
            yield return new WaitForSeconds(1f);
        }
        // The block is released here on both paths, so the round can advance after the volley.
        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.sg);
        FallingRocksTrapTile.BigRocksFalling = false;
        if (this.gameObject != null)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        yield break;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (!Boot.IsShuttingDown && CombatEngineTIO.Instance != null)
        {
            // The block is also released if the trap is disabled mid-volley.
            CombatEngineTIO.Instance.RemoveEndOfRoundBlock(this.sg);
        }
    }

    private ShortGuid sg = ShortGuid.Empty;
}
