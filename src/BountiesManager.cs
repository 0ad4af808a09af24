/*
 * Keeps the bounties set against the player's characters and the names of events they can trigger.
 * AddBounty records target and kingdom ids with an expiry date. AdvanceDay drops expired bounties
 * and plays their follow-up event. DoDungeonEventCheck rolls bounties in the current kingdom for a
 * dungeon event. SaveData and LoadData must keep the same order: the count, each bounty, then the
 * event names.
 */
using System.Collections.Generic;
using UnityEngine;

public class BountiesManager
{
	public List<BountyAgainstPlayer> Bounties = new List<BountyAgainstPlayer>();
	private List<string> BountyEvents = new List<string>();

	public void AddBounty(List<BaseClass> targets, BountySource source, BountySeverity severity, List<Kingdom> applyTo, string description, string sourceName)
	{
		AddBounty(targets, source, severity, applyTo, description, sourceName, "");
	}

	public void AddBounty(List<BaseClass> targets, BountySource source, BountySeverity severity, List<Kingdom> applyTo, string description, string sourceName, string eventAfterExpiring)
	{
		var bounty = new BountyAgainstPlayer();
		foreach (var t in targets)
			bounty.TargetIds.Add(t.UNIQUE_ID.Value);
		// Null kingdoms and repeated ids are skipped, so each kingdom id is stored once.
		foreach (var k in applyTo)
			if (k != null && !bounty.KingdomIds.Contains(k.IdName))
				bounty.KingdomIds.Add(k.IdName);
		bounty.Source = source;
		bounty.Severity = severity;
		bounty.BountyDescription = description;
		bounty.BountyCreator = sourceName;
		bounty.EventAfterExpiring = eventAfterExpiring ?? "";
		bounty.CreationDate = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		// Lasts one year per severity step: LIGHT (0) expires one year after creation, SEVERE (3)
		// four years after.
		bounty.ExpirationDate = bounty.CreationDate + WorldInfo.DAYS_IN_YEAR * ((int) severity + 1);
		Bounties.Add(bounty);
	}

	public bool CheckIfBountyExists(string sourceId)
	{
		var name = sourceId;
		// A house or city id is turned into its display name, and a bounty matches when its
		// creator equals that name or the raw id.
		if (SimHouseDataManager.Instance.Houses.TryGetValue(sourceId, out var house))
			name = house.HouseNameDisplay;
		else if (RealmSimManager.Instance.CitiesDictionary.TryGetValue(sourceId, out var city))
			name = city.CityNameDisplay;
		return Bounties.Exists(b => b.BountyCreator == name || b.BountyCreator == sourceId);
	}

	public void PayOffBounty(BountyAgainstPlayer bounty)
	{
		GuildManager.Instance.ModifyGold(-bounty.GetPayoffAmount(), GuildManager.GoldOriginType.PayBountyBribe);
		Bounties.Remove(bounty);
	}

	public void AddBountyEvent(string eventName)
	{
		if (!BountyEvents.Contains(eventName))
			BountyEvents.Add(eventName);
	}

	public BountyDungeonEvent DoDungeonEventCheck()
	{
		// With no event names registered, no dungeon event can be picked.
		if (BountyEvents.Count == 0) return null;
		var kingdom = GuildManager.Instance.GetCurrentKingdom();
		// Chance out of 100 by severity: a MEDIUM bounty fires when Random.Range(0, 100) is 0 to
		// 19, which is 20%. The first bounty to succeed is returned and later bounties are not
		// rolled. With no current kingdom, every bounty is rolled.
		int[] chance = { 10, 20, 35, 50 };
		foreach (var bounty in Bounties)
		{
			if (kingdom != null && !bounty.KingdomIds.Contains(kingdom.IdName)) continue;
			if (Random.Range(0, 100) < chance[(int) bounty.Severity])
				return new BountyDungeonEvent { Bounty = bounty, EventName = BountyEvents[Random.Range(0, BountyEvents.Count)] };
		}
		return null;
	}

	public void AdvanceDay()
	{
		var today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		for (var i = 0; i < Bounties.Count; i++)
		{
			var bounty = Bounties[i];
			if (today < bounty.ExpirationDate) continue;
			// The i-- keeps the loop on the element that moved into the removed slot. A bounty
			// expires on its expiration day itself.
			Bounties.RemoveAt(i--);
			if (bounty.EventAfterExpiring != "")
				ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(bounty.EventAfterExpiring);
		}
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(Bounties.Count);
		foreach (var b in Bounties) b.SaveData(writer);
		writer.Write(BountyEvents);
	}

	public void LoadData(ES2Reader reader)
	{
		Bounties = new List<BountyAgainstPlayer>();
		var bountyCount = reader.Read<int>();
		for (var i = 0; i < bountyCount; i++)
		{
			var b = new BountyAgainstPlayer();
			b.LoadData(reader);
			Bounties.Add(b);
		}
		BountyEvents = reader.ReadList<string>();
	}
}
