/*
 * Tests the dialogue variable storage, dynamic dialogues, the codex and random chatter. The
 * storage test builds a bare runner on an otherwise empty start. The others make a company past
 * the prologue with no extra frames and drive events through the managers' singletons. They then
 * advance the engine host by counted frames and read what is shown from its screen dump.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Yarn.Unity;

/// <summary>The quests, dialogue and scripted events part: dialogue variables, quests and events, the codex, chatter.</summary>
[Collection("Engine")]
public class QuestsTests
{
	/// <summary>
	/// Storage and runner share one new object; the storage comes back through out so the test can
	/// read and reset the variables the runner sets.
	/// </summary>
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
		// The empty loop drains every step that Run yields, so the whole node, with its sets, is
		// carried out.
		foreach (var step in runner.dialogue.Run(node)) { }
	}

	[Fact]
	public void ResetToDefaultsForgetsTheLastNodeAndGivesParseableDefaults()
	{
		// The start runs every quest and event node from the defaults and parses some values as
		// enums without a check, so a node that leaves them out must still parse.
		var runner = MakeDialogue(out var storage);
		// The node moves three variables off their defaults, so the reset must overwrite values
		// and not only fill in missing ones.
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
	public void ACatalystPreparesADialogueThatItsTriggerPlaysOverThePartyMember()
	{
		NewCompany.Start(2, 0);
		// Before the injury the dialogue can still be looked up; the end of the test checks that
		// it is gone.
		Assert.NotNull(DynamicDialogueManager.Instance.GetDynamicDialogues(DialogueTriggerEnum.NONE, "dd_injury_then_camp"));
		PlayerBaseClass member = new Guardian();
		member.Init(false, "Ada", "Stone");
		PartyManager.Instance.AddPartyMember(member);
		int finished = 0;
		// Counts finished dialogues so the end can check that the line played once.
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
		// The line is tied to the injured member: its first required party member carries that
		// member's id.
		Assert.Equal(member.UNIQUE_ID, ConversationManager.Instance.CurrentDialogueObject.RequiredPartyMembers[0].playerId);

		// Shown for its four seconds, then gone; it does not come back before its repeat delay.
		EngineHost.RunFrames((int)(4.5f / EngineHost.FrameStep));
		Assert.False(ConversationManager.Instance.DialogueActive);
		Assert.Equal(1, finished);
		Assert.DoesNotContain("This wound needs more than a night's rest.", EngineHost.DumpScreen());
		// After playing, the lookup returns null, so the same dialogue is not offered again right
		// away.
		Assert.Null(DynamicDialogueManager.Instance.GetDynamicDialogues(DialogueTriggerEnum.NONE, "dd_injury_then_camp"));
	}

	[Fact]
	public void TheCodexReadsItsEntriesAndLinkPhrasesAndFindsARegionsHiddenJournal()
	{
		NewCompany.Start(2, 0);
		CodexDatabase codex = CodexDatabase.Instance;
		Assert.Equal("Skeleton", codex.GetEntryFromId("Skeleton").Name);
		Assert.False(codex.GetEntryFromId("Skeleton").Visible);
		Assert.NotNull(codex.GetLinkInfo("Andilon"));
		Assert.True(codex.HasJournalAvailableInRegion("NorthernHold"));
		Assert.Equal("A Torn Letter", codex.GetNewJournalEntry("NorthernHold").Name);
		// Once Collection_1 is visible, the region has no hidden journal left, as the next
		// assertion shows.
		codex.SetEntryVisible("Collection_1", true, false);
		Assert.False(codex.HasJournalAvailableInRegion("NorthernHold"));
	}

	[Fact]
	public void APreparedDialogueThatOutlivesItsExpiryIsNotPlayedByItsTrigger()
	{
		NewCompany.Start(2, 0);
		PlayerBaseClass member = new Guardian();
		member.Init(false, "Ada", "Stone");
		PartyManager.Instance.AddPartyMember(member);

		// The camping line keeps for five days after the injury that prepared it.
		EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.MAJOR_INJURY, member);
		// Six days is one more than the five the prepared line keeps, so the later trigger finds
		// it expired.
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
		NewCompany.Start(2, 0);
		var merchant = new GameObject("Merchant");
		// Parented under the object tagged Canvas so that its bubble shows in the dump under
		// Canvas/Merchant/.
		merchant.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
		// The chatter file is read as raw lines; the shown text only needs to appear inside one of
		// them.
		string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Data", "WorldSim", "randomChatter.json"));

		RandomChatterManager.Instance.StartDialogue(NpcType.Merchant, merchant.transform);
		EngineHost.RunFrames(2);
		var shown = EngineHost.DumpScreen().Split('\n').Where(l => l.StartsWith("Canvas/Merchant/")).ToList();
		Assert.Single(shown);
		// Takes what follows the dump's ": " separator, which is the bubble's text, and looks for
		// it in the file.
		Assert.Contains(lines, l => l.Contains(shown[0].Substring(shown[0].IndexOf(": ") + 2)));

		EngineHost.RunFrames((int)(4.5f / EngineHost.FrameStep));
		Assert.DoesNotContain("Canvas/Merchant/", EngineHost.DumpScreen());
	}
}
