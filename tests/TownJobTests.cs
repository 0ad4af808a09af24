/*
 * Drives towns and the company screens through typed lines. Play restarts the game with a new
 * company past the tutorial mission and sends its lines into one shared writer, so one string
 * holds every screen dumped along the way. Tests then go on with Program.Do, sending output to
 * TextWriter.Null or to writers of their own, and read fresh screens with TypedLines.Screen. The
 * checks use the singletons GuildManager, PartyManager, CityViewerController and CodexDatabase.
 * The codex database lives for the whole process, so its test puts back the visibility it changes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TownJobTests
{
	/// <summary>A new company that skips the prologue, on the world map, then the given lines; what the screen shows.</summary>
	static string Play(params string[] lines)
	{
		NewCompany.Start(1, 0);
		// The writer is never cleared between lines, unlike the front-end tests' Run. Every screen
		// line's text piles up, so a caller can check screens from several steps in one string.
		StringWriter output = new StringWriter();
		foreach (string line in lines)
		{
			Program.Do(line, output);
		}
		return output.ToString();
	}

	[Fact]
	public void EntersAndilonFromTheMapAndLeavesIt()
	{
		// There are two dumps here: the first shows the hub outside the walls and the second the
		// screen inside, so both city names appear in the result.
		string screen = Play("click PathNodes/Andilon", "screen", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "screen");
		Assert.Contains("TownHubScreen(Clone)/CityNameText: Andilon", screen);
		Assert.Contains("InTownHubScreen(Clone)/CityNameText: Andilon", screen);
		Assert.True(CityViewerController.Instance.IsInCity);
		// With fewer than five members the advisor suggests the inn first; its second answer leaves.
		StringWriter advice = new StringWriter();
		// A separate writer keeps the advisor's text apart from the town screens already checked.
		Program.Do("click Canvas/UiTop/InTownHubScreen(Clone)/ExitButton", advice);
		Program.Do("screen", advice);
		Assert.Contains("AdvisorMessage(Clone)/Button1/Text: Exit town.", advice.ToString());
		// Exit alone does not leave the town. The advisor's pop-up holds the company there until
		// it is answered.
		Assert.True(CityViewerController.Instance.IsInCity);
		Program.Do("click Canvas/UiBlocker/AdvisorMessage(Clone)/Button1", TextWriter.Null);
		Assert.False(CityViewerController.Instance.IsInCity);
		// Find returns null once the in-town screen is destroyed.
		Assert.Null(GameObject.Find("Canvas/UiTop/InTownHubScreen(Clone)"));
	}

	[Fact]
	public void RecruitsAtTheInnAndWithoutCoinIsOfferedNoSigningBonus()
	{
		// A large negative grant drains the coin before the first recruit is opened.
		Play("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "click Canvas/UiTop/InTownHubScreen(Clone)/TavernButton", "giveCoin -100000");
		const string recruit = "click Canvas/UiTop/TownInnScreen(Clone)/RecruitList/Content/RecruitCompactListItem(Clone)";
		const string close = "click Canvas/UiBottom/ContractNegotiationsScreen(Clone)/CloseButton";
		StringWriter broke = new StringWriter();
		Program.Do(recruit, broke);
		Program.Do("screen", broke);
		Assert.DoesNotContain("signing bonus", broke.ToString());
		// Key 2 is the answer that signs the recruit when there is coin, as the roster check
		// further down shows. Here it is pressed broke.
		Program.Do("key 2", TextWriter.Null);
		Program.Do(close, TextWriter.Null);
		Program.Do("giveCoin 1000", TextWriter.Null);
		// The roster is counted before signing so that the hire can be checked as exactly one
		// more.
		int roster = GuildManager.Instance.GetRoster().Count;
		string screen = TypedLines.Screen(recruit);
		Assert.Contains("signing bonus", screen);
		Program.Do("key 2", TextWriter.Null);
		Assert.Equal(roster + 1, GuildManager.Instance.GetRoster().Count);
		Assert.True(GuildManager.Instance.Gold < 1000);
		Program.Do(close, TextWriter.Null);
		Assert.Null(GameObject.Find("Canvas/UiBottom/ContractNegotiationsScreen(Clone)"));
	}

	[Fact]
	public void BuysAndSellsAtTheMerchantAndRepairsWithCoinAndScrap()
	{
		Play("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "click Canvas/UiTop/InTownHubScreen(Clone)/MerchantButton");
		const string merchant = "click Canvas/UiTop/MerchantScreen(Clone)/";
		const string yes = "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)";
		// A member's weapon beside the store: its tooltip names it and shows its attack and durability.
		const string weapon = "CompareScrollList/Content/RosterMarketCompareListItem(Clone)#1/Weapon";
		Program.Do(merchant + weapon, TextWriter.Null);
		// The weapon is taken from the same graphic that was clicked, so the tooltip's name and
		// durability can be compared with the item itself.
		Equipment spear = (Equipment)GameObject.Find("Canvas/UiTop/MerchantScreen(Clone)/" + weapon).GetComponent<InvItemGraphic>().item;
		string tooltip = TypedLines.Screen();
		Assert.Contains("Canvas/ItemDescriptionCondensedHover(Clone)/EquippedItemName: " + spear.DisplayName, tooltip);
		// The pattern allows any text, then a whole number followed by a space, then any text,
		// then the weapon's durability display.
		Assert.Matches(@"ItemDescriptionCondensedHover\(Clone\)/EquippedValueText: .*\d+ .*" + spear.Durability.DurabilityDisplay, tooltip);
		int gold = GuildManager.Instance.Gold;
		int items = GuildManager.Instance.GuildInventoryItems.Count;
		// Clicking a store item buys it: the gold falls and the inventory grows by one.
		Program.Do(merchant + "StoreScrollList/Content/InvItemGraphic(Clone)", TextWriter.Null);
		Assert.True(GuildManager.Instance.Gold < gold);
		Assert.Equal(items + 1, GuildManager.Instance.GuildInventoryItems.Count);
		gold = GuildManager.Instance.Gold;
		// Clicking a stash item sells it: the gold rises and the count goes back to what it was
		// before the purchase.
		Program.Do(merchant + "StashScrollList/Content/InvItemGraphic(Clone)", TextWriter.Null);
		Assert.True(GuildManager.Instance.Gold > gold);
		Assert.Equal(items, GuildManager.Instance.GuildInventoryItems.Count);
		// Without coin the merchant sells nothing.
		Program.Do("giveCoin -100000", TextWriter.Null);
		// With the coin drained, the store click must leave the count unchanged.
		Program.Do(merchant + "StoreScrollList/Content/InvItemGraphic(Clone)", TextWriter.Null);
		Assert.Equal(items, GuildManager.Instance.GuildInventoryItems.Count);
		Program.Do("giveCoin 1000", TextWriter.Null);
		// The gear is damaged first so that Repair All has something to charge for. Its
		// confirmation pop-up is answered yes on the next line.
		Program.Do("damageGear", TextWriter.Null);
		Program.Do(merchant + "RepairAllButton", TextWriter.Null);
		Program.Do(yes, TextWriter.Null);
		Assert.True(GuildManager.Instance.Gold < 1000);
		// Thirty scrap are given, the gear is damaged again, and the scrap repair is confirmed.
		// Any scrap spent leaves fewer than 30.
		Program.Do("giveItem tioScrap 30", TextWriter.Null);
		Program.Do("damageGear", TextWriter.Null);
		Program.Do("RepairWithScrap", TextWriter.Null);
		Program.Do(yes, TextWriter.Null);
		Assert.True(GuildManager.Instance.GetTotalScrap() < 30);
	}

	[Fact]
	public void AWoundedMemberIsAdmittedToTheInfirmaryAndDischarged()
	{
		Play("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "applyInjury", "click Canvas/UiTop/InTownHubScreen(Clone)/InfirmaryButton");
		// This is the first roster member that applyInjury left with injuries.
		BaseClass wounded = System.Linq.Enumerable.First(GuildManager.Instance.GetRoster(), c => c.GetInjuries().Count > 0);
		string screen = TypedLines.Screen();
		Assert.Contains("PatientList/Content/InfirmaryPatientListItem(Clone)/Name:", screen);
		Program.Do("click Canvas/UiTop/InfirmaryScreen(Clone)/PatientList/Content/InfirmaryPatientListItem(Clone)", TextWriter.Null);
		// Admission sets the member's resting place to the town's lower-case id.
		Assert.Equal("andilon", wounded.RestingAtInfirmary);
		screen = TypedLines.Screen();
		Assert.Contains("BedList/Content/InfirmaryBedListitem(Clone)/Name: " + wounded.CharacterInfo.FirstLastName, screen);
		Program.Do("click Canvas/UiTop/InfirmaryScreen(Clone)/BedList/Content/InfirmaryBedListitem(Clone)", TextWriter.Null);
		// Discharge sets the resting place back to the empty string.
		Assert.Equal("", wounded.RestingAtInfirmary);
	}

	[Fact]
	public void AWoundedMemberIsTreatedAtTheInfirmaryForItsCostAndLeavesItHealed()
	{
		// The contract's pay taken and its screen closed, so that the map rests once the company leaves the town.
		const string choice = "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText";
		// Escape closes the contract's pay screen after its first choice, so the infirmary button
		// can be reached.
		Play("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", choice, "key escape", "applyInjury", "click Canvas/UiTop/InTownHubScreen(Clone)/InfirmaryButton");
		BaseClass wounded = GuildManager.Instance.GetRoster().First(c => c.GetInjuries().Count > 0);
		int gold = GuildManager.Instance.Gold;
		// The cost is read before admission because treatment charges it. The cast drops any
		// fraction, so a cost of 40.0 expects the gold to fall by 40.
		int cost = (int)wounded.CostToTreatInjuries();
		Program.Do("click Canvas/UiTop/InfirmaryScreen(Clone)/PatientList/Content/InfirmaryPatientListItem(Clone)", TextWriter.Null);
		Assert.Equal(gold - cost, GuildManager.Instance.Gold);
		// Every injury, not only the first, must be under treatment.
		Assert.All(wounded.GetInjuries(), i => Assert.Equal(InjuryStatus.IS_BEING_TREATED, i.Status));
		foreach (string line in new[] { "key escape", "click Canvas/UiTop/InTownHubScreen(Clone)/ExitButton", "click Canvas/UiBlocker/AdvisorMessage(Clone)/Button1", choice })
		{
			Program.Do(line, TextWriter.Null);
		}
		// Each pass rests one day by key v and confirms with the pop-up's first button. The loop
		// stops when the member leaves the infirmary, or after 30 days so that the checks below
		// fail instead of looping on.
		for (int day = 0; day < 30 && wounded.RestingAtInfirmary != ""; day++)
		{
			Program.Do("key v", TextWriter.Null);
			Program.Do("click Canvas/RestingPopup(Clone)/Tsr/Content/PopupButton(Clone)", TextWriter.Null);
		}
		Assert.Equal("", wounded.RestingAtInfirmary);
		Assert.Empty(wounded.GetInjuries());
	}

	[Fact]
	public void AWoundedMembersPageAndAffinityShow()
	{
		Play("applyInjury", "click Canvas/SystemUi/CharacterSheet");
		BaseClass wounded = GuildManager.Instance.GetRoster().First(c => c.GetInjuries().Count > 0);
		const string screen = "Canvas/UiBottom/GuildManagementDetails(Clone)/";
		// The cards are read in child order, which is the order their #n paths count.
		RosterCardMini[] cards = GameObject.Find(screen + "RosterList/Content").GetComponentsInChildren<RosterCardMini>();
		// FindIndex counts from zero and the paths count from one, so the wounded member's card at
		// index 2 is clicked as #3.
		string page = TypedLines.Screen("click " + screen + "RosterList/Content/RosterCardMini(Clone)#" + (System.Array.FindIndex(cards, c => c.Character == wounded) + 1));
		Assert.Contains(screen + "RosterCard/Name: " + wounded.CharacterInfo.FirstLastName, page);
		// An injured member's availability line must show CRITICAL.
		Assert.Matches("RosterCard/Available: .*CRITICAL", page);
		string affinity = TypedLines.Screen("click " + screen + "AffinityButton");
		Assert.Contains("Canvas/PopupWithHeader(Clone)/Panel/Header: Affinity", affinity);
		// This takes the first relationship with someone other than the member itself.
		BaseClass ally = wounded.Relationships.First(r => r.Them != wounded).Them;
		Assert.Matches(@"GuildMemberAffinityCard\(Clone\)#\d+/Name: " + ally.CharacterInfo.FirstLastName, affinity);
		// The relationship text must be one word, then a whole number that may be negative in
		// brackets, such as "Word (-12)".
		Assert.Matches(@"GuildMemberAffinityCard\(Clone\)#\d+/RelationshipText: \w+ \(-?\d+\)", affinity);
	}

	[Fact]
	public void RenamesAMemberInTheCustomizerAndEscapeClosesTheCompanyScreen()
	{
		const string customizer = "CanvasScreenSpace/CharacterCustomizerScreen(Clone)/";
		// The roster card opens on the first living party member, so that is the member renamed.
		Play("click Canvas/SystemUi/CharacterSheet", "click Canvas/UiBottom/GuildManagementDetails(Clone)/RosterCard/EditButton", "type " + customizer + "FirstNameInput Wolfram");
		BaseClass member = PartyManager.Instance.GetCurrentAliveParty()[0];
		string screen = TypedLines.Screen("click " + customizer + "AcceptButton");
		Assert.Contains("GuildManagementDetails(Clone)/RosterCard/Name: Wolfram " + member.CharacterInfo.LastName, screen);
		Assert.DoesNotContain("CharacterCustomizerScreen", screen);
		// Escape must close the company screen without also opening the pause menu.
		screen = TypedLines.Screen("key escape");
		Assert.DoesNotContain("GuildManagementDetails", screen);
		Assert.DoesNotContain("OptionsMenu(Clone)", screen);
	}

	[Fact]
	public void ShowsARecruitsPageFromTheInn()
	{
		Play("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "click Canvas/UiTop/InTownHubScreen(Clone)/TavernButton");
		// The first potential recruit is the one behind list item #1.
		BaseClass recruit = GuildManager.Instance.GetCurrentCity().PotentialRecruits[0];
		int roster = GuildManager.Instance.GetRoster().Count;
		string screen = TypedLines.Screen("click Canvas/UiTop/TownInnScreen(Clone)/RecruitList/Content/RecruitCompactListItem(Clone)#1/RosterDetailsButton",
			"click Canvas/UiBottom/ContractNegotiationsScreen(Clone)/RosterCard");
		Assert.Contains("GuildManagementDetails(Clone)/RosterCard/Name: " + recruit.CharacterInfo.FirstLastName, screen);
		Assert.Contains("GuildManagementDetails(Clone)/AttributesScrollRect/Content/HP/Value: " + recruit.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP), screen);
		// Viewing a recruit's page must not hire them.
		Assert.Equal(roster, GuildManager.Instance.GetRoster().Count);
	}

	[Fact]
	public void OpensEachCompanyScreenRenamesTheCompanyAndBuysAPerk()
	{
		// The second type line sends an empty name, which must be refused. The Storage button is
		// clicked twice, once to open the screen and once to close it.
		string screen = Play("key g", "screen", "click Canvas/UiBottom/GuildManagementDetails(Clone)/CloseButton", "key h", "screen",
			"type Canvas/UiBottom/GuildHistoryNew(Clone)/GuildNameInput The Grey Lanterns", "type Canvas/UiBottom/GuildHistoryNew(Clone)/GuildNameInput", "key escape", "click Canvas/SystemUi/Storage", "screen", "click Canvas/SystemUi/Storage",
			"key r", "screen", "key escape", "givePerkPoint 1", "click Canvas/SystemUi/GuildUpgrades", "screen");
		Assert.Contains("GuildManagementDetails(Clone)/RosterCard/Name: " + PartyManager.Instance.GetCurrentAliveParty()[0].CharacterInfo.FirstLastName, screen);
		Assert.Matches(@"GuildManagementDetails\(Clone\)/AttributesScrollRect/Content/Def/Value: [\d.]+%", screen);
		Assert.Contains("GuildHistoryNew(Clone)/MemberScrollRect/Content/GuildHistoryMembeItem(Clone)#1/Name:", screen);
		Assert.Contains("GuildStorageScreen(Clone)/FilterName:", screen);
		Assert.Matches(@"GuildReputationScreen\(Clone\)/CityRepList/Content/ReputationGridListItem\(Clone\)#\d+/Name: Andilon", screen);
		Assert.Matches(@"GuildPerkUpgradesScreen\(Clone\)/PerkScrollList/Content/PerkScreenItem\(Clone\)(#\d+)?/Label:", screen);
		// The count must be one digit from 1 to 9, showing that the perk point given was counted.
		Assert.Matches(@"GuildPerkUpgradesScreen\(Clone\)/NumperksAvailableText: .*Perk points available: [1-9]", screen);
		// Renamed in the history screen, and an empty name refused.
		Assert.Equal("The Grey Lanterns", GuildManager.Instance.GuildName);
		int points = GuildManager.Instance.Upgrades.PerkPoints;
		// Clicking the first perk spends one point on it.
		Program.Do("click Canvas/UiBottom/GuildPerkUpgradesScreen(Clone)/PerkScrollList/Content/PerkScreenItem(Clone)", TextWriter.Null);
		Assert.Equal(points - 1, GuildManager.Instance.Upgrades.PerkPoints);
		// Undo gives back each perk's cost: the lavender incense's 1 and the myrrh's 2 (the Alchemy tab's third and second).
		const string perks = "click Canvas/UiBottom/GuildPerkUpgradesScreen(Clone)/";
		// Apply keeps the first perk. Then three points are given, enough for the two Alchemy
		// perks together.
		Program.Do(perks + "ApplyButton", TextWriter.Null);
		Program.Do("givePerkPoint 3", TextWriter.Null);
		points = GuildManager.Instance.Upgrades.PerkPoints;
		Program.Do(perks + "AlchemyTab", TextWriter.Null);
		Program.Do(perks + "PerkScrollList/Content/PerkScreenItem(Clone)#3", TextWriter.Null);
		Program.Do(perks + "PerkScrollList/Content/PerkScreenItem(Clone)#2", TextWriter.Null);
		// The two picks cost 1 and 2: a pool of 5 falls to 2.
		Assert.Equal(points - 3, GuildManager.Instance.Upgrades.PerkPoints);
		// Undo gives back both costs, so 2 returns to 5.
		Program.Do(perks + "UndoButton", TextWriter.Null);
		Assert.Equal(points, GuildManager.Instance.Upgrades.PerkPoints);
	}

	[Fact]
	public void AssignsAJobAndEquipsAndUnequipsGear()
	{
		// Entering turns in the prologue's contract: its pay is taken, and its screen, which holds the keys, stays: the HUD opens the company screen.
		Play("click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "giveAllJobs", "click Canvas/SystemUi/CharacterSheet",
			"click Canvas/UiBottom/GuildManagementDetails(Clone)/RosterCard/JobButton",
			"click Canvas/UiBottom/AssignJobPopup(Clone)/ScrollRect/Content/JobListItem(Clone)", "click Canvas/UiBottom/AssignJobPopup(Clone)/AssignJobButton");
		// The company screen opens on the first living party member, so that member receives the
		// job.
		BaseClass member = PartyManager.Instance.GetCurrentAliveParty()[0];
		// The first job in the list that giveAllJobs fills must be FieldMedic.
		Assert.Equal(CharacterJobEnum.FieldMedic, member.Job);
		Item armor = member.GetEquippedItem(ItemType.Armor);
		// Clicking the worn armor takes it off into the unequipped inventory.
		Program.Do("click Canvas/UiBottom/GuildManagementDetails(Clone)/CurArmorItem", TextWriter.Null);
		Assert.Null(member.GetEquippedItem(ItemType.Armor));
		Assert.Contains(armor, GuildManager.Instance.GuildInventoryItemsNotEquipped);
		Program.Do("click Canvas/UiBottom/GuildManagementDetails(Clone)/ItemsScrollRectGearStorage/Content/EquipScreenItemGraphic(Clone)", TextWriter.Null);
		// Clicking it in storage puts the very same item back on.
		Assert.Same(armor, member.GetEquippedItem(ItemType.Armor));
	}

	[Fact]
	public void SpendsLevelUpPointsOnAnAttributeAndAnAbilityUpgrade()
	{
		Play("forceLevelUp 0", "key g");
		// This is the member that forceLevelUp 0 raised.
		PlayerBaseClass member = (PlayerBaseClass)GuildManager.Instance.GetRoster(true)[0];
		int points = member.AttributePointsAvailable;
		int spent = member.GetSubStat(CharacterEnums.CharacterSubStats.ATK).UpgradeTotalPointsSpent;
		Assert.True(points > 0);
		// The Pwr row's button spends a point on the ATK substat.
		Program.Do("click Canvas/UiBottom/GuildManagementDetails(Clone)/AttributesScrollRect/Content/Pwr/SpendPointButton", TextWriter.Null);
		Assert.Equal(points - 1, member.AttributePointsAvailable);
		Assert.Equal(spent + 1, member.GetSubStat(CharacterEnums.CharacterSubStats.ATK).UpgradeTotalPointsSpent);
		int abilityPoints = member.AbilityUpgradePoints;
		Assert.True(abilityPoints > 0);
		Program.Do("click Canvas/UiBottom/GuildManagementDetails(Clone)/AbilityIcon0", TextWriter.Null);
		// An upgrade of the first two tiers that the member does not start with (a recruit starts with some at random).
		string tier = "Tier" + new[] { "0_0", "0_1", "1_0", "1_1", "1_2", "1_3" }.First(t => !member.GetPlayerSkills()[0].UpgradeData.GetUpgrade(t[0] - '0', t[2] - '0').IsUnlocked);
		Program.Do("click Canvas/GuildCharacterAbilityUpgradesScreen(Clone)/" + tier, TextWriter.Null);
		Assert.Equal(abilityPoints - 1, member.AbilityUpgradePoints);
	}

	[Fact]
	public void AClickWithLeftShiftHeldSpendsPointsOnAnAttributeUntilItRises()
	{
		Play("forceLevelUp 0", "key g");
		PlayerBaseClass member = (PlayerBaseClass)GuildManager.Instance.GetRoster(true)[0];
		int points = member.AttributePointsAvailable;
		// The leftShift+ prefix holds left shift during the click. At least two points must be
		// spent, more than a plain click's one.
		Program.Do("click leftShift+Canvas/UiBottom/GuildManagementDetails(Clone)/AttributesScrollRect/Content/Pwr/SpendPointButton", TextWriter.Null);
		Assert.True(member.AttributePointsAvailable < points - 1);
	}

	[Fact]
	public void TheStorageFilterShowsOnlyTheChosenKind()
	{
		const string storage = "click Canvas/UiBottom/GuildStorageScreen(Clone)/";
		// The dropdown's Item 2 is the Armor filter, as the name checked shows.
		Assert.Contains("GuildStorageScreen(Clone)/FilterName: Armor (", Play("giveAllGear", "click Canvas/SystemUi/Storage", storage + "FilterDropdown", storage + "FilterDropdown/Dropdown List/Item 2", "screen"));
		// Null items are left out, so empty slots are not counted.
		Item[] shown = Object.FindObjectOfType<GuildManagementStorageScreen>().GetComponentsInChildren<EquipScreenItemGraphic>().Select(g => g.item).Where(i => i != null).ToArray();
		Assert.NotEmpty(shown);
		Assert.All(shown, i => Assert.Equal(ItemType.Armor, i.itemType));
		// Each unequipped armor piece is shown, no more and no fewer.
		Assert.Equal(GuildManager.Instance.GuildInventoryItemsNotEquipped.Count(i => i.itemType == ItemType.Armor), shown.Length);
		// The next-tab key (E) moves the filter on from the dropdown's choice.
		Assert.Contains("GuildStorageScreen(Clone)/FilterName: Offhand (", TypedLines.Screen("key e"));
	}

	[Fact]
	public void ReadsAJournalFoundInTheKingdomAndTheCodexAndGetsNamedGear()
	{
		// With no lines, Play only makes the company.
		Play();
		// The codex database is one for the process, as the engine's statics are: the journal starts hidden, and is hidden
		// again at the end for the next test.
		CodexDatabase.Instance.SetEntryVisible("Collection_1", false, false);
		StringWriter output = new StringWriter();
		// The event's first choice opens the readable letter. Escape closes it, and key o opens
		// the codex.
		foreach (string line in new[] { "runEvent SE.DungeonJournal", "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "screen", "key escape", "key o", "screen" })
		{
			Program.Do(line, output);
		}
		string screen = output.ToString();
		Assert.Contains("Canvas/ReadableScreen(Clone)/HeaderText: A Torn Letter", screen);
		Assert.Matches(@"Codex\(Clone\)/CategoryList/Content/ExpandableListItem\(Clone\)(#\d+)?/Label: Journals", screen);
		const string journals = "click Canvas/UiBottom/Codex(Clone)/CategoryList/Content/ExpandableListItem(Clone)";
		StringWriter page = new StringWriter();
		// The category is opened, then the nested entry is clicked twice, then its leaf, and the
		// screen is dumped.
		foreach (string line in new[] { journals, journals + "/CodexRectContainer/ExpandableListItem(Clone)", journals + "/CodexRectContainer/ExpandableListItem(Clone)", journals + "/CodexRectContainer/ExpandableListItem(Clone)/CodexRectContainer/SimpleListItem(Clone)", "screen" })
		{
			Program.Do(line, page);
		}
		Assert.Contains("Codex(Clone)/JournalTemplate/JournalHeader: A Torn Letter", page.ToString());
		int items = GuildManager.Instance.GuildInventoryItems.Count;
		Program.Do("giveNamedItem", TextWriter.Null);
		Assert.Equal(items + 1, GuildManager.Instance.GuildInventoryItems.Count);
		// The new item is appended, so it sits at the old count: with 12 items before, it is at
		// index 12.
		Assert.Equal(RarityTier.Masterwork, GuildManager.Instance.GuildInventoryItems[items].rarity);
		// The journal is hidden again so the next test in this process starts from the same codex
		// state.
		CodexDatabase.Instance.SetEntryVisible("Collection_1", false, false);
	}
}
