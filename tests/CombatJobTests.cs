using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatJobTests
{
	/// <summary>A new game with the prologue, into its dungeon.</summary>
	static void EnterThePrologueDungeon()
	{
		EngineHost.Reset();
		Program.Start(true);
		foreach (string line in new[] { "click Mainmenu/NewBtn", "type Canvas/DifficultyOptionsScreen(Clone)/CompanyName The Iron Company", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "click Canvas/DifficultyOptionsScreen(Clone)/NewGameButton", "key space", "key space", "wait 600" })
		{
			Assert.True(Program.Do(line, TextWriter.Null));
		}
	}

	/// <summary>From the prologue's map, the neighbouring tile holds its first fight: the turn order and deployment open.</summary>
	static string EnterTheProloguesFirstFight()
	{
		EnterThePrologueDungeon();
		StringWriter screen = new StringWriter();
		Program.Do("click MapGrid/MapTileNormal(Clone)#4", TextWriter.Null);
		Program.Do("screen", screen);
		return screen.ToString();
	}

	static string At(Cell cell) => "click CellGrid/" + cell.name;

	/// <summary>One turn of the party member whose turn it is: the basic attack (the skill bar's key 1) on the nearest
	/// foe, else (out of reach) a step towards it; a guard (key 9) if the turn is still on.</summary>
	static void PlayATurn(BaseClass member)
	{
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		for (int step = 0; step < 2 && combat.GetCurrentCharactersTurn() == member && member.StageObject.Cell != null; step++)
		{
			List<BaseEnemy> foes = combat.GetEnemies().Where(e => e.IsAlive && e.StageObject.Cell != null).OrderBy(e => e.StageObject.Cell.GetDistance(member.StageObject.Cell)).ToList();
			if (foes.Count == 0)
			{
				break;
			}
			Program.Do("key 1", TextWriter.Null);
			Program.Do(At(foes[0].StageObject.Cell), TextWriter.Null);
			if (combat.GetCurrentCharactersTurn() != member)
			{
				return;
			}
			if (combat.CellGrid.CellGridState is CellGridStateAbilitySelected)
			{
				Program.Do("key backspace", TextWriter.Null);
			}
			if (foes[0].StageObject.Cell == null || member.StageObject.Cell == null)
			{
				continue;
			}
			Cell towards = member.StageObject.Cell.GetNeighbours(combat.CellGrid.Cells).Where(c => !c.IsTaken && c.ValidHexInCombat).OrderBy(c => c.GetDistance(foes[0].StageObject.Cell)).FirstOrDefault();
			if (towards != null)
			{
				Program.Do(At(towards), TextWriter.Null);
			}
		}
		if (combat.GetCurrentCharactersTurn() == member)
		{
			Program.Do("key 9", TextWriter.Null);
		}
	}

	static float PartyHealth()
	{
		float health = 0;
		foreach (BaseClass member in PartyManager.Instance.GetCurrentParty())
		{
			health += member.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP);
		}
		return health;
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

	[Fact]
	public void TheProloguesFirstFightIsDeployedAndPlayedWithMovesSkillsAndTheEnemiesTurns()
	{
		string screen = EnterTheProloguesFirstFight();
		Assert.Contains("Canvas/TurnOrder/", screen);
		Assert.Matches("Canvas/DeploymentUi\\(Clone\\)/HintBar/UiHintObject\\(Clone\\)(#\\d)?: Start Combat", screen);
		// Deployment: a member is picked up from its cell and set down on a free deployment cell; F starts the fight.
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		BaseClass member = PartyManager.Instance.GetCurrentParty()[0];
		Cell free = combat.CellGrid.GetComponent<TioUnitDeploymentGenerator>().GetDeploymentHexList().First(c => !c.IsTaken);
		Assert.Contains("/CellGrid/" + free.name, screen);
		Program.Do(At(member.StageObject.Cell), TextWriter.Null);
		Program.Do(At(free), TextWriter.Null);
		Assert.Equal(free, member.StageObject.Cell);
		Program.Do("key f", TextWriter.Null);
		Assert.IsType<CellGridStateUnitSelected>(combat.CellGrid.CellGridState);
		// The first unit walks to a free neighbouring cell, then guards with the skill bar's key 9: the next turn comes.
		BaseClass first = combat.GetCurrentCharactersTurn();
		Cell to = first.StageObject.Cell.GetNeighbours(combat.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do(At(to), TextWriter.Null);
		Assert.Equal(to, first.StageObject.Cell);
		Assert.Equal(to.transform.position.x, first.StageObject.transform.position.x);
		Program.Do("key 9", TextWriter.Null);
		Assert.NotEqual(first, combat.GetCurrentCharactersTurn());
		// The party fights (attacks on the nearest foe, steps towards it) and the enemies come and strike, until both
		// sides are hurt.
		float health = PartyHealth();
		for (int i = 0; i < 40 && (PartyHealth() == health || combat.GetEnemies().All(e => e.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) == 1)); i++)
		{
			BaseClass current = combat.GetCurrentCharactersTurn();
			if (current != null && current.IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected)
			{
				PlayATurn(current);
			}
			else
			{
				Program.Do("wait 100", TextWriter.Null);
			}
		}
		Assert.True(PartyHealth() < health);
		Assert.Contains(combat.GetEnemies(), e => e.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 1);
	}

	[Fact]
	public void InTheFightAMoveIsUndoneAUnitWaitsAndAnotherCannotFleeThePrologue()
	{
		EnterTheProloguesFirstFight();
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		// A step, then the skill bar's undo (backspace): the unit stands on its cell again, and its turn goes on.
		BaseClass first = combat.GetCurrentCharactersTurn();
		Cell from = first.StageObject.Cell;
		Cell to = from.GetNeighbours(combat.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do(At(to), TextWriter.Null);
		Assert.Equal(to, first.StageObject.Cell);
		Program.Do("key backspace", TextWriter.Null);
		Assert.Equal(from, first.StageObject.Cell);
		Assert.Equal(first, combat.GetCurrentCharactersTurn());
		// Wait (key 0) hands the turn on.
		Program.Do("key 0", TextWriter.Null);
		Assert.NotEqual(first, combat.GetCurrentCharactersTurn());
		// Flee (key 8): the prologue's fight cannot be run from, and a pop-up says so.
		StringWriter screen = new StringWriter();
		Program.Do("key 8", TextWriter.Null);
		Program.Do("screen", screen);
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Header: Unable To Run", screen.ToString());
		Assert.True(combat.IsCombatActive);
	}

	[Fact]
	public void TheConsolesFightCommandsActInARunningFight()
	{
		EnterTheProloguesFirstFight();
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		StringWriter screen = new StringWriter();
		Program.Do("setPartyHp 0 50", TextWriter.Null);
		Program.Do("screen", screen);
		Assert.Matches("PlayerStats\\(Clone\\)#\\d/HpText: 50 / ", screen.ToString());
		// A potion through the skill bar's use-item key (7): the bag opens, the potion is picked and held over the hurt
		// member whose turn it is; it heals them and ends the turn.
		BaseClass current = combat.GetCurrentCharactersTurn();
		Program.Do("setPartyHp " + PartyManager.Instance.GetCurrentParty().IndexOf(current) + " 10", TextWriter.Null);
		Program.Do("giveItem tio_smallHealthPotion", TextWriter.Null);
		Program.Do("key 7", TextWriter.Null);
		Program.Do("click Canvas/UseItemUi/ItemsScrollRect/Content/Item", TextWriter.Null);
		PlayerStatsUI portrait = combat.GetPlayerStatsUI(current);
		Program.Do("click Canvas/UseItemUi/Thumbnails/PlayerStats(Clone)#" + (System.Array.IndexOf(portrait.transform.parent.GetComponentsInChildren<PlayerStatsUI>(), portrait) + 1), TextWriter.Null);
		Assert.True(current.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 10);
		Assert.NotEqual(current, combat.GetCurrentCharactersTurn());
		// debugCombat lists the turn order, its round dividers among the units.
		int logged = ConsoleLog.Instance.log.Length;
		Program.Do("debugCombat", TextWriter.Null);
		Assert.Matches("TurnOrder\n0 [^\n]+\n(.*\n)*\\d+ NewRoundTurnorderObj", ConsoleLog.Instance.log.Substring(logged));
		// The party guards until the first foe stands on the grid (the foes come in from the first round's end; a freeze is
		// set on the foe's cell).
		for (int i = 0; i < 10 && combat.GetEnemies()[0].StageObject.Cell == null; i++)
		{
			Program.Do(combat.GetCurrentCharactersTurn().IsGoodGuy ? "key 9" : "wait 100", TextWriter.Null);
		}
		BaseEnemy first = combat.GetEnemies()[0];
		Program.Do("stunEnemy", TextWriter.Null);
		Assert.True(first.HasDebuff(ResistType.STUN));
		// A freeze clears the other conditions.
		Program.Do("freezeEnemy", TextWriter.Null);
		Assert.True(first.HasDebuff(ResistType.FREEZE));
		Assert.False(first.HasDebuff(ResistType.STUN));
	}

	[Fact]
	public void TheConsolesStartBattleOnTheWorldMapOpensTheDebugBattleAfterThePartyPick()
	{
		NewCompany.Start(2, 600);
		const string Prepare = "click Canvas/UiBottom/PrepareForDungeonScreen(Clone)/";
		foreach (string line in new[] { "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "startBattle Bandits", "key return", "key return", "key return", "key return",
			"key f", Prepare + "StartButton", "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)#1", "wait 600" })
		{
			Program.Do(line, TextWriter.Null);
		}
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Debug Battle", screen.ToString());
		// The event's choice brings the foes of the console's encounter onto the party's tile: the deployment opens.
		screen = new StringWriter();
		Program.Do("key 1", TextWriter.Null);
		Program.Do("screen", screen);
		Assert.Matches("Canvas/DeploymentUi\\(Clone\\)/HintBar/UiHintObject\\(Clone\\)(#\\d)?: Start Combat", screen.ToString());
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		Assert.Equal(4, PartyManager.Instance.GetCurrentParty().Count);
		Assert.NotEmpty(combat.GetEnemies());
		Program.Do("key f", TextWriter.Null);
		Assert.True(combat.IsCombatActive);
		Assert.IsType<CellGridStateUnitSelected>(combat.CellGrid.CellGridState);
	}

	[Fact]
	public void TheProloguesFirstFightIsWonByPlayAndTheRewardsScreenShowsEachSurvivorsXp()
	{
		EnterTheProloguesFirstFight();
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		IList<BaseClass> party = PartyManager.Instance.GetCurrentParty();
		for (int i = 0; i < 300 && combat.IsCombatActive; i++)
		{
			BaseClass current = combat.GetCurrentCharactersTurn();
			if (current != null && current.IsGoodGuy && current.StageObject.Cell != null && combat.CellGrid.CellGridState is CellGridStateUnitSelected)
			{
				for (int m = 0; m < party.Count; m++)
				{
					if (party[m].IsAlive && party[m].GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.6f)
					{
						Program.Do("setPartyHp " + m + " " + (int)party[m].GetMaxSubStat(CharacterEnums.CharacterSubStats.HP), TextWriter.Null);
					}
				}
				foreach (BaseEnemy foe in combat.GetEnemies().Where(e => e.IsAlive && e.StageObject.Cell != null && !e.HasDebuff(ResistType.STUN)))
				{
					Program.Do("stunEnemy", TextWriter.Null);
				}
				PlayATurn(current);
			}
			else
			{
				Program.Do("wait 100", TextWriter.Null);
			}
		}
		// The rewards screen shows each survivor's XP; F loots all and the dungeon map takes clicks again.
		Assert.False(combat.IsCombatActive);
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Equal(party.Count(p => p.IsAlive), System.Text.RegularExpressions.Regex.Matches(screen.ToString(), "PostCombatScreen\\(Clone\\)/Layout2?/EndOfCombatPartyXPGet\\(Clone\\)#\\d/ExtraInfo: \\(\\d+\\) XP").Count);
		Program.Do("key f", TextWriter.Null);
		screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.DoesNotContain("PostCombatScreen", screen.ToString());
		Assert.Matches("clickable: .*MapGrid/MapTileNormal\\(Clone\\)#4", screen.ToString());
	}
}
