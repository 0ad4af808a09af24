/// <summary>
/// Lowers speed by 10 and movement by 2, and moves a unit that has not acted this round to the
/// front of the turn order. It also adds a Staggered debuff of equal length. Enemies that have no
/// debuff with UniqueNameId staticCharge also get a one-charge Static Charge. The stat mods are
/// removed in ProcessNextTurn when the count runs out, not in Shutdown.
/// </summary>
public class DebuffHeadwind : DebuffBase
{
	private StatMod statMod;

	private StatMod statMod2;

	public DebuffHeadwind(BaseClass character, int roundsTolast)
		: base(character, null, roundsTolast, ResistType.NONE)
	{
		mResourceIcon = "genericDebuff";
		mName = "Headwind";
		mDescription = "-10 Speed\n-2Movement";
		statMod = new StatMod(mRoundsToLast, -10, 0f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, statMod);
		statMod2 = new StatMod(mRoundsToLast, -2, 0f);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, statMod2);
		if (!CombatEngineTIO.Instance.ActedThisRound.Contains(Character))
		{
			CombatEngineTIO.Instance.AddToFrontOfTurnOrder(Character);
		}
		character.AddDebuff(new DebuffStaggered(Character, null, RoundsToLast));
		if (character.CurrentDebuffs.Find((DebuffBase d) => d.UniqueNameId == "staticCharge") == null && !character.IsGoodGuy)
		{
			character.AddDebuff(new DebuffStaticCharge(character, null, 999, 1));
		}
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool baseExpired = base.ProcessNextTurn(character);
		// The increment happens before the comparison: with mRoundsToLast 2, a call that finds
		// mCurrentRound at 1 raises it to 2, removes both mods and ends the debuff.
		if (++mCurrentRound >= mRoundsToLast)
		{
			character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, statMod);
			character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, statMod2);
			return true;
		}
		return baseExpired;
	}

	public override bool ProcessEndOfTurn()
	{
		return false;
	}
}
