/*
 * A bounty on one or more characters: who set it, how severe it is, in which kingdoms it applies,
 * when it expires, and what it costs to bribe or pay off. SaveData and LoadData must keep the same
 * field order.
 */
using System.Collections.Generic;

public class BountyAgainstPlayer
{
	public List<string> TargetIds = new List<string>();
	public BountySource Source;
	public BountySeverity Severity;
	public List<string> KingdomIds = new List<string>();
	public string BountyDescription = "";
	public string BountyCreator = "";
	public string EventAfterExpiring = "";
	public int CreationDate;
	public int ExpirationDate;

	public int GetBribeAmount()
	{
		int[] bySeverity = { 100, 250, 500, 1000 };
		var baseAmount = bySeverity[(int) Severity];
		// Each target beyond the first adds a quarter of the base, in integer math: HIGH (500)
		// with 3 targets gives 500 + 500 * 2 / 4 = 750.
		return baseAmount + baseAmount * System.Math.Max(0, TargetIds.Count - 1) / 4;
	}

	public int GetPayoffAmount()
	{
		// The payoff is three times the bribe, so 750 becomes 2250.
		return GetBribeAmount() * 3;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(TargetIds);
		writer.Write(Source);
		writer.Write(Severity);
		writer.Write(KingdomIds);
		writer.Write(BountyDescription);
		writer.Write(BountyCreator);
		writer.Write(EventAfterExpiring);
		writer.Write(CreationDate);
		writer.Write(ExpirationDate);
	}

	public void LoadData(ES2Reader reader)
	{
		TargetIds = reader.ReadList<string>();
		Source = reader.Read<BountySource>();
		Severity = reader.Read<BountySeverity>();
		KingdomIds = reader.ReadList<string>();
		BountyDescription = reader.Read<string>();
		BountyCreator = reader.Read<string>();
		EventAfterExpiring = reader.Read<string>();
		CreationDate = reader.Read<int>();
		ExpirationDate = reader.Read<int>();
	}
}
