/*
 * Makes the holder spend its turn attacking the character who applied the taunt (the secondary
 * character). On each processed turn, the debuff removes taunts if that character is null or dead.
 * Otherwise, when the holder can taunt-attack and is not knocked down, it forces the holder's
 * default attack on them. The constructor subscribes to the cell-entry event and Shutdown
 * unsubscribes. Whenever either party enters a cell that leaves them not adjacent, the taunt is
 * removed.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

// TAUNT means the character is forced to attack the character who cast the taunt debuff
public class DebuffTaunt : DebuffBase 
{
    public DebuffTaunt(BaseClass character, BaseClass secondaryCharacter, int roundsTolast) : base(character, secondaryCharacter, roundsTolast, ResistType.TAUNT)
    {
        UniqueNameId = "taunted";
        mResourceIcon = "taunted";
        mName = Resist.GetNameFromEnum(ResistType.TAUNT);
        mDescription = Resist.GetDescriptionFromEnum(ResistType.TAUNT);
        ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/tauntFX.prefab";
        IconClassName = "debufftaunt";
        // An interrupt clears taunt, charm, sleep and fear conditions.
        ConditionsToRemoveOnInterrupt = new List<ResistType>() { ResistType.TAUNT, ResistType.CHARM, ResistType.SLEEP, ResistType.FEAR };
        InterruptChannels = true;
        AlwaysDoOnTurnEvenIfWeDelayTurn = true;
        // Paired with the unsubscribe in Shutdown. If that unsubscribe were skipped, the handler
        // would keep firing after the debuff ends.
        EventManager.Instance.OnEnterCombatCellEvent += OnEnterCombatCell;

        // Sets AttackDisabled to true on this debuff.
        AttackDisabled = true;
    }

    public override void Shutdown()
    {
        EventManager.Instance.OnEnterCombatCellEvent -= OnEnterCombatCell;
        base.Shutdown();
    }

    public override bool ProcessNextTurn(BaseClass character)
    {
        Debug.Log("DebuffTaunt::ProcessNextTurn");
        // RemoveDebuffByType clears every TAUNT debuff on the holder, not only this instance.
        if (mSecondaryCharacter == null || !mSecondaryCharacter.IsAlive)
        {
            mCharacter.RemoveDebuffByType(ResistType.TAUNT);
        }
        else if (character == mCharacter && character.CanTauntAttack && !character.IsKnockedDown)
        {
            AddStatusText();
            // this will initiate the attack and then do the debuff and then end their turn
            CombatEngineTIO.Instance.ForceAbilityUseOnTarget(character.GetDefaultAttack(), mSecondaryCharacter, 0.5f);
        }

        return base.ProcessNextTurn(character);
    }

    private void OnEnterCombatCell(Cell c, BaseClass character)
    {
        // if the taunted character or the taunter moves away
        if (character == Character || character == SecondaryCharacter)
        {
            // Takes whichever of the two did not move. Its cell is compared with the neighbours of
            // c, the cell just entered.
            BaseClass checkfor = character == Character ? SecondaryCharacter : Character;
            List<Cell> neighbours = c.GetNeighbours();
            bool isNotNeighbour = true;
            for (int i = 0; i < neighbours.Count; i++)
            {
                if (checkfor.StageObject.Cell == neighbours[i])
                {
                    isNotNeighbour = false;
                }
            }
            // If the other party's cell is none of c's neighbours, the pair is no longer adjacent
            // and the taunt ends.
            if (isNotNeighbour)
            {
                Character.RemoveDebuffByType(ResistType.TAUNT);
            }
        }
    }
}
