using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The company part: reputation, the monthly books and the inventory window.</summary>
[Collection("Engine")]
public class CompanyTests
{
	[Fact]
	public void ReputationStandingFollowsTheValueAndStopsAtTheEnds()
	{
		var rep = new GuildReputation();
		Assert.Equal(ReputationStatus.NEUTRAL, rep.Status);
		rep.SetReputation(40);
		Assert.Equal(ReputationStatus.FRIENDS, rep.Status);
		// Adding 500 clamps the value at 100, where the percent reads 1; subtracting 500 then
		// clamps at the low end, where it reads 0.
		rep.ModifyReputation(500);
		Assert.Equal(100f, rep.Reputation);
		Assert.Equal(ReputationStatus.GREAT_FRIENDS, rep.Status);
		Assert.Equal(1f, rep.ReputationPercent);
		rep.ModifyReputation(-500);
		Assert.Equal(ReputationStatus.ENEMIES, rep.Status);
		Assert.Equal(0f, rep.ReputationPercent);
		rep.SetReputation(-20);
		Assert.Equal(ReputationStatus.HOSTILE, rep.Status);
	}

	/// <summary>The game's managers, from the start's Global prefab, as SystemsManager.Instance makes them when first needed.</summary>
	static void MakeCompany()
	{
		Program.Start(false);
		// Instantiates Global only when no GuildManager exists yet, so later calls in the same run
		// reuse the first managers.
		if (GuildManager.Instance == null)
			Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab"));
	}

	[Fact]
	public void ACostLargerThanThePurseEmptiesItAndIsBookedInFull()
	{
		MakeCompany();
		GuildManager.Instance.ModifyGold(100, GuildManager.GoldOriginType.MiscIncome);
		// The purse of 100 stops at 0 rather than going negative, yet the salary is booked as the
		// full 250, so profit reads 100 - 250 = -150.
		GuildManager.Instance.ModifyGold(-250, GuildManager.GoldOriginType.SalaryCosts, sendNotification: false);
		Assert.Equal(0, GuildManager.Instance.Gold);
		Assert.Equal(250, GuildManager.Instance.CurrentMonthlyData.SalaryCosts);
		Assert.Equal(-150, GuildManager.Instance.CurrentMonthlyData.Profit);
	}

	[Fact]
	public void ClosingTheMonthFilesItsBooksAndStartsAnEmptyMonth()
	{
		MakeCompany();
		GuildManager.Instance.ModifyGold(30, GuildManager.GoldOriginType.MissionReward);
		GuildManager.Instance.ModifyGold(-50, GuildManager.GoldOriginType.DailyUpkeep);
		// Files the month: income 30 minus upkeep 50 gives the report's profit of -20, and the new
		// month starts with zero income.
		GuildManager.Instance.AdvanceMonth();
		GuildMonthlyReportData report = GuildManager.Instance.GetLatestMonthlyReport();
		Assert.Equal(-20, report.Profit);
		Assert.Equal(30, report.TotalGold);
		Assert.Equal(0, GuildManager.Instance.CurrentMonthlyData.TotalGoldIncome);
		Assert.Equal(30, GuildManager.Instance.GoldReceivedAllTime);
		Assert.Equal(-20f, GuildManager.Instance.GetAverageProfits());
	}

	class TestInventory : Inventory
	{
		/// <summary>
		/// Supplies the slot and item objects that openInventory copies into SlotContainer.
		/// </summary>
		public void UsePrefabs(GameObject slot, GameObject item) { prefabSlot = slot; prefabItem = item; }
	}

	static Item MakeItem(string id, int maxStack) => new Item { uniqueID = id, itemName = id, maxStack = maxStack, itenCount = 1 };

	[Fact]
	public void InventoryStacksTheSameItemAndLeavesOutWhatDoesNotFit()
	{
		Program.Start(false);
		var go = new GameObject("Inventory");
		var inv = go.AddComponent<TestInventory>();
		inv.SlotContainer = new GameObject("Slots");
		inv.SlotContainer.transform.SetParent(go.transform, false);
		inv.UsePrefabs(new GameObject("Slot"), new GameObject("Item"));
		inv.width = 2;
		inv.height = 1;
		// A width of 2 and a height of 1 give two slots under SlotContainer.
		inv.openInventory();
		Assert.Equal(2, inv.SlotContainer.transform.childCount);

		// Two potions with the same uniqueID and a maxStack of 10 merge into one stack with a
		// count of 2.
		inv.addItemToInventory(MakeItem("potion", 10));
		inv.addItemToInventory(MakeItem("potion", 10));
		Assert.Single(inv.ItemsInInventory);
		Assert.Equal(2, inv.ItemsInInventory[0].itenCount);

		inv.addItemToInventory(MakeItem("sword", 1));
		// Both slots already hold the potion stack and the sword, so the axe is left out.
		inv.addItemToInventory(MakeItem("axe", 1));
		Assert.Equal(new[] { "potion", "sword" }, inv.ItemsInInventory.Select(i => i.uniqueID));
		// A newly made sword gets -1 even though its id matches the stored one.
		Assert.Equal(-1, inv.getPositionOfItem(MakeItem("sword", 1)));
	}
}
