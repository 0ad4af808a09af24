/*
 * Checks that a poison debuff still lowers a character's HP after the character was given a
 * temporary poison immunity, comparing HP before and after one processed turn.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MeaningTests
{
	[Fact]
	public void PoisonHurtsACharacterImmuneToPoisonBecauseItsDamageIgnoresImmunity()
	{
		NewCompany.Start(0, 1000);
		BaseClass character = PartyManager.Instance.GetCurrentParty()[0];
		character.AddTempImmunity(ResistType.POISON);
		Assert.True(character.AreWeImmune(ResistType.POISON));
		float hp = character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP);

		new DebuffPoison(character, null, 3).ProcessNextTurn(character);

		Assert.True(character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) < hp);
	}
}
