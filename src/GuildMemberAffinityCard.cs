/*
 * Extends the roster card with a personality line and a coloured relationship line between
 * CharacterFriend and the shown character. CharacterFriend must be set before SetCharacter, which
 * reads it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GuildMemberAffinityCard : GuildMemberRosterCard
{
	[SerializeField]
	private TextMeshProUGUI PersonalityTraitText;

	[SerializeField]
	private TextMeshProUGUI RelationshipText;

	public BaseClass CharacterFriend;

	public override void SetCharacter(BaseClass character, InputHandlerBase screen)
	{
		base.SetCharacter(character, screen);
		string personalityText =
			"Personality "
			+ Utility.TraitsIcon
			+ " ";
		List<CharacterTrait> personalityTraits = character.GetPersonalityTraits();
		int traitsListed = 0;
		// Traits keep GetTraits order and are kept only when listed as personality traits: two
		// matching traits A and B end the text with "A, B".
		foreach (CharacterTraitObject trait in character.GetTraits())
		{
			if (personalityTraits.Contains(trait.TraitEnum))
			{
				if (traitsListed > 0)
				{
					personalityText += ", ";
				}
				personalityText += trait.DisplayName;
				traitsListed++;
			}
		}
		PersonalityTraitText.SetText(personalityText);
		string colorTag = "";
		string closeTag = "</color>";
		PlayerRelationship relationShip = CharacterFriend.GetRelationShip(
			character.UNIQUE_ID
		);
		// A status outside these four leaves colorTag empty, while closeTag is still appended.
		switch (relationShip.Status)
		{
			case RelationshipStatus.ENEMIES:
				colorTag = "<color=red>";
				break;
			case RelationshipStatus.NEUTRAL:
				colorTag = "<color=yellow>";
				break;
			case RelationshipStatus.FRIENDS:
				colorTag = "<color=green>";
				break;
			case RelationshipStatus.GREAT_FRIENDS:
				colorTag = "<color=#0fffff>";
				break;
		}
		RelationshipText.SetText(
			colorTag
				+ relationShip.StatusText
				+ " ("
				+ relationShip.Affection
				+ ")"
				+ Utility.LoyaltyIcon
				+ closeTag
		);
	}
}
