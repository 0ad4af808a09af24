using System.IO;
using UnityEngine;
using Xunit;

public class MeaningTests
{
	[Fact]
	public void PoisonHurtsACharacterImmuneToPoisonBecauseItsDamageIgnoresImmunity()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000" })
		{
			Assert.True(Program.Do(line, TextWriter.Null));
		}
		BaseClass character = PartyManager.Instance.GetCurrentParty()[0];
		character.AddTempImmunity(ResistType.POISON);
		Assert.True(character.AreWeImmune(ResistType.POISON));
		float hp = character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP);

		new DebuffPoison(character, null, 3).ProcessNextTurn(character);

		Assert.True(character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) < hp);
	}
}
