/*
 * A hazard tile that drops rocks on its cell once it is triggered. TriggerHazard registers an
 * end-of-round block with the combat engine and starts _makeRocksFall on SystemsManager, so the
 * round cannot finish while rocks are falling. The static BigRocksFalling flag is shared by every
 * instance, so only one tile plays its fall at a time and the others wait their turn. After the
 * fall, or straight away if combat has ended, the coroutine releases the block, clears the flag
 * and destroys the tile; OnDisable also releases the block.
 */
using System.Collections;
using UnityEngine;

public class FallingRocksTrapTile : HazardTileBase
{
    private ShortGuid sg = ShortGuid.Empty;

    /// <summary>
    /// Static, so it is shared by all falling-rock tiles; while it is true, every other tile's
    /// coroutine spins before starting its own fall.
    /// </summary>
    public static bool BigRocksFalling;

    public void Awake()
    {
        DestroyInNumRounds = -1;
        AlwaysUseCallbacks = true;
        TooltipName = "Falling Rocks";
        TooltipDesc = "At the end of the round, rocks will fall in this spot, damaging anyone in the way.";
        IsKnockbackIntoCandidate = true;
        FModSounds.Instance.PlayOneShot(FModEvents.SmallRocksFalling);
        // A newly spawned tile clears the shared flag, even if another tile is partway through its
        // fall.
        BigRocksFalling = false;
    }

    public override void TriggerHazard()
    {
        base.TriggerHazard();
        // Releases any block held from an earlier trigger before a new one is taken below.
        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(sg);
        if (this != null && base.gameObject != null)
        {
            sg = CombatEngineTIO.Instance.AddEndOfRoundBlock("FallingRocksDamage");
            // Runs on SystemsManager rather than on this object, so the destruction at the end of
            // the coroutine cannot stop it partway.
            SystemsManager.Instance.StartChildCoroutine(_makeRocksFall());
        }
        else
        {
            Debug.Log("Tried to do some rock hazard stuff but it was removed already");
        }
    }

    private IEnumerator _makeRocksFall()
    {
        while (BigRocksFalling)
        {
            yield return null;
        }
        // If combat ended while waiting, the damage step is skipped but the block is still
        // released and the tile destroyed.
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            BigRocksFalling = true;
            yield return null;
            FModSounds.Instance.PlayOneShot(FModEvents.LargeRocksFallingQuick);
            try
            {
                if (Anim != null)
                {
                    Anim.SetTrigger("Exit");
                }
                if (base.transform != null && GlobalPrefabs.Instance.SystemOptions.ZoomEffects)
                {
                    CameraAnimManager.Instance.AddCameraFocus(base.transform.position, 0.15f, 0.5f);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            // The extra wait only happens when zoom effects are on, giving the camera focus time
            // to finish.
            if (GlobalPrefabs.Instance.SystemOptions.ZoomEffects)
            {
                yield return new WaitForSeconds(0.65f);
            }
            try
            {
                if (OurCell != null && OurCell.Unit != null)
                {
                    // Damage scales with dungeon difficulty, with a floor of 1: difficulty 0 or 1
                    // deals 75, difficulty 3 deals 225.
                    OurCell.Unit.CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, 75 * Mathf.Max(1, TioDungeons.Instance.DungeonDifficulty));
                    // Checked again because the damage can remove the unit from the cell.
                    if (OurCell != null && OurCell.Unit != null)
                    {
                        OurCell.Unit.CharacterClass.AddDebuff(new DebuffDisabled(OurCell.Unit.CharacterClass, null, 1));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            yield return new WaitForSeconds(0.5f);
        }
        // Also reached when combat is no longer active, so the block and the shared flag are
        // always cleared before the tile goes away.
        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(sg);
        BigRocksFalling = false;
        if (base.gameObject != null)
        {
            Object.Destroy(base.gameObject);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // The combat engine is not touched during shutdown or when it no longer exists.
        if (!Boot.IsShuttingDown && CombatEngineTIO.Instance != null)
        {
            CombatEngineTIO.Instance.RemoveEndOfRoundBlock(sg);
        }
    }
}
