/// <summary>
/// Grants Speed +10, Move +2 (3 with upgrade 2) and Evasion +20 (25 with upgrade 1) as stat mods
/// lasting roundsToLast. It also copies further Lightning Rod upgrade flags into DoDmgBoost,
/// ApplyStaticCharge and IgnoreAoo. While active, it listens for damage: when the buffed
/// character's skill hits a non-good-guy, that target gets a 999-round DebuffStaticCharge. Shutdown
/// unsubscribes and removes the three stored mods, which must be the instances returned by
/// AddSubStatMod.
/// </summary>
public class BuffWindSurge : BuffBase
{
	private StatMod spdMod;

	private StatMod movMod;

	private StatMod evaMod;

	public bool DoDmgBoost;

	private bool ApplyStaticCharge;

	public BuffWindSurge(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, AbilityLightningRod skill)
		: base(character, secondaryCharacter, roundsToLast)
	{
		int evasionBonus = 20;
		if (skill.CheckForUpgrade(1))
		{
			evasionBonus = 25;
		}
		int moveBonus = 2;
		if (skill.CheckForUpgrade(2))
		{
			moveBonus = 3;
		}
		mResourceIcon = "genericBuff";
		mName = "Wind Surge";
		UniqueNameId = "windSurge";
		mDescription = "Speed +" + 10;
		mDescription = mDescription + "\nMove +" + moveBonus;
		mDescription = mDescription + "\nEvasion +" + evasionBonus;
		spdMod = character.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, new StatMod(roundsToLast, 10));
		movMod = character.AddSubStatMod(CharacterEnums.CharacterSubStats.MOV, new StatMod(roundsToLast, moveBonus));
		evaMod = character.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, new StatMod(roundsToLast, evasionBonus));
		DoDmgBoost = skill.CheckForUpgrade(2, 2);
		ApplyStaticCharge = skill.CheckForUpgrade();
		IgnoreAoo = skill.CheckForUpgrade(2, 1);
		EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
	}

	private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
	{
		// A null skill is ignored, and the Find check stops a target that already has staticCharge
		// from getting a second one.
		if (attack != null && attack.Caster == Character && !characterThatTookDamage.IsGoodGuy && characterThatTookDamage.CurrentDebuffs.Find((DebuffBase d) => d.UniqueNameId == "staticCharge") == null)
		{
			characterThatTookDamage.AddDebuff(new DebuffStaticCharge(characterThatTookDamage, null, 999, 1));
		}
	}

	public override void Shutdown()
	{
		EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.SPD, spdMod);
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.MOV, movMod);
		mCharacter.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, evaMod);
		base.Shutdown();
	}
}
