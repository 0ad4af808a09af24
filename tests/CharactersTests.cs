/*
 * These tests drive the game's injury and trait code directly. The first test reads the shipped
 * injury data through InjuriesManager.Instance. The second loads hand-written JSON from a
 * temporary folder into a new InjuriesManager component. The third checks the static trait tables
 * on CharacterTraitObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The characters part: injuries and their data, and traits, through the game's own classes.</summary>
[Collection("Engine")]
public class CharactersTests
{
	/// <summary>
	/// GetInjuryByTierOffset(part, tier, offset) returns the entry at tier plus offset. With the
	/// shipped data, left knee 1 + 1 gives "Shattered Knee", and 2 + 1 runs past the last tier, so
	/// it gives null.
	/// </summary>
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
		// Each draw must land on a part that has a tier-1 entry. The asserts below rely on 400
		// random draws being enough for the skull and rib cage to come up.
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
		// The GUID keeps runs apart. The trailing slash lets the file names below be joined by
		// plain concatenation.
		string folder = Path.Combine(Path.GetTempPath(), "injuries-" + Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(folder);
		try
		{
			// "Bad" names an effect type that does not parse, so only that entry should be
			// dropped.
			File.WriteAllText(folder + "InjuryEffects.json", "[{\"ID\":\"Good\",\"Type\":\"Dead\"},{\"ID\":\"Bad\",\"Type\":\"NoSuchEffect\"}]");
			File.WriteAllText(folder + "BodyPartInjuries.json", "[{\"Name\":\"Skull\",\"Category\":\"head\",\"InjuryTier\":2,\"Debuffs\":[\"Good\"]},{\"Name\":\"Skull\",\"Category\":\"head\",\"InjuryTier\":1},{\"Name\":\"Tail\",\"Category\":\"head\",\"InjuryTier\":1}]");
			File.WriteAllText(folder + "InjuryHitPerc.json", "{\"Head\":1,\"Skull\":1,\"LacerationChance\":0.5}");
			var injuries = new GameObject("Injuries").AddComponent<InjuriesManager>();
			injuries.LoadData(folder);
			Assert.True(injuries.InjuryEffectsDictionary.ContainsKey("Good"));
			Assert.False(injuries.InjuryEffectsDictionary.ContainsKey("Bad"));
			// Tiers given out of order are sorted, and a missing trait list is read as empty.
			Assert.Empty(injuries.GetInjuryByTierOffset(BodyPartLocationEnum.Skull, 0, 1).TraitsAppliedIfUntreated);
			// Skull is listed at tier 2, then tier 1. So 0 + 1 must reach the tier-1 entry, which
			// has no lists, and 1 + 1 must reach the tier-2 entry with "Good".
			Assert.Equal(new[] { "Good" }, injuries.GetInjuryByTierOffset(BodyPartLocationEnum.Skull, 1, 1).Debuffs);
			// The hit table weights only Head and Skull, so every draw must give Skull.
			Assert.Equal(BodyPartLocationEnum.Skull, injuries.GetRandomLocation(null));
		}
		finally { Directory.Delete(folder, true); }
	}

	[Fact]
	public void ConflictingTraitsWorkBothWaysAndNamesReadAsWords()
	{
		Assert.Contains(CharacterTrait.Cowardly, CharacterTraitObject.GetConflictingTraits(CharacterTrait.Brave));
		Assert.Contains(CharacterTrait.Brave, CharacterTraitObject.GetConflictingTraits(CharacterTrait.Cowardly));
		Assert.Empty(CharacterTraitObject.GetConflictingTraits(CharacterTrait.NONE));
		Assert.Equal("Keen Eye", CharacterTraitObject.GetTraitDisplayName(CharacterTrait.KeenEye));
		Assert.Equal("Eye for an Eye", CharacterTraitObject.GetTraitDisplayName(CharacterTrait.EyeForAnEye));
		// Distinct makes any repeated entry in PersonalityTraits drop the count below 12.
		Assert.Equal(12, CharacterTraitObject.PersonalityTraits.Distinct().Count());
	}
}
