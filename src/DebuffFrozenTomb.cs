/// <summary>
/// Extends the freeze with upgrade effects chosen by flags and by the ability's own upgrade checks.
/// The flags passed in decide per-turn extras in ProcessNextTurn, which run after the freeze's own
/// turn logic even on the turn it expires. Upgrade checks on the ability add condition clearing on
/// arrival. On Shutdown they also add buffs for neighbours and a weaken on living enemies.
/// </summary>
public class DebuffFrozenTomb : DebuffFrozen
{
	private bool mHas1_0Upgrade;

	private bool mHas2_0Upgrade;

	private bool mDealDamage;

	private bool mHas2_1;

	private float mHealAmount = 60f;

	private AbilityFrozenTomb Ability;

	public DebuffFrozenTomb(BaseClass character, AbilityFrozenTomb ability, int roundsTolast, bool has1_0Upgrade, float healAmount, bool has2_0Upgrade, bool has2_1, bool dealDmg)
		: base(character, null, roundsTolast)
	{
		mHas1_0Upgrade = has1_0Upgrade;
		mHealAmount = healAmount;
		mHas2_0Upgrade = has2_0Upgrade;
		mDealDamage = dealDmg;
		Ability = ability;
		mHas2_1 = has2_1;
		// Player units' current buffs stop counting down while frozen; Shutdown turns tick-down
		// back on whenever mHas2_1 is set.
		if (has2_1 && character.IsGoodGuy)
		{
			foreach (BuffBase currentBuff in character.CurrentBuffs)
			{
				currentBuff.CanTickDown = false;
			}
		}
		if (Ability.CheckForUpgrade(3, 1) && Character.IsAlive && !Character.IsGoodGuy)
		{
			Character.ClearConditions(true, false, false, 0);
		}
	}

	public override void Shutdown()
	{
		if (mHas2_1)
		{
			foreach (BuffBase currentBuff in Character.CurrentBuffs)
			{
				currentBuff.CanTickDown = true;
			}
		}
		if (Ability.CheckForUpgrade(3, 0) && Character.IsAlive)
		{
			// includeFriendlies is true, so adjacent units of both sides each receive a 3-round
			// conditional immunity buff.
			foreach (Unit neighbourOpponent in Character.StageObject.Cell.GetNeighbourOpponents(includeFriendlies: true))
			{
				neighbourOpponent.CharacterClass.AddBuff(new BuffConditionalImmunity(neighbourOpponent.CharacterClass, 3));
			}
		}
		if (Ability.CheckForUpgrade(3, 1) && Character.IsAlive && !Character.IsGoodGuy)
		{
			Character.AddDebuff(new DebuffWeaken(Character, null, 2));
		}
		base.Shutdown();
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		if (mHas1_0Upgrade && character.IsGoodGuy)
		{
			character.ModifySpirit(5, true, false);
		}
		if (mHas2_0Upgrade && character.IsGoodGuy)
		{
			// The heal is truncated to an integer, so 60.9 becomes 60.
			character.HealSelf((int)mHealAmount, true, false);
		}
		if (mDealDamage && !character.IsGoodGuy)
		{
			// Enemies take frost damage computed from the ability's caster, with canWeBeImmune
			// passed as false.
			character.TakeDamage(Ability, null, ResistType.FROST, Ability.GetDamageAmount(Ability.Caster, 1f), null, didWeCrit: false, damageFromStartOfTurn: false, canWeBeImmune: false);
		}
		return result;
	}
}
