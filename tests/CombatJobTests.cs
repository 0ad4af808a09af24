using System.Collections;
using System.IO;
using System.Reflection;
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

	/// <summary>The prologue's party meets the foes of the debug battle in the entrance's room, and the fight's deployment
	/// opens. The dungeon is not walkable yet and startBattle stops at the dungeon's hint bar, so the room is shown as
	/// ShowParty shows it after its hints, and the time-mod pop-up (which waits on its closing clip) is taken away.</summary>
	static void StartTheDebugBattle()
	{
		EnterThePrologueDungeon();
		foreach (NewTimeModPop popup in Object.FindObjectsOfType<NewTimeModPop>())
		{
			Object.Destroy(popup.gameObject);
		}
		TioDungeons dungeons = TioDungeons.Instance;
		dungeons.MapManager.IsReadyToMove = false;
		dungeons.MapManager.ShowingMap = false;
		CombatEngineTIO.Instance.DeploymentEnabled = true;
		dungeons.StartCoroutine((IEnumerator)typeof(TioDungeons).GetMethod("ShowDungeonVisuals", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dungeons, new object[] { "" }));
		foreach (string line in new[] { "wait 600", "runEvent SE.DEBUG_BATTLE", "key 1", "wait 600" })
		{
			Assert.True(Program.Do(line, TextWriter.Null));
		}
	}

	/// <summary>Guards with each party member whose turn it is (the skill bar's slot 9) while the enemies act, for at
	/// most the given number of lines or until the test holds.</summary>
	static void GuardWhile(System.Func<bool> going, int lines)
	{
		for (int i = 0; i < lines && going(); i++)
		{
			BaseClass current = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
			bool ours = current != null && current.IsGoodGuy && CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateUnitSelected;
			Program.Do(ours ? "click Canvas/CombatUI/Skillbar/Ability9" : "wait 60", TextWriter.Null);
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
	public void TheFightIsDeployedThenAUnitMovesAndTheEnemiesAttackWhileThePartyGuards()
	{
		StartTheDebugBattle();
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		Assert.Matches("Canvas/DeploymentUi\\(Clone\\)/HintBar/UiHintObject\\(Clone\\)(#\\d)?: Start Combat", screen.ToString());
		Assert.Matches("Canvas/CombatUIOther/EnemyTeamStats/EnemyStats\\(Clone\\)(#\\d)?/CharacterName: Outlaw", screen.ToString());
		Program.Do("key f", TextWriter.Null);
		Assert.IsType<CellGridStateUnitSelected>(CombatEngineTIO.Instance.CellGrid.CellGridState);
		// The first unit walks to a free neighbouring cell.
		BaseClass first = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		Cell to = first.StageObject.Cell.GetNeighbours(CombatEngineTIO.Instance.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do("click CellGrid/" + to.name, TextWriter.Null);
		Assert.Equal(to, first.StageObject.Cell);
		Assert.Equal(to.transform.position.x, first.StageObject.transform.position.x);
		// The party guards; the enemies come and strike.
		float health = PartyHealth();
		GuardWhile(() => PartyHealth() == health, 60);
		Assert.True(PartyHealth() < health);
	}
}
