using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Yarn.Unity;

/// <summary>The quests, dialogue and scripted events part: dialogue variables, quests and events, the codex, chatter.</summary>
[Collection("Engine")]
public class QuestsTests
{
	static DialogueRunner MakeDialogue(out TIOQuestAndDialogueVariableStorage storage)
	{
		Program.Start(false);
		var go = new GameObject("QuestAndDialogue");
		storage = go.AddComponent<TIOQuestAndDialogueVariableStorage>();
		return go.AddComponent<DialogueRunner>();
	}

	static void RunNode(DialogueRunner runner, string yarn, string node)
	{
		runner.dialogue.LoadString(yarn, "test.yarn");
		foreach (var step in runner.dialogue.Run(node)) { }
	}

	[Fact]
	public void ResetToDefaultsForgetsTheLastNodeAndGivesParseableDefaults()
	{
		// The start runs every quest and event node from the defaults and parses some values as
		// enums without a check, so a node that leaves them out must still parse.
		var runner = MakeDialogue(out var storage);
		RunNode(runner, "title: T.Event\n---\n<<set $QuestName to \"Old\">>\n<<set $IsEnabled to false>>\n<<set $EventTrigger to \"ON_WORLD_MAP_LOAD\">>\n===\n", "T.Event");
		storage.ResetToDefaults();
		Assert.Equal("", storage.GetValue("$QuestName").AsString);
		Assert.True(storage.GetValue("$IsEnabled").AsBool);
		Assert.Equal(-1, (int)storage.GetValue("$RequiredMinDifficulty").AsNumber);
		Assert.Equal(ScriptedEventTriggers.NONE, storage.GetValue("$EventTrigger").AsString.GetEnumFromString<ScriptedEventTriggers>());
		Assert.Equal(WorldMapTerrainType.Total, storage.GetValue("$RequiredTerrain").AsString.GetEnumFromString<WorldMapTerrainType>());
		Assert.Equal(TileSetType.none, storage.GetValue("$Tileset").AsString.GetEnumFromString<TileSetType>());
		Assert.Equal(TileEventIcon.None, storage.GetValue("$Icon").AsString.GetEnumFromString<TileEventIcon>());
		Assert.Equal(OnPartyWipeType.Repeatable, storage.GetValue("$OnPartyWipe").AsString.GetEnumFromString<OnPartyWipeType>());
	}

	[Fact]
	public void TheStartReadsQuestsAndEventsFromTheDialogueAndAnEventPlaysToItsChoice()
	{
		// The loader's flag is static: an earlier test's load leaves it set.
		TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED = false;
		Program.Start(false);
		if (TIO.Quests.QuestAndDialogueLoader.Instance == null)
		{
			// As SystemsManager.Instance does when the game's managers are first needed.
			UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab"));
		}
		// What the world map does when it wakes: the data counts as loaded and the realm is built.
		DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WorldMapLoaded);
		RealmSimManager.Instance.SetupWorldMap();
		for (int i = 0; i < 3000 && !TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED; i++)
		{
			EngineHost.RunFrame();
		}
		Assert.True(TIO.Quests.QuestAndDialogueLoader.IS_FULLY_LOADED);
		Quest prologue = QuestEngine.Instance.GetQuestByNodeName("Quest.CampaignPrologue");
		Assert.Equal("Path of Vengeance: The Ambush", prologue.Name);
		Assert.Equal(3, prologue.DungeonEvents[0].Count);
		Assert.Equal("SE.PrologueAmbush", prologue.DungeonEvents[0][0]);
		Assert.NotNull(ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo("SE.PathOfVengenceSetup"));

