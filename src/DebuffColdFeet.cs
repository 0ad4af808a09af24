/// <summary>
/// Cold Feet is a one-round warning. Just before the character's next turn is processed, it is
/// frozen for roundsFreeze + 1 rounds, unless it is already frozen or immune to freeze. With the
/// deep-freeze flag, neighbouring opponents that are slowed and not freeze-immune are also frozen
/// for 1 round. ProcessNextTurn returns true and ProcessEndOfTurn returns false without calling the
/// base.
/// </summary>
public class DebuffColdFeet : DebuffBase
{
	private bool DeepFreeze;

	private int roundsFreeze = 2;

	/// <summary>
	/// The base gets a one-round duration, and roundsFreeze takes the roundsTolast argument.
	/// </summary>
	public DebuffColdFeet(BaseClass character, int roundsTolast, bool t3DeepFreeze)
		: base(character, null, 1, ResistType.NONE)
	{
		roundsFreeze = roundsTolast;
		mResourceIcon = "genericDebuff";
		mName = "Cold Feet";
		mDescription = "If not cleansed by their next turn, they will be Frozen for " + mRoundsToLast + " rounds.";
		DeepFreeze = t3DeepFreeze;
	}

	public override void BeforeProcessNextTurn(BaseClass character)
	{
		base.BeforeProcessNextTurn(character);
		if (!character.HasDebuff(ResistType.FREEZE) && !character.AreWeImmune(ResistType.FREEZE))
		{
			character.AddDebuff(new DebuffFrozen(character, null, roundsFreeze + 1));
			if (DeepFreeze)
			{
				System.Collections.Generic.List<Unit> neighbourOpponents = character.StageObject.Cell.GetNeighbourOpponents();
				foreach (Unit unit in neighbourOpponents)
				{
					if (unit.CharacterClass.HasDebuff(ResistType.SLOW) && !unit.CharacterClass.AreWeImmune(ResistType.FREEZE))
					{
						unit.CharacterClass.AddDebuff(new DebuffFrozen(unit.CharacterClass, null, 1));
					}
				}
			}
		}
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		base.ProcessNextTurn(character);
		return true;
	}

	public override bool ProcessEndOfTurn()
	{
		return false;
	}
}
