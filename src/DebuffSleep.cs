/*
 * Puts a character to sleep: it cannot attack, any damage ends the condition, and it is healed
 * each turn. The heal is 25 scaled by HealPercentage. An optional text chosen at creation decides
 * which debuffs are applied when the character wakes.
 */
using UnityEngine;

public class DebuffSleep : DebuffBase
{
	private string OnAwakeDebuff = "";

	public float HealPercentage = 1f;

	public DebuffSleep(BaseClass character, BaseClass secondaryCharacter, int roundsTolast, string onAwakeApplyDebuff = "", float bonusHeal = 1f)
		: base(character, secondaryCharacter, roundsTolast, ResistType.SLEEP)
	{
		mResourceIcon = "sleeping";
		mName = Resist.GetNameFromEnum(ResistType.SLEEP);
		IconClassName = "debuffsleep";
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/GeneralEffects/Sleep/Sleep.prefab";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetStageRenderTransform(), worldPositionStays: false);
		ConditionEffectOnPlayer.transform.localPosition = character.StageObject.GetCenterOfCharacter().localPosition + new Vector3(0f, 60f, 1f);
		AttackDisabled = true;
		AlwaysDoOnTurnEvenIfWeDelayTurn = true;
		OnAwakeDebuff = onAwakeApplyDebuff;
		HealPercentage = bonusHeal;
		// The heal amount is fixed into the description here, so a later change to HealPercentage
		// changes the heal but not this text.
		mDescription = "Unable to act. Any damage incurred will dispel the condition. While asleep, character is healed for " + GetHealAmount() + "hp";
		InterruptChannels = true;
	}

	private int GetHealAmount()
	{
		// Mathf.RoundToInt rounds halves to even: a factor of 1.5 gives 37.5 and then 38, while
		// 0.5 gives 12.5 and then 12.
		return Mathf.RoundToInt((float)25 * HealPercentage);
	}

	public override void Shutdown()
	{
		// The substring checks ignore case, so a text such as StunWeaken adds both a 1-round
		// Disabled and a 2-round Weaken; the default empty text adds neither.
		if (OnAwakeDebuff.ToLowerInvariant().Contains("stun"))
		{
			mCharacter.AddDebuff(new DebuffDisabled(mCharacter, null, 1));
		}
		if (OnAwakeDebuff.ToLowerInvariant().Contains("weaken"))
		{
			mCharacter.AddDebuff(new DebuffWeaken(mCharacter, null, 2));
		}
		base.Shutdown();
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		AddStatusText();
		int healAmount = GetHealAmount();
		character.AddStatusText(Utility.HealIcon + healAmount + " hp");
		// The heal runs on every turn, including a turn where the base countdown reports the sleep
		// as ended.
		character.HealSelf(healAmount, true, true);
		return result;
	}

	public override bool OnDamageReceived(BaseClass attacker)
	{
		// Any damage from any attacker ends the sleep at once.
		return true;
	}
}
