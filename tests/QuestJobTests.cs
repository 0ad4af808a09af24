/*
 * Drives quests, contracts and scripted events through typed lines, much as a player would. Each
 * test first builds a new company with NewCompany.Start, which restarts the game, so tests share
 * no state but the engine's statics. Lines go to Program.Do one at a time and in order, with
 * output thrown away. Each line works on the screen the previous ones left open. TypedLines.Screen
 * supplies the screen text to check, and GuildManager and PartyManager supply the game state. Gold
 * and quest state are read before a step so that its effect can be checked as a difference.
 */
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class QuestJobTests
{
	/// <summary>A new company on the map, from the start point the selector's arrow reaches in that many clicks (one:
	/// after the tutorial mission, the prologue's quest done but not turned in; two: after the prologue).</summary>
	static void NewCompanyOnTheMap(int startingPoint = 1)
	{
		// Zero frames means no extra wait, so callers act on the map right after the opening's
		// second space key.
		NewCompany.Start(startingPoint, 0);
	}

	[Fact]
	public void AnEventsOptionIsPickedByAClickOrItsNumberKeyAndItsCommandsTakeEffect()
	{
		NewCompanyOnTheMap();
		// The gold is read before the event so the choice's reward can be checked as a difference:
		// 1000 before must become 1025.
		int gold = GuildManager.Instance.Gold;
		Program.Do("runEvent SE.PrologueCrossroads", TextWriter.Null);
		// Clicking a choice's text picks that choice, just as its number key does further down.
		Program.Do("click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", TextWriter.Null);
		Assert.Equal(gold + 25, GuildManager.Instance.Gold);

		Program.Do("runEvent SE.ContractCellarRatsIntro", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("TextChoice0/mText: We'll take the contract.", screen);
		// The contract must still be inactive while its event is only shown; otherwise the later
		// check could not tell that the key took it.
		Assert.False(GuildManager.Instance.IsQuestActive("Quest.ContractCellarRats"));
		// Key 1 picks the first listed choice, the one whose text was just checked.
		Program.Do("key 1", TextWriter.Null);
		Assert.True(GuildManager.Instance.IsQuestActive("Quest.ContractCellarRats"));
	}

	[Fact]
	public void AFailedQuestShowsTheFailureScreenAndPaysNothing()
	{
		NewCompanyOnTheMap();
		// Failing must leave the balance exactly as it was, which matches the screen's CoinText of
		// 0.
		int gold = GuildManager.Instance.Gold;
		// This is a precondition: at starting point one the prologue's quest is still active, so
		// failQuest has something to fail.
		Assert.True(GuildManager.Instance.IsQuestActive("Quest.CampaignPrologue"));
		Program.Do("failQuest Quest.CampaignPrologue", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("MissionCompleteScreen(Clone)/Header: Contract Failed", screen);
		Assert.Contains("MissionCompleteScreen(Clone)/CoinText: 0", screen);
		Assert.False(GuildManager.Instance.IsQuestActive("Quest.CampaignPrologue"));
		Assert.Equal(gold, GuildManager.Instance.Gold);
	}

	/// <summary>A contract taken, its dungeon site on the map and the journey there confirmed: on arrival the prepare
	/// screen opens, where the first of the company joins the party and F goes on to the merchant.</summary>
	static void ToTheMerchantOfTheContractsDungeon()
	{
		NewCompanyOnTheMap();
		// The order matters. The site can be clicked only once the contract has been taken by its
		// two key presses. The 600-frame wait lets the journey end before return and f act on the
		// prepare screen.
		foreach (string line in new[] { "runEvent SE.ContractCellarRatsIntro", "key 1", "key 1", "click WorldMap/mActiveDungeons/andilon_undercity",
			"click Canvas/UiBottom/TravelConfirmPop(Clone)/Tsr/Content/PopupButton(Clone)", "wait 600", "key return", "key f" })
		{
			Program.Do(line, TextWriter.Null);
		}
	}

	[Fact]
	public void ThePrepareScreenPicksThePartyBuysProvisionsAndEntersTheContractsDungeon()
	{
		ToTheMerchantOfTheContractsDungeon();
		const string Screen = "click Canvas/UiBottom/PrepareForDungeonScreen(Clone)/";
		// Clicking the store's first item adds it to the provisions, and the screen then totals
		// them at 55.
		Program.Do(Screen + "MerchantScreen/StoreScrollList/Content/EquipScreenItemGraphic(Clone)", TextWriter.Null);
		string screen = TypedLines.Screen();
		Assert.Contains("MerchantScreen/TotalCostText: Cost Of Provisions 55", screen);
		// The gold is read after choosing but before starting, so the charge falls due on entry:
		// 1000 before must become 945.
		int gold = GuildManager.Instance.Gold;
		Program.Do(Screen + "StartButton", TextWriter.Null);
		screen = TypedLines.Screen();
		// Only the first member has joined, so Start asks first. The pop-up's first button goes on
		// into the dungeon.
		Assert.Contains("Canvas/Popup(Clone)/Panel/Header: Team Not Full", screen);
		Program.Do("click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)", TextWriter.Null);
		Assert.Equal("Dungeon", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// The dungeon holds only the one party that was just sent.
		Assert.Single(PartyManager.Instance.GetEveryParty());
		Assert.Equal(gold - 55, GuildManager.Instance.Gold);
	}

	[Fact]
	public void TheQuestLogListsATakenContractWithItsObjectiveAndAbandonsIt()
	{
		NewCompanyOnTheMap();
		Program.Do("runEvent SE.ContractCellarRatsIntro", TextWriter.Null);
		Program.Do("key 1", TextWriter.Null);
		Program.Do("key 1", TextWriter.Null);
		const string Log = "Canvas/UiBottom/QuestLog(Clone)/";
		// The journal's HUD entry: the campaign runs out with the campaign's years.
		Assert.Matches(@"QuestLog\(Clone\)/LocationAndExpirationText: Campaign expires in +3\d{3} days", TypedLines.Screen("click Canvas/SystemUi/Journal",
			"click " + Log + "ContentTransform/QuestCategoryDropDown(Clone)#1/QuestRectContainer/QuestTitle(Clone)"));
		// The campaign's category (the first) folded away; the contract picked.
		foreach (string line in new[] { "click " + Log + "ContentTransform/QuestCategoryDropDown(Clone)", "click " + Log + "ContentTransform/QuestCategoryDropDown(Clone)/QuestRectContainer/QuestTitle(Clone)" })
		{
			// The first click folds the campaign's category away, so the first QuestTitle left
			// under the first category path is the contract's.
			Program.Do(line, TextWriter.Null);
		}
		string screen = TypedLines.Screen();
		Assert.Contains(Log + "QuestName: Rats in the Cellar", screen);
		Assert.Contains(Log + "QuestInfoContent/Objective(Clone):  Clear the crypt under the town.", screen);
		// Abandoning asks for confirmation in a simple pop-up.
		Program.Do("click " + Log + "mAbandonButton", TextWriter.Null);
		// The pop-up's cancel button stands first, its yes second.
		Program.Do("click Canvas/SimplePopup(Clone)/Tsr/Content/PopupButton(Clone)#2", TextWriter.Null);
		// Abandoning acts like failQuest: the quest ends and the failure screen follows.
		Assert.False(GuildManager.Instance.IsQuestActive("Quest.ContractCellarRats"));
		screen = TypedLines.Screen();
		Assert.Contains("MissionCompleteScreen(Clone)/Header: Contract Failed", screen);
	}

	[Fact]
	public void ACompletedQuestTurnedInAtItsTownPaysItsRewards()
	{
		NewCompanyOnTheMap();
		// The gold is read before entering so that the 150 paid can be checked as a difference.
		int gold = GuildManager.Instance.Gold;
		// Entering the town turns the prologue's quest in: its turn-in event, then the screen that pays.
		foreach (string line in new[] { "click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "key 1" })
		{
			// Key 1 answers the turn-in event, and that answer opens the screen that pays.
			Program.Do(line, TextWriter.Null);
		}
		string screen = TypedLines.Screen();
		Assert.Contains("MissionCompleteScreen(Clone)/Header: Contract Completed", screen);
		Assert.Contains("MissionCompleteScreen(Clone)/CoinText: 150", screen);
		Assert.Equal(gold + 150, GuildManager.Instance.Gold);
		Assert.False(GuildManager.Instance.IsQuestActive("Quest.CampaignPrologue"));
		// Escape must close the pay screen.
		screen = TypedLines.Screen("key escape");
		Assert.DoesNotContain("MissionCompleteScreen", screen);
	}

	[Fact]
	public void AContractIsTakenFromTheTownsBoard()
	{
		// With two clicks the company starts after the prologue, and an event is open first. Its
		// first choice closes it before the town can be reached.
		NewCompanyOnTheMap(2);
		foreach (string line in new[] { "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "click PathNodes/Andilon", "click Canvas/MapUi/TownHubScreen(Clone)/EnterCityButton", "click Canvas/UiTop/InTownHubScreen(Clone)/ContractsButton" })
		{
			Program.Do(line, TextWriter.Null);
		}
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/Popup(Clone)/Tsr/Content/QuestContractButton(Clone)/Name: Rats in the Cellar", screen);
		Assert.Contains("QuestContractButton(Clone)/Description: Grain keeps vanishing from the crypt under Andilon, and the gravediggers will not go down. Expect Undead.", screen);
		// Clicking the listed contract opens its offer, and key 1 accepts it.
		Program.Do("click Canvas/Popup(Clone)/Tsr/Content/QuestContractButton(Clone)", TextWriter.Null);
		Program.Do("key 1", TextWriter.Null);
		Assert.True(GuildManager.Instance.IsQuestActive("Quest.ContractCellarRats"));
	}

	[Fact]
	public async Task ADialoguesTagOfAMainCharacterTheGameDoesNotKnowIsLeftInItsText()
	{
		NewCompanyOnTheMap();
		// [FNameC0] and [FNameC1] name the company's main characters; another digit names none (the game froze on it).
		const string Text = "Ask [FNameC2] about the road.";
		// The replacement runs on a pool thread, so a hang cannot block the test itself.
		Task<string> replaced = Task.Run(() => Utility.ReplaceTagsInStringForDialogue(Text));
		// WhenAny returns whichever task ends first. If the five-second delay wins, Assert.Same
		// fails instead of the test hanging.
		Assert.Same(replaced, await Task.WhenAny(replaced, Task.Delay(5000)));
		// An unknown tag is neither replaced nor removed: the text comes back unchanged.
		Assert.Equal(Text, await replaced);
	}

	[Fact]
	public void ACompanyMemberBantersWhereTheDataSaysTheMerchantScreenTriggersIt()
	{
		ToTheMerchantOfTheContractsDungeon();
		// The helper ends on the merchant page, and the banter is on screen there with no further
		// line.
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/DialogueUi(Clone)/Text: Bandages first. Always bandages first.", screen);
	}
}
