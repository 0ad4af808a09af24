/*
 * An obstacle that takes damage until its health reaches zero, then shatters once: it plays its
 * sound and animation, runs the OnShatter hook and detaches from its hex.
 */
using UnityEngine;

public class GenericShatterObstacle : CombatGridObstacle
{
    private bool broken;

    [SerializeField]
    private Animator Anim;

    public override void TakeDamage(float damage, bool playSoundOnDestruction, BaseClass bc = null)
    {
        if (IsTargettable)
        {
            // The broken flag keeps the shatter sequence from running again on later hits; the
            // health overlay still refreshes.
            if (!broken)
            {
                Health -= damage;
                if (Health <= 0f)
                {
                    broken = true;
                    OnShatter();
                    FModSounds.Instance.PlayOneShot(DestructionSound);
                    Anim.SetTrigger("Shatter");
                    // Detaching from the hex clears the cell so units can use it after the
                    // shatter.
                    SetHex(null);
                }
            }
            HpOverlay.UpdateHealth();
        }
    }

    public virtual void OnShatter()
    {
    }
}
