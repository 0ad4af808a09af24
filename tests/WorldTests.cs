using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world simulation's jobs: a new game's realm, the simulated day, travel, opinions and bounties.</summary>
[Collection("Engine")]
public class WorldTests : System.IDisposable
{
	/// <summary>The game's static flags go back to how a fresh start finds them.</summary>
	public void Dispose()
	{
		WorldInfo.IS_DEBUG_SIMMING = false;
		TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED = false;
	}

	static readonly string[] Cities = { "andilon", "graveswood", "veldmar", "brookhaven", "sarhold", "fenwick", "dragmoor" };

	/// <summary>A new game that skips the prologue, from the start, and frames until the realm reports the world loaded.</summary>
	static void StartNewGame()
	{
		NewCompany.Start(2, 0);
		// The realm is ready once the map's city markers are linked and the world reports loaded.
		for (int i = 0; i < 3000 && !(RealmSimManager.Instance.WorldFinishedLoading && Linked()); i++)
			EngineHost.RunFrame();
		// Scripted scenes stay out of the simulated days, as when the world is simulated in debug.
		WorldInfo.IS_DEBUG_SIMMING = true;
	}

	static bool Linked()
	{
		var city = RealmSimManager.Instance.GetCityDetails("andilon");
		return city != null && city.stageObject != null;
	}

	[Fact]
	public void ANewGameBuildsTheRealmFromTheDataAndReachesTheWorldMap()
	{
		StartNewGame();
		Assert.True(RealmSimManager.Instance.WorldFinishedLoading);
		Assert.Equal("WorldMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.HouseDataLoaded));
		Assert.True(DynamicDataManager.Instance.IsSigmentLoaded(DynamicDataIsLoadedEnum.ReligionLoaded));
		Assert.Equal(Cities.OrderBy(c => c), RealmSimManager.Instance.GetCities().Select(c => c.UniqueId).OrderBy(c => c));
		Assert.All(RealmSimManager.Instance.GetCities(), c => Assert.NotNull(c.Ruler));
		var north = RealmSimManager.Instance.GetKingdom("NorthernHold");
		Assert.Equal("andilon", north.Capital.UniqueId);
		Assert.Equal(CitySize.Large, north.Capital.Size);
		Assert.False(RealmSimManager.Instance.GetKingdom("Dragate").IsVisible);
		// Graves is sworn to Arnhold, so both share Arnhold's faction.
		var graves = RealmSimManager.Instance.GetCityDetails("graveswood").Ruler;
		Assert.Equal("Arnhold", graves.Faction.Liege.HouseNameDisplay);
		Assert.Equal("Vismyr", RealmSimManager.Instance.GetCityDetails("andilon").MajorReligion.ReligionName);
	}

	[Fact]
	public void SimulatedDaysMoveTheDateAndTheCitiesEconomies()
	{
		StartNewGame();
		var day = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		var andilon = RealmSimManager.Instance.GetCityDetails("andilon");
		var wealth = andilon.GetResource(ResourceId.Wealth).ResourceCur;
		for (int i = 0; i < 40; i++)
			RealmSimManager.Instance.SimulateDay();
		Assert.Equal(day + 40, WorldInfo.Instance.CurrentDaySinceStartOfTime);
		Assert.True(andilon.GetResource(ResourceId.Wealth).ResourceCur > wealth);
		// Graveswood uses stone without producing any, so its stores shrink day by day.
		var graveswoodStone = RealmSimManager.Instance.GetCityDetails("graveswood").GetResource(ResourceId.Stone);
		Assert.True(graveswoodStone.ResourceCur < graveswoodStone.ResourceMax / 2);
	}

	[Fact]
	public void TheCompanyTravelsAlongTheFoundPathAndArrivesAfterDaysPass()
	{
		StartNewGame();
		var start = RealmSimManager.Instance.GetCityDetails("andilon").stageObject.transform.position;
		WorldInfo.Instance.PlayerMapIconTransform.position = start;
		GuildManager.Instance.GuildWorldMapLocation = start;
		var veldmar = RealmSimManager.Instance.GetCityDetails("veldmar").stageObject;
		GameObject.Find("TargetPos").transform.position = veldmar.transform.position;
		var player = WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>();
		GameObject.Find("AStar").GetComponent<AstarPath>().Scan();
		player.TrySearchPath();
		Assert.True(player.CurrentNodePath.Count > 2);
		var day = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		RealmSimManager.Instance.TravelToDestination(veldmar);
		for (int i = 0; i < 3000 && player.canMove; i++)
			EngineHost.RunFrame();
		Assert.Equal(veldmar.transform.position, WorldInfo.Instance.PlayerMapIconTransform.position);
		Assert.Same(veldmar, GuildManager.Instance.DestinationNode);
		Assert.False(WorldInfo.Instance.IsSimRunning);
		// 400 units at 35 a day.
		Assert.InRange(WorldInfo.Instance.CurrentDaySinceStartOfTime - day, 10, 13);
	}

	[Fact]
	public void OpinionsStackOnlyWhenTheirKindSaysSoAndExpireAfterTheirDuration()
	{
		StartNewGame();
		var arnhold = RealmSimManager.Instance.GetHouse("arnhold");
		var veld = RealmSimManager.Instance.GetHouse("Veld");
		var rep = SimHouseDataManager.Instance.HouseRep[veld.UNIQUE_ID][arnhold.UNIQUE_ID];
		rep.RemoveAllOpinions();
		rep.AddOpinionMod(OpinionModifierEnum.RaidedMyLands);
		rep.AddOpinionMod(OpinionModifierEnum.RaidedMyLands);
		Assert.Single(rep.GetOpinionIfExists(OpinionModifierEnum.RaidedMyLands));
		Assert.Equal(RelationshipStatus.HOSTILE, rep.GetRelationshipStatus());
		rep.AddOpinionMod(OpinionModifierEnum.Raider);
		rep.AddOpinionMod(OpinionModifierEnum.Raider);
		Assert.Equal(2, rep.GetOpinionIfExists(OpinionModifierEnum.Raider).Count);
		Assert.Equal(-45, rep.Rep);
		// Raider lasts 480 days; the raid on the lands as long.
		for (int i = 0; i < 481; i++)
			WorldInfo.Instance.AdvanceDay();
		rep.UpdateLogic();
		Assert.Empty(rep.GetOpinionIfExists(OpinionModifierEnum.RaidedMyLands));
		Assert.Empty(rep.GetOpinionIfExists(OpinionModifierEnum.Raider));
		// What stays is the new year's peace (+5) and their different faiths (-10).
		Assert.Equal(-5, rep.Rep);
		Assert.Equal(RelationshipStatus.NEUTRAL, rep.GetRelationshipStatus());
	}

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
