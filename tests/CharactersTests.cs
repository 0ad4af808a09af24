using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The characters part: traits, backstories, jobs and portraits, through the game's own
/// classes and the shipped data folder.</summary>
[Collection("Engine")]
public class CharactersTests
{
	static string Data(string file) => Path.Combine(Application.streamingAssetsPath, "Data", file);

	// The data files hold one object a line, as the game's loaders split them.
	static IEnumerable<T> Lines<T>(string file) =>
		File.ReadAllLines(Data(file)).Where(l => l.Trim().Length > 0).Select(JsonConvert.DeserializeObject<T>);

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
