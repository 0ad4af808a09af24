/*
 * Maps each combat, exploration and party event to a signed change in spirit, through one shared
 * instance that is created on first use. Callers pass an action and get back the amount for it.
 */
using System.Collections.Generic;

public class SpiritGenAmounts
{
	private static SpiritGenAmounts mInstance;

	/// <summary>
	/// Created on the first read of Instance and reused after that.
	/// </summary>
	public static SpiritGenAmounts Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new SpiritGenAmounts();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Positive amounts raise spirit and negative ones lower it; the largest swings are winning a
	/// battle and death, at 15 each way.
	/// </summary>
	private readonly Dictionary<SpiritChangeAction, int> mAmounts = new Dictionary<SpiritChangeAction, int>
	{
		{ SpiritChangeAction.AMBUSHING_AN_ENEMY, 10 },
		{ SpiritChangeAction.OBJECTIVE_COMPLETE, 10 },
		{ SpiritChangeAction.WINNING_BATTLE, 15 },
		{ SpiritChangeAction.REGAIN_CONSCIOUSNESS, 5 },
		{ SpiritChangeAction.MADE_KILLING_BLOW, 8 },
		{ SpiritChangeAction.GOT_A_CRITICAL_HIT, 5 },
		{ SpiritChangeAction.HEAL_RECEIVED, 3 },
		{ SpiritChangeAction.CONDITION_REMOVED, 3 },
		{ SpiritChangeAction.DODGE_ATTACK, 3 },
		{ SpiritChangeAction.DODGE_NEAR_DEATH_ATTACK, 8 },
		{ SpiritChangeAction.BEEN_AMBUSHED, -10 },
		{ SpiritChangeAction.DEATH, -15 },
		{ SpiritChangeAction.RUNNING_AWAY_FROM_BATTLE, -10 },
		{ SpiritChangeAction.FALLING_UNCONSCIOUS, -10 },
		{ SpiritChangeAction.RECEIVED_CRITICAL_HIT, -5 },
		{ SpiritChangeAction.INJURY_RECEIVED, -8 },
		{ SpiritChangeAction.TEMP_ALLY_DIES, -5 },
		{ SpiritChangeAction.CHANNEL_INTERRUPTED, -5 },
		{ SpiritChangeAction.BEING_FLANKED, -3 },
		{ SpiritChangeAction.MISS_ATTACK, -2 },
		{ SpiritChangeAction.DISARM_TRAP, 5 },
		{ SpiritChangeAction.HIT_BY_TRAP, -5 },
		{ SpiritChangeAction.RESTING, 10 },
		{ SpiritChangeAction.PASS_TURN, 2 },
		{ SpiritChangeAction.NORMAL_ATTACK, 2 },
		{ SpiritChangeAction.EXPLORE_BONUS, 3 },
		{ SpiritChangeAction.POSITIVE_PARTY_INTERACTION, 5 },
		{ SpiritChangeAction.NEGATIVE_PARTY_INTERACTION, -5 },
		{ SpiritChangeAction.COUGHT_DISEASE, -5 }
	};

	public int GetSpiritFromAction(SpiritChangeAction action)
	{
		int amount;
		// An action missing from the table gives 0 instead of throwing.
		return mAmounts.TryGetValue(action, out amount) ? amount : 0;
	}
}
