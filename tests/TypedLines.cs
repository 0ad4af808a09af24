using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Lines a player types, shared by the job tests.</summary>
static class TypedLines
{
	/// <summary>Types the lines, then returns what `screen` shows.</summary>
	public static string Screen(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Do(line, TextWriter.Null);
		}
		StringWriter screen = new StringWriter();
		Program.Do("screen", screen);
		return screen.ToString();
	}

	public static string At(Cell cell) => "click " + Path(cell);

	/// <summary>A cell's path: its place among the grid's active cells, which all share one name.</summary>
	public static string Path(Cell cell) => "CellGrid/Hexagon#" + (System.Array.IndexOf(cell.transform.parent.GetComponentsInChildren<Cell>(), cell) + 1);

	/// <summary>A stats panel's place among its bar's panels, as a click names it (`PlayerStats(Clone)#2`).</summary>
	public static string Place(PlayerStatsUI panel) => "#" + (System.Array.IndexOf(panel.transform.parent.GetComponentsInChildren<PlayerStatsUI>(), panel) + 1);

	/// <summary>The party's health: the sum of each member's share of their most.</summary>
	public static float PartyHealth() => PartyManager.Instance.GetCurrentParty().Sum(member => member.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP));

	/// <summary>One turn of the party member whose turn it is: the basic attack (the skill bar's key 1) on the nearest
	/// foe, else (out of reach) a step towards it; a guard (key 9) if the turn is still on.</summary>
	public static void PlayATurn(BaseClass member)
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

	/// <summary>Ends the deployment (key F) and wins the fight by play: on each party turn `setPartyHp` on a member under
	/// 60%, `stunEnemy` once per foe on the grid, then the turn; on the enemies' turns `wait 100`.</summary>
	public static void WinTheFight()
	{
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		for (int i = 0; i < 300 && combat.IsCombatActive; i++)
		{
			BaseClass current = combat.GetCurrentCharactersTurn();
			if (current != null && current.IsGoodGuy && current.StageObject.Cell != null && combat.CellGrid.CellGridState is CellGridStateUnitSelected)
			{
				KeepThePartyUp();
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
		Assert.False(combat.IsCombatActive);
	}

	/// <summary>`setPartyHp` to the most on each living member under 60% of it.</summary>
	public static void KeepThePartyUp()
	{
		IList<BaseClass> party = PartyManager.Instance.GetCurrentParty();
		for (int m = 0; m < party.Count; m++)
		{
			if (party[m].IsAlive && party[m].GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.6f)
			{
				Program.Do("setPartyHp " + m + " " + (int)party[m].GetMaxSubStat(CharacterEnums.CharacterSubStats.HP), TextWriter.Null);
			}
		}
	}
}
