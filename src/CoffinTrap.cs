/*
 * Obstacle that shatters once when its health reaches zero and spawns an enemy on its hex. With
 * the DeadRising dungeon mod, it also breaks itself after a number of rounds taken from the mod's
 * value.
 */
using UnityEngine;

public class CoffinTrap : CombatGridObstacle
{
    [SerializeField]
    private Animator Anim;
    /// <summary>
    /// The broken flag keeps a shattered coffin from taking damage a second time.
    /// </summary>
    private bool broken = false;

    public override void OnEnable()
    {
        base.OnEnable();
        DestructionSound = FModEvents.WoodStressBreak;

        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.DeadRising))
        {
            EventManager.Instance.OnStartOfNewRound += Instance_OnStartOfNewRound;
            breakInNumRounds = (int)PartyManager.Instance.GetDungeonMod(DungeonModsEnum.DeadRising).Value;
        }
    }

    public override void OnDisable()
    {
        EventManager.Instance.OnStartOfNewRound -= Instance_OnStartOfNewRound;
        base.OnDisable();
    }

    /// <summary>
    /// Counted down once at each new round. For example, a value of 3 reaches 0 and breaks the
    /// coffin at the third round start.
    /// </summary>
    private int breakInNumRounds = 5;

    private void Instance_OnStartOfNewRound()
    {
        if (--breakInNumRounds <= 0)
        {
            TakeDamage(100, null);
        }
    }

    public override void TakeDamage(float damage, bool playSoundOnDestruction, BaseClass bc = null)
    {
        // A broken or untargetable coffin ignores all damage.
        if (IsTargettable && !broken)
        {
            Health -= damage;
            if (Health <= 0)
            {
                broken = true;
                FModSounds.Instance.PlayOneShot(DestructionSound);
                Anim.SetTrigger("Shatter");

                // The hex is detached from the coffin before the enemy is added on that spot.
                var spot = Hex;
                SetHex(null);
                // Random.Range(0,100) gives 0 to 99, so each of the two ids has a 50% chance.
                CombatEngineTIO.Instance.AddEnemyToCurrentEncounter((EnemyIds)(Random.Range(0,100) >= 50 ? 1 : 2), spot, true, new System.Collections.Generic.List<CharacterTrait>());
            }
            HpOverlay.UpdateHealth();
        }
    }
}
