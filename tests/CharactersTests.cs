using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The characters part: injuries and their data, traits, relationships, names, backstories,
/// jobs and portraits, through the game's own classes and the shipped data folder.</summary>
[Collection("Engine")]
public class CharactersTests
{
	static string Data(string file) => Path.Combine(Application.streamingAssetsPath, "Data", file);

	// The data files hold one object a line, as the game's loaders split them.
	static IEnumerable<T> Lines<T>(string file) =>
		File.ReadAllLines(Data(file)).Where(l => l.Trim().Length > 0).Select(JsonConvert.DeserializeObject<T>);

	[Fact]
	public void InjuryChainsWorsenTierByTierAndHitsLandOnlyWhereThereIsData()
	{
		InjuriesManager injuries = InjuriesManager.Instance;
		BodyPartInjuryTierJsonObject next = injuries.GetInjuryByTierOffset(BodyPartLocationEnum.LeftLegKnee, 1, 1);
		Assert.Equal("Shattered Knee", next.InjuryLabel);
		Assert.Equal(InjuryLocationCategory.leg, next.CategoryEnum);
		Assert.Null(injuries.GetInjuryByTierOffset(BodyPartLocationEnum.LeftLegKnee, 2, 1));
		Assert.Equal(InjuryEffectEnum.Dead, injuries.InjuryEffectsDictionary["HeartDeath"].TypeEnum);
		Assert.Equal(0.4f, injuries.LacerationChance);

		var drawn = new HashSet<BodyPartLocationEnum>();
		for (int i = 0; i < 400; i++)
		{
			BodyPartLocationEnum part = injuries.GetRandomLocation(null);
			Assert.NotNull(injuries.GetInjuryByTierOffset(part, 1, 0));
			drawn.Add(part);
		}
		// Every region with data gets hit sometime; parts without data never do.
		Assert.Contains(BodyPartLocationEnum.Skull, drawn);
		Assert.Contains(BodyPartLocationEnum.MidSectionRibCage, drawn);
		Assert.DoesNotContain(BodyPartLocationEnum.Nose, drawn);
	}

