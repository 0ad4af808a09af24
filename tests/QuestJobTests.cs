using System.IO;
using UnityEngine;
using Xunit;

public class QuestJobTests
{
	static void NewCompanyOnTheMap()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "click Canvas/DifficultyOptionsScreen(Clone)/SkipPrologueSelector/Right", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space" })
		{
			Assert.True(Program.Do(line, TextWriter.Null));
		}
	}

	[Fact]
	public void AnEventsOptionIsPickedByAClickOrItsNumberKeyAndItsCommandsTakeEffect()
	{
		NewCompanyOnTheMap();
		int gold = GuildManager.Instance.Gold;
		Program.Do("runEvent SE.PrologueCrossroads", TextWriter.Null);
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		Assert.Equal(gold + 25, GuildManager.Instance.Gold);

		Program.Do("runEvent SE.ContractCellarRatsIntro", TextWriter.Null);
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Contains("TextChoice0/mText: We'll take the contract.", screen.ToString());
		Assert.False(GuildManager.Instance.IsQuestActive("Quest.ContractCellarRats"));
		Program.Do("key 1", TextWriter.Null);
		Assert.True(GuildManager.Instance.IsQuestActive("Quest.ContractCellarRats"));
	}
}
