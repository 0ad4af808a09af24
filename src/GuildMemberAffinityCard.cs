using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Roster card that adds the character's personality traits and their relationship with
/// CharacterFriend.
/// </summary>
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
		string text =
			"Personality "
			+ Utility.TraitsIcon
			+ " ";
		List<CharacterTrait> personalityTraits = character.GetPersonalityTraits();
		int num = 0;
		foreach (CharacterTraitObject trait in character.GetTraits())
		{
			if (personalityTraits.Contains(trait.TraitEnum))
			{
				if (num > 0)
				{
					text += ", ";
				}
				text += trait.DisplayName;
				num++;
			}
		}
		PersonalityTraitText.SetText(text);
		string text2 = "";
		string text3 = "</color>";
		// CharacterFriend must be assigned before SetCharacter, since it is dereferenced here
		// without a check.
		PlayerRelationship relationShip = CharacterFriend.GetRelationShip(
			character.UNIQUE_ID
		);
		// Statuses without a case get no colour tag, leaving a lone closing tag.
		switch (relationShip.Status)
		{
			case RelationshipStatus.ENEMIES:
				text2 = "<color=red>";
				break;
			case RelationshipStatus.NEUTRAL:
				text2 = "<color=yellow>";
				break;
			case RelationshipStatus.FRIENDS:
				text2 = "<color=green>";
				break;
			case RelationshipStatus.GREAT_FRIENDS:
				text2 = "<color=#0fffff>";
				break;
		}
		RelationshipText.SetText(
			text2
				+ relationShip.StatusText
				+ " ("
				+ relationShip.Affection
				+ ")"
				+ Utility.LoyaltyIcon
				+ text3
		);
	}
}
