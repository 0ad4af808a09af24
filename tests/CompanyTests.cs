using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The company, town, items, inventory and resting part: reputation, the monthly books, the
/// inventory window, and the shipped loot, perk and council data its loaders read.</summary>
[Collection("Engine")]
public class CompanyTests
{
	static string Data(string file) => Path.Combine(Application.streamingAssetsPath, "Data", file);

	/// <summary>The data files hold one JSON object a line, as the loaders' splitter reads them.</summary>
	static List<T> Read<T>(string file) =>
		File.ReadAllLines(Data(file)).Where(l => l.Trim() != "").Select(JsonConvert.DeserializeObject<T>).ToList();

	[Fact]
	public void ReputationStandingFollowsTheValueAndStopsAtTheEnds()
	{
		var rep = new GuildReputation();
		Assert.Equal(ReputationStatus.NEUTRAL, rep.Status);
		rep.SetReputation(40);
		Assert.Equal(ReputationStatus.FRIENDS, rep.Status);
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

	[Fact]
	public void MonthlyBooksSplitIncomeFromExpensesAndSurviveASave()
	{
		var month = new GuildMonthlyReportData { MissionIncome = 300, GoldLooted = 50, SoldItemsGold = 20, SalaryCosts = 200, DailyUpkeep = 30, CouncilCosts = 150 };
		month.QuestsCompletedAtDifficulty[2] = 3;
		month.AdviserSuggestion = "Keep an eye on salaries.";
		Assert.Equal(370, month.TotalGoldIncome);
		Assert.Equal(380, month.TotalGoldExpenses);
		Assert.Equal(-10, month.Profit);

		string path = "saves/company-test-" + Guid.NewGuid().ToString("N") + ".sav";
		try
		{
			using (ES2Writer writer = ES2Writer.Create(path))
			{
				month.SaveData(writer);
				writer.Save(false);
			}
			var loaded = new GuildMonthlyReportData();
			using (ES2Reader reader = ES2Reader.Create(path))
				loaded.LoadData(reader);
			Assert.Equal(month.Profit, loaded.Profit);
			Assert.Equal(150, loaded.CouncilCosts);
			Assert.Equal(3, loaded.QuestsCompletedAtDifficulty[2]);
			Assert.Equal(GuildMonthlyReportData.NUM_DIFFICULTY_LEVELS, loaded.QuestsCompletedAtDifficulty.Count);
			Assert.Equal("Keep an eye on salaries.", loaded.AdviserSuggestion);
		}
		finally { ES2.Delete(path); }
	}

	/// <summary>The managers the coin path reaches, on one object, as the start's Global prefab holds them, and the
	/// console with its debug commands.</summary>
	static void MakeCompany()
	{
		EngineHost.Reset();
		var global = new GameObject("Global");
		global.tag = "Global";
		foreach (var type in new[] { typeof(GameSceneManager), typeof(WorldInfo), typeof(AchievementManager), typeof(TIO.Quests.QuestAndDialogueLoader), typeof(GuildManager) })
			global.AddComponent(type);
		// The data manager is internal to the game; the month's report asks it for council suggestions.
		global.AddComponent(typeof(GuildManager).Assembly.GetType("DynamicDataManager"));
		var console = new GameObject("Console");
		new GameObject("Input").transform.SetParent(console.transform, false);
		var gui = new GameObject("GUI");
		gui.transform.SetParent(console.transform, false);
		new GameObject("ConsoleGUI").transform.SetParent(gui.transform, false);
		console.AddComponent<ConsoleInitializer>().OnEnableDebug(true);
	}

	[Fact]
	public void GiveCoinCommandAddsToTheCompanysCoinAndTheMonthsIncome()
	{
		MakeCompany();
		int before = GuildManager.Instance.Gold;
		ConsoleCommandsRepository.Instance.RunLine("giveCoin 100");
		Assert.Equal(before + 100, GuildManager.Instance.Gold);
		Assert.Equal(100, GuildManager.Instance.CurrentMonthlyData.MiscIncome);
		Assert.Equal(100, GuildManager.Instance.GoldReceivedThisMonth);
	}

	[Fact]
	public void ACostLargerThanThePurseEmptiesItAndIsBookedInFull()
	{
		MakeCompany();
		GuildManager.Instance.ModifyGold(100, GuildManager.GoldOriginType.MiscIncome);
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
		public void UsePrefabs(GameObject slot, GameObject item) { prefabSlot = slot; prefabItem = item; }
	}

	static Item MakeItem(string id, int maxStack) => new Item { uniqueID = id, itemName = id, maxStack = maxStack, itenCount = 1 };

	[Fact]
	public void InventoryStacksTheSameItemAndLeavesOutWhatDoesNotFit()
	{
		EngineHost.Reset();
		var go = new GameObject("Inventory");
		var inv = go.AddComponent<TestInventory>();
		inv.SlotContainer = new GameObject("Slots");
		inv.SlotContainer.transform.SetParent(go.transform, false);
		inv.UsePrefabs(new GameObject("Slot"), new GameObject("Item"));
		inv.width = 2;
		inv.height = 1;
		inv.openInventory();
		Assert.Equal(2, inv.SlotContainer.transform.childCount);

		inv.addItemToInventory(MakeItem("potion", 10));
		inv.addItemToInventory(MakeItem("potion", 10));
		Assert.Single(inv.ItemsInInventory);
		Assert.Equal(2, inv.ItemsInInventory[0].itenCount);

		inv.addItemToInventory(MakeItem("sword", 1));
		inv.addItemToInventory(MakeItem("axe", 1));
		Assert.Equal(new[] { "potion", "sword" }, inv.ItemsInInventory.Select(i => i.uniqueID));
		Assert.Equal(-1, inv.getPositionOfItem(MakeItem("sword", 1)));
	}

	[Fact]
	public void ShippedGearGivesEveryStartingClassAWeaponAndEveryGearTypeAnItem()
	{
		// The loot loader sorts every weapon, armor and offhand type's list and the start hands each
		// class a common weapon: a type or class without one stops the load or the new game.
		var weapons = Read<LootObjectJson>("Items/Loot/weapons.json");
		foreach (WeaponTypeEnum type in Enum.GetValues(typeof(WeaponTypeEnum)).Cast<WeaponTypeEnum>().Where(t => t != WeaponTypeEnum.TOTAL))
			Assert.Contains(weapons, w => w.type == type.ToString());
		foreach (string dir in Directory.GetFiles(Data("Actors/CharacterClasses"), "*TIOcharacterConfig.json", SearchOption.AllDirectories))
		{
			string cls = Path.GetFileName(Path.GetDirectoryName(dir));
			Assert.Contains(weapons, w => w.classReq.Contains(cls) && w.rarity == (int)RarityTier.Common && w.durability != "-1");
		}
		var armor = Read<LootObjectJson>("Items/Loot/armor.json");
		foreach (ArmorTypeEnum type in new[] { ArmorTypeEnum.light, ArmorTypeEnum.medium, ArmorTypeEnum.heavy })
			Assert.Contains(armor, a => a.type == type.ToString() && a.rarity == (int)RarityTier.Common);
		Assert.Contains(armor, a => a.type == "medium" && a.rarity == (int)RarityTier.Rare);
		Assert.Contains(Read<LootObjectJson>("Items/Loot/offhand.json"), o => o.type == OffhandTypeEnum.shield.ToString());

		var consumables = Read<LootObjectJson>("Items/Loot/consumables.json");
		foreach (ConsumableTypeEnum type in Enum.GetValues(typeof(ConsumableTypeEnum)))
			Assert.Contains(consumables, c => c.type == type.ToString() && c.canDrop);
		Assert.Contains(consumables, c => c.uniqueId == RestingManager.CAMPSITE_ITEM_ID && c.effects.Contains("Camp"));
		foreach (var item in weapons.Concat(armor).Concat(consumables))
		{
			int.Parse(item.value);
			bool.Parse(item.purchasable);
		}
	}

	[Fact]
	public void IncensePerksNameEffectsTheIncenseDataDescribes()
	{
		var perks = Read<Dictionary<string, object>>("Guild/perks.json");
		var effects = Read<IncenseEffect>("Systems/IncenseEffects.json").Select(e => e.Type.GetEnumFromString<IncenseEffectEnum>()).ToList();
		var incense = perks.Where(p => p["type"].ToString().StartsWith("Incense")).ToList();
		Assert.NotEmpty(incense);
		foreach (var p in incense)
		{
			Assert.Contains((IncenseEffectEnum)int.Parse(p["valueB"].ToString()), effects);
			Assert.Contains((IncenseEffectEnum)int.Parse(p["valueC"].ToString()), effects);
		}
		// These perks are read without a check by the company's upgrade rules.
		foreach (string type in new[] { "SupplyLines", "InjuryStabilization", "Teach", "Discipline", "Respec", "FactionRelations", "CityRelations",
			"NobleMissions", "UncoverPlots", "DisruptRelations", "NefariousPlotting", "MinorPlotting", "BountyPayoffLevel", "HorseTraining", "Warehouse" })
			Assert.Contains(perks, p => p["type"].ToString() == type);
		Assert.Contains(perks, p => p["uniqueId"].ToString() == "avoidance1");
		foreach (var p in perks)
			Utility.GetEnumFromString<PerkCategory>(p["category"].ToString());
	}

	[Fact]
	public void CouncilDataCoversEveryHiringLevelAndEveryReportStatus()
	{
		// A council member of a cost level with no data entry cannot be made.
		foreach (string role in new[] { "battlemaster", "emissary", "spymaster" })
		{
			var levels = Read<GuildCouncilBattlemasterJson>("Guild/GuildCouncil/" + role + ".json").SelectMany(j => j.Levels).ToList();
			for (int level = 0; level <= 10; level++)
				Assert.Contains(level, levels);
		}
		var statuses = Read<CouncilSuggestionJson>("Guild/GuildCouncil/monthlyReportSuggestions.json").Select(s => Utility.GetEnumFromString<GuildReportStatus>(s.Type)).ToList();
		foreach (GuildReportStatus status in Enum.GetValues(typeof(GuildReportStatus)))
			Assert.Contains(status, statuses);
	}
}
