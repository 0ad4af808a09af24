/*
 * Burn deals FIRE damage, scaled by Value, each time the character's next turn is processed. The
 * base amount is 30, or 20% of the source's current ATK. It shows a looping flame effect at the
 * character's center with z set to 0. It shuts down when the character dies and is removed when
 * water is cast on the character's cell.
 */
using UnityEngine;

public class DebuffBurn : DebuffBase
{
	public float DamageAmount = 30f;

	public DebuffBurn(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.BURN)
	{
		mResourceIcon = "burning";
		if (secondaryCharacter != null)
		{
			DamageAmount = (float)secondaryCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK) * 0.2f;
		}
		mName = "Burn";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.BURN);
		EventManager.Instance.OnCharacterDiedEvent += _OnDeath;
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/GeneralEffects/Burn/burnLoop.prefab";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetStageRenderTransform(), false);
		Vector3 localPosition = character.StageObject.GetCenterOfCharacter().localPosition;
		ConditionEffectOnPlayer.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f);
	}

	public override void Shutdown()
	{
		EventManager.Instance.OnCharacterDiedEvent -= _OnDeath;
		base.Shutdown();
	}

	private void _OnDeath(BaseClass character, Cell cell)
	{
		// Matches the dying character by UNIQUE_ID value, not by reference.
		if (character.UNIQUE_ID.Value == mCharacter.UNIQUE_ID.Value)
		{
			Shutdown();
		}
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		// The base step runs first, and its result is returned unchanged after the damage, status
		// text and sound.
		bool result = base.ProcessNextTurn(character);
		// Example: source ATK 150 gives 30; with Value 2 this deals 60.
		character.TakeDamage(null, this, ResistType.FIRE, DamageAmount * Value, mSecondaryCharacter, false, true, false);
		character.AddStatusText("Burn");
		FModSounds.Instance.PlayOneShot(FModEvents.BurnDamage);
		return result;
	}

	protected override void OnElementCastOnCell(Cell cell, ElementType element)
	{
		if (element == ElementType.WATER && cell == Character.StageObject.Cell)
		{
			Character.RemoveDebuffByType(ResistType.BURN);
		}
	}
}
