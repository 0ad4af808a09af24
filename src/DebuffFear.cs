/*
 * Makes the character flee on its turns instead of attacking. On each turn where the base
 * countdown has not ended it and the unit is not stunned, ProcessNextTurn does one of two things.
 * A player unit may resist with a Spirit roll; otherwise it starts a delayed status text and calls
 * RunAway. RunAway picks a reachable standable cell up to three cells away, registers an
 * end-of-round block and moves the unit there. The block id stays in a field until the
 * UnitFinishedMoving handler removes the block and unsubscribes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebuffFear : DebuffBase
{
	/// <summary>
	/// Id of the end-of-round block held while the flee move runs; set in RunAway and released in
	/// the move-finished handler.
	/// </summary>
	private ShortGuid block = ShortGuid.Empty;

	public Cell HexChosenToRunTo;

	public DebuffFear(BaseClass character, BaseClass secondaryCharacter, int roundsTolast)
		: base(character, secondaryCharacter, roundsTolast, ResistType.FEAR)
	{
		mResourceIcon = "feared";
		mName = Resist.GetNameFromEnum(ResistType.FEAR);
		mDescription = Resist.GetDescriptionFromEnum(ResistType.FEAR);
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/fearFX.prefab";
		IconClassName = "debufffear";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetHeadOfCharacter(), worldPositionStays: false);
		// The effect is parented to the head with its local coordinates kept, then nudged up by 20
		// and along z by 5 in world space.
		ConditionEffectOnPlayer.transform.position += new Vector3(0f, 20f, 5f);
		AttackDisabled = true;
		AlwaysDoOnTurnEvenIfWeDelayTurn = true;
		ConditionsToRemoveOnInterrupt = new List<ResistType>
		{
			ResistType.TAUNT,
			ResistType.CHARM,
			ResistType.SLEEP,
			ResistType.FEAR
		};
		InterruptChannels = true;
	}

	private void RunAway()
	{
		List<Cell> cellsInRange = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(Character.StageObject.Cell, 3);
		Utility.Shuffle(cellsInRange);
		int chosenIndex = -1;
		int chosenDistance = 0;
		for (int i = 0; i < cellsInRange.Count; i++)
		{
			if (!cellsInRange[i].CanWeStandHere)
			{
				continue;
			}
			int distance = cellsInRange[i].GetDistance(Character.StageObject.Cell);
			// A cell farther than the current pick is always tried. A cell at the same distance
			// replaces the pick only when the roll of 0 to 99 is 50 or less, 51 chances in 100, so
			// ties spread along with the earlier shuffle.
			if (distance <= chosenDistance && (distance != chosenDistance || Random.Range(0, 100) <= 50))
			{
				continue;
			}
			List<Cell> path = Character.StageObject.FindPath(CombatEngineTIO.Instance.CellGrid.Cells, cellsInRange[i]);
			// Only cells with a non-empty path at most 3 steps long count, so a wall detour cannot make
			// the unit walk further.
			if (path.Count > 0 && path.Count <= 3)
			{
				chosenIndex = i;
				chosenDistance = distance;
			}
		}
		// A restrained unit never moves, even if a cell was picked.
		if (chosenIndex != -1 && !Character.HasDebuff(ResistType.RESTRAIN))
		{
			HexChosenToRunTo = cellsInRange[chosenIndex];
			List<Cell> path = Character.StageObject.FindPath(CombatEngineTIO.Instance.CellGrid.Cells, cellsInRange[chosenIndex]);
			if (path.Count > 0)
			{
				// The handler is subscribed before Move is called, so the end of this move always
				// reaches it and releases the block.
				block = CombatEngineTIO.Instance.AddEndOfRoundBlock("FearBlock", -1f);
				Character.StageObject.UnitFinishedMoving += StageObject_UnitFinishedMoving;
				Character.StageObject.Move(cellsInRange[chosenIndex], path, false, true);
			}
		}
	}

	private void StageObject_UnitFinishedMoving(object sender, System.EventArgs e)
	{
		CombatEngineTIO.Instance.RemoveEndOfRoundBlock(block);
		Character.StageObject.UnitFinishedMoving -= StageObject_UnitFinishedMoving;
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		if (!result && !character.HasDebuff(ResistType.STUN))
		{
			// Enemy units always flee. A player unit flees only when a roll of 0 to 99 exceeds its
			// current Spirit; with Spirit 40, rolls 41 to 99 flee and rolls 0 to 40 resist.
			if (!character.IsGoodGuy || Random.Range(0, 100) > character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT))
			{
				SystemsManager.Instance.StartChildCoroutine(ShowStatusText());
				RunAway();
			}
			else
			{
				character.AddStatusText("Resist Fear");
				// Returning true reports the debuff as finished, which is the same value the round
				// countdowns in the other debuffs return to end themselves.
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Waits 0.2 seconds, then waits one frame at a time while the combat camera animates, so the
	/// text appears after the camera settles.
	/// </summary>
	private IEnumerator ShowStatusText()
	{
		yield return new WaitForSeconds(0.2f);
		while (CameraAnimManager.Instance.IsCombatCameraAnimating)
		{
			yield return null;
		}
		AddStatusText();
	}
}
