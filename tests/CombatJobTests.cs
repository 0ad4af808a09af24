using System.IO;
using UnityEngine;
using Xunit;

public class CombatJobTests
{
	/// <summary>A new game with the prologue, into its dungeon.</summary>
	static void EnterThePrologueDungeon()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 1000" })
		{
			Assert.True(Program.Do(line, TextWriter.Null));
		}
	}

	[Fact]
	public void ThePartyEntersTheDungeonAsUnitsOnTheStage()
	{
		EnterThePrologueDungeon();
		foreach (BaseClass member in PartyManager.Instance.GetCurrentParty())
		{
			Assert.NotNull(member.StageObject.CharacterSprite);
			Assert.Equal(member.StageObject, member.StageObject.GetAnimator().GetComponent<CharacterAnimationHandler>().GetComponentInParent<BaseUnitStageObject>());
			Assert.NotNull(member.StageObject.GetCenterOfCharacter());
		}
	}
}
