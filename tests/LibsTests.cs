using System;
using System.Linq;
using System.IO;
using System.Reflection;
using I2.Loc;
using PathCreation;
using PathCreation.Examples;
using UnityEngine;
using Xunit;
using Yarn.Unity;

/// <summary>The game's jobs that rest on the outside libraries: saving and loading, localisation, tweens, paths.</summary>
[Collection("Engine")]
public class LibsTests
{
	static string SavePath() => "saves/libs-test-" + Guid.NewGuid().ToString("N") + ".sav";

	[Fact]
	public void FamilyDataIsSavedToDiskAndLoadedBack()
	{
		string path = SavePath();
		var saved = new FamilyData { FamilyHouseId = "house-7", Mother = ShortGuid.NewGuid(), Father = ShortGuid.NewGuid(), GenderHeirPreference = SexEnum.FEMALE };
		try
		{
			using (ES2Writer writer = ES2Writer.Create(path))
			{
				saved.SaveData(writer);
				writer.Save(false);
			}
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, path)));
			var loaded = new FamilyData();
			using (ES2Reader reader = ES2Reader.Create(path))
				loaded.LoadData(reader);
			Assert.Equal("house-7", loaded.FamilyHouseId);
			Assert.Equal(saved.Mother.Value, loaded.Mother.Value);
			Assert.Equal(saved.Father.Value, loaded.Father.Value);
			Assert.Equal(SexEnum.FEMALE, loaded.GenderHeirPreference);
		}
		finally { ES2.Delete(path); }
	}

	[Fact]
	public void ACutShortSaveFailsToLoadInsteadOfGivingDefaults()
	{
		// The save list skips files that fail to parse; a short file must fail, not load half a note.
		string path = SavePath();
		try
		{
			using (ES2Writer writer = ES2Writer.Create(path))
			{
				writer.Write("Founded the guild");
				writer.Save(false);
			}
			using (ES2Reader reader = ES2Reader.Create(path))
				Assert.Throws<EndOfStreamException>(() => new GuildHistoryNote().LoadData(reader));
		}
		finally { ES2.Delete(path); }
	}

	[Fact]
	public void ScriptLocalizationAnswersFromTheLanguageFileElseTheTerm()
	{
		string lang = "LibsTest" + Guid.NewGuid().ToString("N");
		string dir = Path.Combine(Application.streamingAssetsPath, "Data", "Localization");
		Directory.CreateDirectory(dir);
		string file = Path.Combine(dir, lang + ".json");
		File.WriteAllText(file, "{ \"tio_Ok\": \"Very well\" }");
		string before = LocalizationManager.CurrentLanguage;
		try
		{
			LocalizationManager.CurrentLanguage = lang;
			Assert.Equal("Very well", ScriptLocalization.tio_Ok);
			Assert.Equal("tio_ATK", ScriptLocalization.tio_ATK);
		}
		finally
		{
			LocalizationManager.CurrentLanguage = before;
			File.Delete(file);
		}
	}

	[Fact]
	public void QuestNodesOfTheShippedDialogueFillTheGamesVariableStorage()
	{
		// As the quest loader does at start: each quest node runs from the defaults and leaves its
		// quest's values in the variable storage.
		EngineHost.Reset();
		var go = new GameObject("QuestAndDialogue");
		var storage = go.AddComponent<TIOQuestAndDialogueVariableStorage>();
		var runner = go.AddComponent<DialogueRunner>();
		var questNodes = runner.dialogue.program.nodes.Values.Where(n => n.isEnabled && n.tags.Contains("Quest")).ToList();
		Assert.NotEmpty(questNodes);
		var names = new System.Collections.Generic.HashSet<string>();
		foreach (var node in questNodes)
		{
			storage.ResetToDefaults();
			foreach (var step in runner.dialogue.Run(node.name)) { }
			Assert.NotEqual("", storage.GetValue("$QuestName").AsString);
			Assert.True(storage.GetValue("$XpReward").AsNumber > 0, node.name + " gives no xp");
			names.Add(storage.GetValue("$QuestName").AsString);
		}
		Assert.Equal(questNodes.Count, names.Count);
	}

	static FadeOutSpriteOverTime MakeFadingSprite(float fadeSeconds)
	{
		var parent = new GameObject("Rubble");
		var go = new GameObject("Rock");
		go.transform.SetParent(parent.transform);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>();
		var fade = go.AddComponent<FadeOutSpriteOverTime>();
		typeof(FadeOutSpriteOverTime).GetField("TimeToFadeOut", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fade, fadeSeconds);
		return fade;
	}

	[Fact]
	public void FadingSpriteTweensItsAlphaDownThenIsDestroyed()
	{
		EngineHost.Reset();
		FadeOutSpriteOverTime fade = MakeFadingSprite(0.5f);
		SpriteRenderer sprite = fade.GetComponent<SpriteRenderer>();
		GameObject go = fade.gameObject;
		fade.StartFadeOut();
		// One second of waiting, then half a second of fading.
		RunSeconds(1.2f);
		Assert.InRange(sprite.color.a, 0.2f, 0.8f);
		Assert.True(go.GetComponent<Rigidbody2D>().isKinematic);
		RunSeconds(0.5f);
		Assert.Equal(0f, sprite.color.a);
		Assert.True(go == null);
	}

	[Fact]
	public void FadingWithNoFadeTimeEndsFullyTransparentNotNaN()
	{
		EngineHost.Reset();
		FadeOutSpriteOverTime fade = MakeFadingSprite(0f);
		SpriteRenderer sprite = fade.GetComponent<SpriteRenderer>();
		fade.StartFadeOut();
		RunSeconds(1.2f);
		Assert.Equal(0f, sprite.color.a);
	}

	[Fact]
	public void PathFollowerWalksTheGeneratedPathAndStopsAtItsEnd()
	{
		EngineHost.Reset();
		var a = new GameObject("A").transform;
		var b = new GameObject("B").transform;
		var c = new GameObject("C").transform;
		b.position = new Vector3(10, 0, 0);
		c.position = new Vector3(10, 10, 0);
		var pathObject = new GameObject("Path");
		PathCreator creator = pathObject.AddComponent<PathCreator>();
		GeneratePathExample generator = pathObject.AddComponent<GeneratePathExample>();
		generator.waypoints = new[] { a, b, c };
		generator.closedLoop = false;
		PathFollower follower = new GameObject("Walker").AddComponent<PathFollower>();
		follower.pathCreator = creator;
		follower.speed = 5;
		follower.endOfPathInstruction = EndOfPathInstruction.Stop;
		RunSeconds(2f);
		Assert.InRange(follower.transform.position.x, 9f, 10f);
		Assert.InRange(follower.transform.position.y, 0f, 1f);
		RunSeconds(5f);
		Assert.Equal(new Vector3(10, 10, 0), follower.transform.position);
	}

	static void RunSeconds(float seconds)
	{
		int frames = (int)Math.Ceiling(seconds / EngineHost.FrameStep);
		EngineHost.RunFrames(frames);
	}
}
