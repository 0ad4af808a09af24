/*
 * Shared base for negative effects, built on BuffBase. Creating one for a good-guy character fires
 * a sustained-debuff dialogue event, except for the DOWNED, FLANKED and STAGGERED types.
 * DoInitialEffects interrupts casting when InterruptChannels is set. Shutdown tells
 * FinishedCallback whether the debuff lasted its full duration, then runs the base cleanup. The
 * class also maps resist types to icon names and builds debuffs by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebuffBase : BuffBase
{
	public delegate void OnDebuffEnd(bool lastedTillEnd, DebuffBase debuff);

	public string IconClassName;

	public OnDebuffEnd FinishedCallback;

	public bool InterruptChannels;

	public List<ResistType> ConditionsToRemoveOnInterrupt;

	/// <summary>
	/// This path takes no character, so it only logs a warning.
	/// </summary>
	public DebuffBase()
	{
		Debug.LogWarning("We made a debuff but didn't assign a character in the constructor");
	}

	public DebuffBase(BaseClass character, BaseClass secondaryCharacter, int roundsTolast, ResistType type = ResistType.NONE)
		: base(character, secondaryCharacter, roundsTolast, type)
	{
		if (character.IsGoodGuy && type != ResistType.DOWNED && type != ResistType.FLANKED && type != ResistType.STAGGERED)
		{
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.SUSTAINED_DEBUFF, character);
		}
	}

	public virtual void DoInitialEffects()
	{
		if (InterruptChannels)
		{
			// Passes ConditionsToRemoveOnInterrupt along; subclasses must set both fields before
			// this is called.
			Character.InterruptCasting(ConditionsToRemoveOnInterrupt);
		}
	}

	/// <summary>
	/// Only SLOW is mapped; every other type returns null, so callers must check the result.
	/// </summary>
	public static DebuffBase GetNewDebuffByType(ResistType type, BaseClass target, BaseClass secondaryCharacter, int numRounds)
	{
		if (type == ResistType.SLOW)
		{
			return new DebuffSlow(target, secondaryCharacter, numRounds);
		}
		return null;
	}

	/// <summary>
	/// SPIRIT and any type without a case give an empty string. EARTH maps to natureIcon and
	/// RESTRAIN maps to rootIcon.
	/// </summary>
	public string GetBuffArtLocString(ResistType resist)
	{
		string text = "";
		switch (resist)
		{
		case ResistType.BLEED:
			text = "bleedIcon";
			break;
		case ResistType.BLIND:
			text = "blindIcon";
			break;
		case ResistType.BURN:
			text = "burnIcon";
			break;
		case ResistType.CHARM:
			text = "charmIcon";
			break;
		case ResistType.CRUSHING:
			text = "crushingIcon";
			break;
		case ResistType.DARK:
			text = "darkIcon";
			break;
		case ResistType.FEAR:
			text = "fearIcon";
			break;
		case ResistType.FIRE:
			text = "fireIcon";
			break;
		case ResistType.FORCE:
			text = "forceIcon";
			break;
		case ResistType.FROST:
			text = "frostIcon";
			break;
		case ResistType.HOLY:
			text = "holyIcon";
			break;
		case ResistType.LIGHTNING:
			text = "lightningIcon";
			break;
		case ResistType.EARTH:
			text = "natureIcon";
			break;
		case ResistType.PIERCING:
			text = "piercingIcon";
			break;
		case ResistType.POISON:
			text = "poisonIcon";
			break;
		case ResistType.RESTRAIN:
			text = "rootIcon";
			break;
		case ResistType.SILENCE:
			text = "silenceIcon";
			break;
		case ResistType.SLASHING:
			text = "slashingIcon";
			break;
		case ResistType.SLEEP:
			text = "sleepIcon";
			break;
		case ResistType.SPIRIT:
			text = "";
			break;
		case ResistType.STUN:
			text = "stunIcon";
			break;
		case ResistType.TAUNT:
			text = "tauntIcon";
			break;
		case ResistType.DECAY:
			text = "decayIcon";
			break;
		}
		return text;
	}

	public override void Shutdown()
	{
		if (FinishedCallback != null)
		{
			// lastedTillEnd is true once CurrentRound has reached RoundsToLast, e.g. round 3 of 3,
			// and false for an earlier shutdown.
			FinishedCallback(CurrentRound >= RoundsToLast, this);
		}
		base.Shutdown();
	}

	/// <summary>
	/// Sends an empty text with the NEGATIVE type and this debuff's Type.
	/// </summary>
	public override void AddStatusText()
	{
		mCharacter.AddStatusText("", StatusEffectType.NEGATIVE, Type);
	}
}
