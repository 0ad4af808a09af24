/*
 * Decay lowers max HP with 0.95 multiplier HP mods, one for each application. A later Decay merged
 * through Replace adds its mods to this one's list, and Value tracks how many there are. Shutdown
 * removes every collected mod, recalculates max HP and refreshes the stats UI.
 */
using System.Collections.Generic;

public class DebuffDecay : DebuffBase
{
	public List<StatMod> Mods = new List<StatMod>();

	public DebuffDecay(BaseClass character, BaseClass secondaryCharacter = null, int roundsToLast = 99)
		: base(character, secondaryCharacter, roundsToLast, ResistType.DECAY)
	{
		mResourceIcon = "decayStack";
		mName = "Decay";
		mDescription = "Every round your maximum HP is reduced temporarily.\n\nCurrently Max HP is reduced by 5%";
		// Each mod lasts 99 rounds. The description counts 5% per mod, so three mods read 15%.
		StatMod statMod = new StatMod(99, 0, 0.95f);
		Mods.Add(statMod);
		// The mod is added straight to the HP substat's list, and max HP is recalculated right
		// away so the cap reflects it.
		character.GetSubStat(CharacterEnums.CharacterSubStats.HP).StatMods.Add(statMod);
		character.RecalculateMaxHP();
		CombatEngineTIO.Instance.UpdatePlayerStatsUI(mCharacter);
	}

	public override void Shutdown()
	{
		if (Character != null)
		{
			for (int i = 0; i < Mods.Count; i++)
			{
				Character.GetSubStat(CharacterEnums.CharacterSubStats.HP).StatMods.Remove(Mods[i]);
			}
			Character.RecalculateMaxHP();
			CombatEngineTIO.Instance.UpdatePlayerStatsUI(mCharacter);
		}
		base.Shutdown();
	}

	public override void Replace(BuffBase buff)
	{
		DebuffDecay debuffDecay = buff as DebuffDecay;
		// The incoming buff is cast with as, so it must be a DebuffDecay. Its mods join this list
		// so that all of them are removed together at shutdown.
		Mods.AddRange(debuffDecay.Mods);
		Value = Mods.Count;
		mDescription = "Every round your maximum HP is reduced temporarily.\n\nCurrently Max HP is reduced by " + 5 * Value + "%";
		CombatEngineTIO.Instance.UpdatePlayerStatsUI(mCharacter);
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		Value = Mods.Count;
		mCharacter.RecalculateMaxHP();
		CombatEngineTIO.Instance.UpdatePlayerStatsUI(mCharacter);
		AddStatusText();
		return result;
	}

	public override void AddStatusText()
	{
		mCharacter.AddStatusText("Max Hp<sprite name=\"decrease\"/>", StatusEffectType.NEGATIVE, Type);
	}
}
