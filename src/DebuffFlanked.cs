/*
 * Marks a character as flanked and spawns a one-off flank animation 15 units above its head when
 * created.
 */
using UnityEngine;

public class DebuffFlanked : DebuffBase
{
	public static float PercentChangeIncreased = 1.2f;

	public static float PercentChange = 1.15f;

	public override string Description
	{
		get
		{
			// Claustrophobic characters get a fixed text that mentions the extra 5%; all others
			// get the shared FLANKED description.
			if (Character.HasTrait(CharacterTrait.Claustrophobic))
			{
				return "Receive an addition 15% damage from all incoming attacks. Claustrophobic trait adds an additional 5%. Evasion dropped to 0.";
			}
			return Resist.GetDescriptionFromEnum(ResistType.FLANKED);
		}
	}

	public DebuffFlanked(BaseClass character, BaseClass secondaryCharacter, int roundsToLast = 9999)
		: base(character, secondaryCharacter, roundsToLast, ResistType.FLANKED)
	{
		mResourceIcon = "flanked";
		mName = "Flanked";
		Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/Flanking/FlankProcAnim.prefab"), character.StageObject.GetHeadOfCharacterWorldPos() + new Vector3(0f, 15f, 0f), Quaternion.identity);
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		// Always returns false, so the base per-turn countdown never runs here; with the default
		// of 9999 rounds, the debuff lasts until something else removes it.
		return false;
	}
}