	[Fact]
	public void InjuryDataWithAnUnknownTypeIsLeftOutAndTheRestLoads()
	{
		string folder = Path.Combine(Path.GetTempPath(), "injuries-" + Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(folder);
		try
		{
			File.WriteAllText(folder + "InjuryEffects.json", "[{\"ID\":\"Good\",\"Type\":\"Dead\"},{\"ID\":\"Bad\",\"Type\":\"NoSuchEffect\"}]");
			File.WriteAllText(folder + "BodyPartInjuries.json", "[{\"Name\":\"Skull\",\"Category\":\"head\",\"InjuryTier\":2,\"Debuffs\":[\"Good\"]},{\"Name\":\"Skull\",\"Category\":\"head\",\"InjuryTier\":1},{\"Name\":\"Tail\",\"Category\":\"head\",\"InjuryTier\":1}]");
			File.WriteAllText(folder + "InjuryHitPerc.json", "{\"Head\":1,\"Skull\":1,\"LacerationChance\":0.5}");
			var injuries = new GameObject("Injuries").AddComponent<InjuriesManager>();
			injuries.LoadData(folder);
			Assert.True(injuries.InjuryEffectsDictionary.ContainsKey("Good"));
			Assert.False(injuries.InjuryEffectsDictionary.ContainsKey("Bad"));
			// Tiers given out of order are sorted, and a missing trait list is read as empty.
			Assert.Empty(injuries.GetInjuryByTierOffset(BodyPartLocationEnum.Skull, 0, 1).TraitsAppliedIfUntreated);
			Assert.Equal(new[] { "Good" }, injuries.GetInjuryByTierOffset(BodyPartLocationEnum.Skull, 1, 1).Debuffs);
			Assert.Equal(BodyPartLocationEnum.Skull, injuries.GetRandomLocation(null));
		}
		finally { Directory.Delete(folder, true); }
	}

	[Fact]
	public void RelationshipStatusFollowsSharedEventsAndSurvivesASave()
	{
		var relationship = new PlayerRelationship(null, null, 20);
		Assert.Equal(RelationshipStatus.NEUTRAL, relationship.Status);
		relationship.ChangeRelationship(RelationshipAlteringEvent.MISSION_SUCCESS);
		Assert.Equal(RelationshipStatus.FRIENDS, relationship.Status);
		for (int i = 0; i < 10; i++) relationship.ChangeRelationship(RelationshipAlteringEvent.WITNESSED_CANNIBAL);
		Assert.Equal(PlayerRelationship.MIN_AFFECTION, relationship.Affection);
		Assert.Equal("Enemies", relationship.StatusText);
		relationship.NumMissionsTogether = 3;

		string path = "saves/characters-test-" + Guid.NewGuid().ToString("N") + ".sav";
		try
		{
			using (ES2Writer writer = ES2Writer.Create(path))
			{
				relationship.SaveData(writer);
				writer.Save(false);
			}
			var loaded = new PlayerRelationship(null, null);
			using (ES2Reader reader = ES2Reader.Create(path))
				Assert.Null(loaded.LoadData(reader).Value);
			Assert.Equal(PlayerRelationship.MIN_AFFECTION, loaded.Affection);
			Assert.Equal(3, loaded.NumMissionsTogether);
		}
		finally { ES2.Delete(path); }
	}

	[Fact]
	public void AStoryPersonKeepsNameBirthAndBackstoryThroughASave()
	{
		var person = new StoryPerson { FirstName = "Freya", LastName = "Marsh", Sex = SexEnum.FEMALE, DayBorn = 2500, PlaceOfBirth = "fenwick" };
		person.BackstoryElements.Add(new BackstoryForPerson("[PronounSingular] lost [pronounPossessive] boat."));
		Assert.Equal("She lost her boat.", person.PlainTextOriginDescription);
		Assert.Equal(20, person.YearBorn);

		string path = "saves/characters-test-" + Guid.NewGuid().ToString("N") + ".sav";
		try
		{
			using (ES2Writer writer = ES2Writer.Create(path))
			{
				person.SaveData(writer);
				writer.Save(false);
			}
			var loaded = new StoryPerson();
			using (ES2Reader reader = ES2Reader.Create(path))
				loaded.LoadData(reader);
			Assert.Equal("Freya Marsh", loaded.FirstLastName);
			Assert.Equal(SexEnum.FEMALE, loaded.Sex);
			Assert.Equal(2500, loaded.DayBorn);
			Assert.Equal("fenwick", loaded.PlaceOfBirth);
			Assert.Equal("She lost her boat.", loaded.PlainTextOriginDescription);
		}
		finally { ES2.Delete(path); }
	}

	[Fact]
	public void NamesComeFromTheShippedLists()
	{
		var lists = JsonConvert.DeserializeObject<IronOathNameGenerator.NameLists>(File.ReadAllText(Data("Names/names.json")));
		IronOathNameGenerator.Instance.LoadNames();
		Assert.Contains(IronOathNameGenerator.Instance.GetHumanFemaleFirstName(), lists.HumanFemaleFirstNames);
		Assert.Contains(IronOathNameGenerator.Instance.GetHumanLastName(), lists.HumanLastNames);
		string place = IronOathNameGenerator.Instance.GetLocationName();
		Assert.Contains(lists.LocationPrefixes, p => place.StartsWith(p) && lists.LocationSuffixes.Contains(place.Substring(p.Length)));
	}

	[Fact]
	public void ConflictingTraitsWorkBothWaysAndNamesReadAsWords()
	{
		Assert.Contains(CharacterTrait.Cowardly, CharacterTraitObject.GetConflictingTraits(CharacterTrait.Brave));
		Assert.Contains(CharacterTrait.Brave, CharacterTraitObject.GetConflictingTraits(CharacterTrait.Cowardly));
		Assert.Empty(CharacterTraitObject.GetConflictingTraits(CharacterTrait.NONE));
		Assert.Equal("Keen Eye", CharacterTraitObject.GetTraitDisplayName(CharacterTrait.KeenEye));
		Assert.Equal("Eye for an Eye", CharacterTraitObject.GetTraitDisplayName(CharacterTrait.EyeForAnEye));
		Assert.Equal(12, CharacterTraitObject.PersonalityTraits.Distinct().Count());
	}

	[Fact]
	public void EveryBackstoryCategoryHasAnElementAndBadCategoriesAreRefused()
	{
		var elements = Lines<BackstoryJsonObject>("WorldSim/Characters/backstories.json")
			.Select(o => new BackstoryObject(o)).ToList();
		foreach (BackstoryCategoryEnum category in Enum.GetValues(typeof(BackstoryCategoryEnum)))
			Assert.Contains(elements, e => e.Category == category && e.IsUsable && e.StoryPrereq.Count == 0 && e.OtherPreReq.Count == 0);
		Assert.Contains(elements, e => e.OtherPreReq.Contains(BackstoryPrerequisiteEnum.DuringWar));
		Assert.ThrowsAny<ArgumentException>(() => new BackstoryObject(new BackstoryJsonObject { Id = "x", Category = "Adulthood" }));
	}

	[Fact]
	public void EveryJobHasItsDataAndEveryPortraitPartItsImage()
	{
		var jobs = Lines<CharacterJobs>("Systems/PlayerJobs.json").ToList();
		var named = jobs.Select(j => (CharacterJobEnum)Enum.Parse(typeof(CharacterJobEnum), j.Job)).ToList();
		for (CharacterJobEnum job = CharacterJobEnum.None + 1; job < CharacterJobEnum.MAX; job++)
			Assert.Contains(job, named);
		Assert.All(jobs, j => Assert.Equal(2, j.BonusDescriptions.Length));

		var folders = new Dictionary<PortraitLayerEnum, string> {
			{ PortraitLayerEnum.Backgrounds, "backgrounds" }, { PortraitLayerEnum.Face, "face" }, { PortraitLayerEnum.Aging, "aging" },
			{ PortraitLayerEnum.Apparel, "apparel" }, { PortraitLayerEnum.ApparelTop, "apparel_top" }, { PortraitLayerEnum.Eyebrows, "eyebrows" },
			{ PortraitLayerEnum.Eyes, "eyes" }, { PortraitLayerEnum.FacialHair, "facialHair" }, { PortraitLayerEnum.Hair, "hair" },
			{ PortraitLayerEnum.Scars, "scars" }, { PortraitLayerEnum.Tattoos, "tattoos" } };
		foreach (string face in Directory.GetDirectories(Data("UI/DynamicPortraits")))
		{
			XmlPortraitDoc doc;
			using (FileStream fs = File.OpenRead(Path.Combine(face, "portrait.xml")))
				doc = (XmlPortraitDoc)new XmlSerializer(typeof(XmlPortraitDoc)).Deserialize(fs);
			Assert.Equal(Path.GetFileName(face), doc.Id);
			foreach (var category in doc.Category)
				foreach (var content in category.Content)
					Assert.True(File.Exists(Path.Combine(face, folders[category.Id], content.Img + ".png")), content.Img);
		}
	}
}
