/*
 * Simulates a war between two factions' houses, day by day. AdvanceDay, called once per day,
 * nudges the warscore toward the stronger side and settles battles that began at least ten days
 * before. Every thirty days it opens a battle against a defender city, and it ends the war at a
 * score of ±100 or after two years. EndWar records opinion changes between the two leaders,
 * destroys the battle markers and raises the war-over event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WarObject
{
	private const int DaysBetweenBattles = 30;
	private const int DaysBattleLasts = 10;

	public SimRulingHouse Attacker;
	public SimRulingHouse Defender;
	public List<SimRulingHouse> AttackerSide = new List<SimRulingHouse>();
	public List<SimRulingHouse> DefenderSide = new List<SimRulingHouse>();
	public List<CityDetails> AttackerSideCities = new List<CityDetails>();
	public List<CityDetails> DefenderSideCities = new List<CityDetails>();
	public List<WarBattleDestinationObj> Battles = new List<WarBattleDestinationObj>();
	public int StartDayOfWar;
	/// <summary>
	/// Stays -1 until the war ends.
	/// </summary>
	public int EndDayOfWar = -1;
	public int Warscore;
	public WarResult Result = WarResult.ACTIVE;
	private bool mVisualsOn;

	public WarObject()
	{
	}

	public WarObject(SimRulingHouse attacker, SimRulingHouse defender)
	{
		Attacker = attacker;
		Defender = defender;
		// Sides are copied when the war is created, so houses that join either faction later take
		// no part.
		AttackerSide = new List<SimRulingHouse>(attacker.Faction.AllHouses);
		DefenderSide = new List<SimRulingHouse>(defender.Faction.AllHouses);
		AttackerSideCities = attacker.Faction.GetCitiesInFaction();
		DefenderSideCities = defender.Faction.GetCitiesInFaction();
		StartDayOfWar = WorldInfo.Instance.CurrentDaySinceStartOfTime;
	}

	public List<SimRulingHouse> BothSides()
	{
		return AttackerSide.Concat(DefenderSide).ToList();
	}

	public void ModifyWarscore(bool attacking, int amount)
	{
		// Positive values favour the attacker; the score is clamped to -100..100, e.g. 95 plus 25
		// gives 100.
		Warscore = Mathf.Clamp(Warscore + (attacking ? amount : -amount), -100, 100);
	}

	public bool IsOver => Result != WarResult.ACTIVE;

	private static float SideStrength(List<SimRulingHouse> side)
	{
		return side.Where(h => h.IsActive).Sum(h => h.GetMilitaryStrength(false));
	}

	public bool AdvanceDay()
	{
		if (IsOver) return false;
		var today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		var attack = SideStrength(AttackerSide);
		var defend = SideStrength(DefenderSide);
		// A tie counts as the defender being stronger, so the score drops by 1.
		ModifyWarscore(attack > defend, 1);

		foreach (var battle in Battles)
			if (!battle.IsDecided && today >= battle.DayOfBattle + DaysBattleLasts)
				DecideBattle(battle, attack, defend);

		// Example: a war begun on day 100 opens battles on days 130, 160 and so on, never on its
		// first day. Each battle is decided from day 140 on; decisions run before new battles
		// open, so a battle is never decided on the day it starts.
		if ((today - StartDayOfWar) % DaysBetweenBattles == 0 && today != StartDayOfWar)
			StartBattle(today);

		// The end checks run after the battles, so a 25-point battle win can end the war the same
		// day.
		if (Warscore >= 100)
			EndWar(WarResult.SIDE_A_WON);
		else if (Warscore <= -100)
			EndWar(WarResult.SIDE_B_WON);
		else if (today - StartDayOfWar > WorldInfo.DAYS_IN_YEAR * 2)
			EndWar(WarResult.TRUCE);
		return IsOver;
	}

	private void StartBattle(int today)
	{
		// Targets come from the defender's faction as it is now, not from the city list taken at
		// creation, and must have a stage object.
		var targets = Defender.Faction.GetCitiesInFaction().Where(c => c.stageObject != null).ToList();
		if (targets.Count == 0) return;
		var target = targets[Random.Range(0, targets.Count)];
		var go = new GameObject("Battle " + target.CityNameDisplay);
		go.transform.position = target.stageObject.transform.position;
		var battle = go.AddComponent<WarBattleDestinationObj>();
		battle.Name = "Battle of " + target.CityNameDisplay;
		battle.UniqueId = go.name;
		battle.AttackingHouseLeader = Attacker;
		battle.BattleArea = target.stageObject;
		battle.DayOfBattle = today;
		// New markers follow the visibility last set by ToggleWarVisuals.
		go.SetActive(mVisualsOn);
		Battles.Add(battle);
		WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Besieged, target);
	}

	private void DecideBattle(WarBattleDestinationObj battle, float attack, float defend)
	{
		battle.IsDecided = true;
		var city = battle.BattleArea.Data;
		WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Besieged, city);
		if (attack > defend)
		{
			battle.Result = BattleResult.AWAY_TEAM_WIN;
			ModifyWarscore(true, 25);
			var loser = city.Ruler;
			// A city changes hands only if its ruler is on the defending side and keeps at least
			// one other city; it goes to the attacking leader.
			if (loser != null && DefenderSide.Contains(loser) && loser.CityIds.Count > 1)
			{
				loser.CityIds.Remove(city.UniqueId);
				battle.AttackingHouseLeader.CityIds.Add(city.UniqueId);
				WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Pillaged, city);
			}
		}
		else
		{
			battle.Result = BattleResult.HOME_TEAM_WIN;
			ModifyWarscore(false, 25);
		}
	}

	private void EndWar(WarResult result)
	{
		Result = result;
		EndDayOfWar = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		var reps = SimHouseDataManager.Instance.HouseRep;
		if (result == WarResult.SIDE_A_WON || result == WarResult.SIDE_B_WON)
		{
			var winner = result == WarResult.SIDE_A_WON ? Attacker : Defender;
			var loser = result == WarResult.SIDE_A_WON ? Defender : Attacker;
			// The loser's entry about the winner gets LostAWar, and the winner's entry about the
			// loser gets WonAWar; only the two leaders are touched, not their allies.
			reps[loser.UNIQUE_ID][winner.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.LostAWar);
			reps[winner.UNIQUE_ID][loser.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.WonAWar);
		}
		else
		{
			reps[Attacker.UNIQUE_ID][Defender.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.PeacefulResolution);
			reps[Defender.UNIQUE_ID][Attacker.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.PeacefulResolution);
		}
		// The null check skips markers already destroyed elsewhere.
		foreach (var battle in Battles)
			if (battle != null)
				Object.Destroy(battle.gameObject);
		Battles.Clear();
		EventManager.Instance.TriggerWarOver(this, result);
	}

	public void ToggleWarVisuals(bool vis)
	{
		mVisualsOn = vis;
		foreach (var battle in Battles)
			if (battle != null)
				battle.gameObject.SetActive(vis);
	}
}
