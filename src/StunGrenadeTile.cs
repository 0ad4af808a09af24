/*
 * Grenade tile that counts down one step at the start of each combat turn. When the count reaches
 * zero, it disables every neighbouring character and its own occupant for one turn, then shuts
 * down. The tooltip is rewritten after every step to show the remaining count.
 */
using System.Collections.Generic;
using UnityEngine;

internal class StunGrenadeTile : EffectedTile
{
    private int DestroyInTurns = 5;
    public override EffectedTileType TileType => EffectedTileType.StunGrenade;

    public override void Awake()
    {
        base.Awake();
        DestroyInTurns = 5;
        base.AlwaysUseCallbacks = true;
        OnStartCombatTurn = _OnCharacterTurn;
        UpdateTooltips();
    }

    private void UpdateTooltips()
    {
        TooltipName = "Stun Grenade";

        // Singular wording is used when one turn remains.
        if(DestroyInTurns == 1)
        {
            TooltipDesc = $"The grenade will explode and all adjacent characters will be stunned in 1 turn.";
        }
        else
        {
            TooltipDesc = $"The grenade will explode and all adjacent characters will be stunned in {DestroyInTurns} turns.";
        }
    }

    public void _OnCharacterTurn(BaseClass character)
    {
        // Starting from 5, the fourth turn leaves 1 and the fifth turn makes it explode.
        if(--DestroyInTurns <= 0)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.BountyHunterSubdueBomb);
            var neighbours = new List<BaseClass>();
            foreach(var c in OurCell.GetValidCellNeighboursWithUnits())
            {
                c.Unit.CharacterClass.AddDebuff(new DebuffDisabled(c.Unit.CharacterClass, null, 1));
                neighbours.Add(c.Unit.CharacterClass);
                
            }

            //Add to ourselves
            if(OurCell.Unit != null)
            {
                OurCell.Unit.CharacterClass.AddDebuff(new DebuffDisabled(OurCell.Unit.CharacterClass, null, 1));
                neighbours.Add(OurCell.Unit.CharacterClass);
            }

            // If the character whose turn is starting was caught, that turn is skipped at once.
            if(neighbours.Contains(character))
            {
                CombatEngineTIO.Instance.GoToNextTurn(character, 0);
            }

            Shutdown();
        }

        UpdateTooltips();
    }
}
