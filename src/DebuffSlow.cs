/// <summary>
/// Lowers speed by 10 and, if the unit has not acted this round, moves it to the front of the turn
/// order.
/// </summary>
public class DebuffSlow : DebuffBase
{
	private StatMod statMod;

	public DebuffSlow(BaseClass character, BaseClass secondaryCharacter, int roundsTolast)
		: base(character, secondaryCharacter, roundsTolast, ResistType.SLOW)
	{
		mResourceIcon = "slowed";
		mName = I2.Loc.LocalizationManager.GetTranslation("tio_DebuffSlowName");
		mDescription = I2.Loc.LocalizationManager.GetTranslation("tio_DebuffSlowDescription");
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/slowFX.prefab";
		IconClassName = "debuffslow";
		statMod = new StatMod(mRoundsToLast, -10, 0f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, statMod);
		if (!CombatEngineTIO.Instance.ActedThisRound.Contains(Character))
		{
			CombatEngineTIO.Instance.AddToFrontOfTurnOrder(Character);
		}
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool shouldRemove = base.ProcessNextTurn(character);
		// The increment happens before the comparison: with mRoundsToLast 3, the call that raises
		// mCurrentRound to 3 removes the speed mod itself and ends the slow, since this class has
		// no Shutdown override.
		if (++mCurrentRound >= mRoundsToLast)
		{
			character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, statMod);
			return true;
		}
		return shouldRemove;
	}

	public override bool ProcessEndOfTurn()
	{
		// End-of-turn processing never ends this debuff.
		return false;
	}
}
