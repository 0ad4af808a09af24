/*
 * Single-use trap tile. The first character to enter takes 50 piercing damage and a two-turn
 * restrain, and then the tile shuts down.
 */
using UnityEngine;

internal class TrapTile : EffectedTile
{
    public float DamageDealt = 50;

    /// <summary>
    /// Cleared on the first trigger, so repeat enter callbacks before shutdown do nothing.
    /// </summary>
    private bool CanTrigger = true;

    public override void Awake()
    {
        base.Awake();
        IsKnockbackIntoCandidate = true;
        OnEnterCell = TriggerTrap;
        UpdateTooltips();
    }

    private void TriggerTrap(BaseClass character)
    {
        if(CanTrigger)
        {
            CanTrigger = false;
            FModSounds.Instance.PlayOneShot(FModEvents.TrapClose);
            character.TakeDamage(null, null, ResistType.PIERCING, DamageDealt, null, false, false, true, false, false, true, false);
            character.AddDebuff(new DebuffRestrain(character, null, 2));
            //Move to where it happens if it's their turn, otherwise just bump into it
            if(CombatEngineTIO.Instance.GetCurrentCharactersTurn() == character)
            {
                character.EndCurrentTurnAsap = true;
                character.StageObject.MoveToNewLocationGradually(OurCell, 0f, false, false, 0);
            }
            Shutdown();
        }
    }

    private void UpdateTooltips()
    {
        TooltipName = "Trap";
        TooltipDesc = $"Entering this tile will trigger the trap; dealing damage and rooting the target for 1 round.";
    }
}
