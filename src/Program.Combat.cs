// The start's piece for combat.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>Registers this part's scenes and prefabs.</summary>
	static void RegisterCombat()
	{
	}

	/// <summary>The Dungeon scene's fight: the combat screens, the players and the hex grid; the turn order bar that the combat engine points at.</summary>
	static TurnOrderUI CombatScene(GameObject canvas)
	{
		// The skill bar: its highlights and twelve ability slots, in place before it wakes.
		GameObject skillbar = Make(Make(canvas.transform, "CombatUI", "CombatUI", "UnityEngine.CanvasGroup").transform, "Skillbar", null, "UnityEngine.CanvasGroup");
		foreach (string highlight in new[] { "AbilityHighlight", "AbilityHighlightSmall", "AbilitySelect" })
		{
			Make(skillbar.transform, highlight, null, "UnityEngine.UI.Image");
		}
		SkillUI[] skills = new SkillUI[12];
		for (int i = 0; i < skills.Length; i++)
		{
			skills[i] = Make(skillbar.transform, "Ability" + i, null, "UnityEngine.UI.Image", "SkillUI").GetComponent<SkillUI>();
		}
		skillbar.AddComponent<SkillbarUI>();
		Set(skillbar, "SkillbarUI", "Skills", skills);
		// The one turn order bar, which the combat engine and the target panel point at.
		GameObject turnOrder = Make(canvas.transform, "TurnOrder", "TurnOrder", "TurnOrderUI");
		Make(turnOrder.transform, "Reinforcements", null, "TMPro.TextMeshProUGUI", "UiElementWithTooltip");
		GameObject target = Make(canvas.transform, "TargetStats", "TargetStatsUI");
		Make(target.transform, "HealthText", null, "TMPro.TextMeshProUGUI");
		Make(target.transform, "CharacterName", null, "TMPro.TextMeshProUGUI");
		Make(Make(target.transform, "Info", null).transform, "Defense", null, "TMPro.TextMeshProUGUI");
		Make(target.transform.Find("Info"), "ChanceToHit", null, "TMPro.TextMeshProUGUI");
		target.AddComponent<TargetStatsUI>();
		Set(target, "TargetStatsUI", "TurnOrderUi", turnOrder.GetComponent<TurnOrderUI>());
		GameObject other = Make(canvas.transform, "CombatUIOther", null);
		Make(other.transform, "PlayerTeamStats", null, "PlayerTeamStatsUI");
		Make(other.transform, "EnemyTeamStats", null, "EnemyTeamStatsUI");
		Make(canvas.transform, "HealthBarOverlays", "HealthBarOverlays");
		Make(canvas.transform, "ObjectiveTracker", "ObjectiveTracker", "ObjectiveTrackerUi");
		// The fight's players (the party, then the enemies' AI), outside the grid.
		GameObject players = Make(null, "Players", null);
		Set(Make(players.transform, "Player", null, "Player"), "Player", "PlayerNumber", 0);
		Set(Make(players.transform, "Enemies", null, "TioAiFlow"), "TioAiFlow", "PlayerNumber", 1);
		// The hex grid: rows of 9 odd-row-shifted cells; Cells[19] (row 2, column 1) is the top-left corner of a tile's
		// combat area.
		GameObject grid = Make(null, "CellGrid", null, "CellGrid", "TioUnitDeploymentGenerator");
		Set(grid, "CellGrid", "PlayersParent", players.transform);
		for (int row = 0; row < 12; row++)
		{
			for (int col = 0; col < 9; col++)
			{
				MyHexagon cell = Make(grid.transform, "Hex" + col + "_" + row, null, "MyHexagon").GetComponent<MyHexagon>();
				cell.OffsetCoord = new Vector2(col, row);
				cell.HexGridType = HexGridType.odd_r;
				cell.MovementCost = 1;
				cell.transform.localPosition = new Vector3(col * 134 + (row % 2 == 1 ? 67 : 0), -row * 75, 0);
				CircleCollider2D hit = cell.gameObject.AddComponent<CircleCollider2D>();
				hit.isTrigger = true;
				hit.radius = 30;
			}
		}
		return turnOrder.GetComponent<TurnOrderUI>();
	}
}
