using System.Collections.Generic;
using Xunit;

/// <summary>The world simulation's jobs: bounties on the company, the realm's houses, cities and days.</summary>
[Collection("Engine")]
public class WorldTests
{
	[Fact]
	public void ABountysBribeGrowsWithSeverityAndTargetsAndPayingItOffCostsThreeBribes()
	{
		var light = new BountyAgainstPlayer { Severity = BountySeverity.LIGHT, TargetIds = new List<string> { "a" } };
		var severe = new BountyAgainstPlayer { Severity = BountySeverity.SEVERE, TargetIds = new List<string> { "a", "b", "c" } };
		Assert.Equal(100, light.GetBribeAmount());
		// 1000 for a severe bounty, plus a quarter for each of the two extra targets.
		Assert.Equal(1500, severe.GetBribeAmount());
		Assert.Equal(4500, severe.GetPayoffAmount());
	}
}