		GameSceneManager.Instance.CurrentWorldState = WorldState.WORLD_MAP;
		ScriptedDialogueSceneManager.Instance.ShowScriptedEvent("SE.PathOfVengenceSetup");
		for (int i = 0; i < 600 && !EngineHost.DumpScreen().Contains("Let's get to work."); i++)
		{
			EngineHost.RunFrame();
		}
		string screen = EngineHost.DumpScreen();
		Assert.Contains("A Company of Our Own", screen);
		Assert.Contains("Contracts will come to us if we earn them.", screen);
		Assert.DoesNotContain("{npc:", screen);
		TIO.Quests.QuestAndDialogueLoader.Instance.SetOption(0);
		EngineHost.RunFrames(100);
		Assert.Equal("true", TIO.Quests.QuestAndDialogueLoader.Instance.GetVariable("$CompanyFounded"));
		Assert.DoesNotContain("A Company of Our Own", EngineHost.DumpScreen());
	}

	[Fact]
	public void ACatalystPreparesADialogueThatItsTriggerPlaysOverThePartyMember()
	{
		Program.Start(false);
		if (TIO.Quests.QuestAndDialogueLoader.Instance == null)
		{
			UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab"));
		}
		// What the world map does when it wakes: the data counts as loaded and the realm is built.
		DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WorldMapLoaded);
		RealmSimManager.Instance.SetupWorldMap();
		// The data folder loads over the first frames.
		EngineHost.RunFrames(300);
		Assert.NotNull(DynamicDialogueManager.Instance.GetDynamicDialogues(DialogueTriggerEnum.NONE, "dd_injury_then_camp"));
		// As a new game starts: difficulty first, then the company.
		SystemsManager.Instance.SetDifficultyOptions(new DifficultyOptions());
		PlayerBaseClass member = new Guardian();
		member.Init(false, "Ada", "Stone");
		PartyManager.Instance.AddPartyMember(member);
		int finished = 0;
		EventManager.Instance.OnDialogueFinished += d => finished++;

		// The injury only prepares the camping line; nothing plays until the party camps.
		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.MAJOR_INJURY, member);
		DynamicDialogueManager.Instance.PlayDialogue();
		EngineHost.RunFrames(5);
		Assert.False(ConversationManager.Instance.DialogueActive);
		Assert.DoesNotContain("This wound needs more than a night's rest.", EngineHost.DumpScreen());

		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.START_CAMPING, member);
		DynamicDialogueManager.Instance.PlayDialogue();
		EngineHost.RunFrames(5);
		Assert.True(ConversationManager.Instance.DialogueActive);
		Assert.Contains("This wound needs more than a night's rest.", EngineHost.DumpScreen());
		Assert.Equal(member.UNIQUE_ID, ConversationManager.Instance.CurrentDialogueObject.RequiredPartyMembers[0].playerId);

		// Shown for its four seconds, then gone; it does not come back before its repeat delay.
		EngineHost.RunFrames((int)(4.5f / EngineHost.FrameStep));
		Assert.False(ConversationManager.Instance.DialogueActive);
		Assert.Equal(1, finished);
		Assert.DoesNotContain("This wound needs more than a night's rest.", EngineHost.DumpScreen());
		Assert.Null(DynamicDialogueManager.Instance.GetDynamicDialogues(DialogueTriggerEnum.NONE, "dd_injury_then_camp"));
	}

	[Fact]
	public void TheCodexReadsItsEntriesAndLinkPhrasesAndFindsARegionsHiddenJournal()
	{
		Program.Start(false);
		if (TIO.Quests.QuestAndDialogueLoader.Instance == null)
		{
			UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab"));
		}
		EngineHost.RunFrames(300);
		CodexDatabase codex = CodexDatabase.Instance;
		Assert.Equal("Skeleton", codex.GetEntryFromId("Skeleton").Name);
		Assert.False(codex.GetEntryFromId("Skeleton").Visible);
		Assert.NotNull(codex.GetLinkInfo("Andilon"));
		Assert.True(codex.HasJournalAvailableInRegion("NorthernHold"));
		Assert.Equal("A Torn Letter", codex.GetNewJournalEntry("NorthernHold").Name);
		codex.SetEntryVisible("Collection_1", true, false);
		Assert.False(codex.HasJournalAvailableInRegion("NorthernHold"));
	}

	[Fact]
	public void APreparedDialogueThatOutlivesItsExpiryIsNotPlayedByItsTrigger()
	{
		Program.Start(false);
		if (TIO.Quests.QuestAndDialogueLoader.Instance == null)
		{
			UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab"));
		}
		// What the world map does when it wakes: the data counts as loaded and the realm is built.
		DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.WorldMapLoaded);
		RealmSimManager.Instance.SetupWorldMap();
		EngineHost.RunFrames(300);
		SystemsManager.Instance.SetDifficultyOptions(new DifficultyOptions());
		PlayerBaseClass member = new Guardian();
		member.Init(false, "Ada", "Stone");
		PartyManager.Instance.AddPartyMember(member);

		// The camping line keeps for five days after the injury that prepared it.
		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.MAJOR_INJURY, member);
		for (int day = 0; day < 6; day++)
		{
			WorldInfo.Instance.AdvanceDay();
		}
		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.START_CAMPING, member);
		DynamicDialogueManager.Instance.PlayDialogue();
		EngineHost.RunFrames(5);
		Assert.False(ConversationManager.Instance.DialogueActive);
		Assert.DoesNotContain("This wound needs more than a night's rest.", EngineHost.DumpScreen());
	}

	[Fact]
	public void AMerchantsChatterBubbleShowsALineFromTheDataAndGoesAwayAfterItsTime()
	{
		Program.Start(false);
		if (TIO.Quests.QuestAndDialogueLoader.Instance == null)
		{
			UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab"));
		}
		EngineHost.RunFrames(10);
		var merchant = new GameObject("Merchant");
		merchant.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
		string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Data", "WorldSim", "randomChatter.json"));

		RandomChatterManager.Instance.StartDialogue(NpcType.Merchant, merchant.transform);
		EngineHost.RunFrames(2);
		var shown = EngineHost.DumpScreen().Split('\n').Where(l => l.StartsWith("Canvas/Merchant/")).ToList();
		Assert.Single(shown);
		Assert.Contains(lines, l => l.Contains(shown[0].Substring(shown[0].IndexOf(": ") + 2)));

		EngineHost.RunFrames((int)(4.5f / EngineHost.FrameStep));
		Assert.DoesNotContain("Canvas/Merchant/", EngineHost.DumpScreen());
	}
}
