/*
 * Loads injury data from three JSON files and answers injury questions for characters: which
 * effects apply, where a hit lands and which tier comes next. The Instance getter finds or creates
 * the single component and loads the data folder on first use, so callers always see loaded data.
 * Body part tiers are grouped into one chain per body part, sorted by tier. GetNewInjury,
 * GetInjuryByTierOffset and IsThisAMaxTierInjury all walk these chains. Hit locations take two
 * weighted rolls: first a body region, then a part within it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class InjuriesManager : MonoBehaviour
{
    private static InjuriesManager _instance;

    public static InjuriesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Reuses a component already in the scene before creating a new game object for
                // one.
                _instance = FindObjectOfType<InjuriesManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("InjuriesManager").AddComponent<InjuriesManager>();
                }
            }
            // Checked on every access, so a load that threw before setting mLoaded is tried again
            // on the next call.
            if (!_instance.mLoaded)
            {
                _instance.LoadData(GlobalPrefabs.Instance.DATA_FOLDER + "Injuries/");
            }
            return _instance;
        }
    }

    private bool mLoaded;

    public bool InjuriesEnabled = true;

    public Dictionary<string, InjuryEffectJsonObject> InjuryEffectsDictionary = new Dictionary<string, InjuryEffectJsonObject>();

    private Dictionary<BodyPartLocationEnum, List<BodyPartInjuryTierJsonObject>> mTiers = new Dictionary<BodyPartLocationEnum, List<BodyPartInjuryTierJsonObject>>();

    private InjuryHitPercJson mHitPerc = new InjuryHitPercJson();

    public float LacerationChance => mHitPerc.LacerationChance;

    public void LoadData(string folder)
    {
        InjuryEffectsDictionary = new Dictionary<string, InjuryEffectJsonObject>();
        mTiers = new Dictionary<BodyPartLocationEnum, List<BodyPartInjuryTierJsonObject>>();

        // A missing file or invalid JSON throws out of LoadData. An entry that fails inside the
        // try, such as one with an unknown type name, is logged and dropped on its own.
        foreach (InjuryEffectJsonObject effect in JsonConvert.DeserializeObject<List<InjuryEffectJsonObject>>(File.ReadAllText(folder + "InjuryEffects.json")))
        {
            try
            {
                effect.TypeEnum = (InjuryEffectEnum)Enum.Parse(typeof(InjuryEffectEnum), effect.Type);
                // A later entry with the same ID replaces the earlier one.
                InjuryEffectsDictionary[effect.ID] = effect;
            }
            catch (Exception e)
            {
                Debug.LogError("Couldn't parse the injury effect " + effect.ID + ": " + e.Message);
            }
        }

        foreach (BodyPartInjuryTierJsonObject tier in JsonConvert.DeserializeObject<List<BodyPartInjuryTierJsonObject>>(File.ReadAllText(folder + "BodyPartInjuries.json")))
        {
            try
            {
                tier.TypeEnum = (BodyPartLocationEnum)Enum.Parse(typeof(BodyPartLocationEnum), tier.Name);
                tier.CategoryEnum = (InjuryLocationCategory)Enum.Parse(typeof(InjuryLocationCategory), tier.Category);
                // Null arrays and next-injury names are replaced with empty values, so later reads
                // need no null checks.
                tier.Debuffs = tier.Debuffs ?? new string[0];
                tier.NextInjury = tier.NextInjury ?? "";
                tier.TraitsAppliedInstantly = tier.TraitsAppliedInstantly ?? new string[0];
                tier.TraitsAppliedIfUntreated = tier.TraitsAppliedIfUntreated ?? new string[0];
                if (!mTiers.ContainsKey(tier.TypeEnum))
                {
                    mTiers[tier.TypeEnum] = new List<BodyPartInjuryTierJsonObject>();
                }
                mTiers[tier.TypeEnum].Add(tier);
            }
            catch (Exception e)
            {
                Debug.LogError("Couldn't parse the injury " + tier.Name + ": " + e.Message);
            }
        }
        // Sorting makes list order match tier order, which GetNewInjury relies on when it steps by
        // index: tiers 3, 1, 2 in the file become 1, 2, 3.
        foreach (List<BodyPartInjuryTierJsonObject> chain in mTiers.Values)
        {
            chain.Sort((a, b) => a.InjuryTier.CompareTo(b.InjuryTier));
        }

        mHitPerc = JsonConvert.DeserializeObject<InjuryHitPercJson>(File.ReadAllText(folder + "InjuryHitPerc.json"));
        mLoaded = true;
    }

    /// <summary>
    /// Collects each effect whose type is in types from every injury the character has, paired with
    /// that injury; effect IDs missing from the dictionary are skipped. A
    /// ChanceToWorsenInjuryInCombat effect with AmountInt 25 worsens its body part when a roll of
    /// 0..99 comes up below 25. Each body part worsens at most once per call, and parts already at
    /// their top tier are never rolled.
    /// </summary>
    public List<InjuryEffectReasonObject> HandleLogic(IEnumerable<InjuryEffectEnum> types, BaseClass character)
    {
        List<InjuryEffectReasonObject> results = new List<InjuryEffectReasonObject>();
        if (character == null)
        {
            return results;
        }
        // The types are copied into a set, so the sequence is enumerated only once.
        HashSet<InjuryEffectEnum> wanted = new HashSet<InjuryEffectEnum>(types);
        List<BodyPartLocationEnum> toWorsen = new List<BodyPartLocationEnum>();
        foreach (BodyPartInjuryTier injury in character.GetInjuries())
        {
            if (injury.InjuryEffects == null)
            {
                continue;
            }
            foreach (string effectId in injury.InjuryEffects)
            {
                InjuryEffectJsonObject effect;
                if (!InjuryEffectsDictionary.TryGetValue(effectId, out effect) || !wanted.Contains(effect.TypeEnum))
                {
                    continue;
                }
                results.Add(new InjuryEffectReasonObject { InjuryEffect = effect, Location = injury });
                if (effect.TypeEnum == InjuryEffectEnum.ChanceToWorsenInjuryInCombat &&
                    !toWorsen.Contains(injury.TypeEnum) && !IsThisAMaxTierInjury(injury) &&
                    UnityEngine.Random.Range(0, 100) < effect.AmountInt)
                {
                    toWorsen.Add(injury.TypeEnum);
                }
            }
        }
        // Worsened after the loop, because worsening changes the character's injury list.
        foreach (BodyPartLocationEnum part in toWorsen)
        {
            character.ApplyInjuryToBodyPart(part, true);
        }
        return results;
    }

    public BodyPartCategoryEnum GetRandomCategory(BaseClass character)
    {
        float[] weights = { mHitPerc.Head, mHitPerc.MidSection, mHitPerc.LeftArm, mHitPerc.RightArm, mHitPerc.LeftLeg, mHitPerc.RightLeg };
        BodyPartCategoryEnum[] categories = { BodyPartCategoryEnum.Head, BodyPartCategoryEnum.MidSection, BodyPartCategoryEnum.LeftArm, BodyPartCategoryEnum.RightArm, BodyPartCategoryEnum.LeftLeg, BodyPartCategoryEnum.RightLeg };
        // Weights of 3, 2, 1, 1, 1, 1 give the head a 3 in 9 chance.
        return categories[PickWeighted(weights)];
    }

    /// <summary>
    /// Picks a region, then a part within it. Arm and leg part names are built by prefixing the
    /// region name, so LeftArm gives LeftArmElbow, LeftArmHand and so on. The leg regions fall to
    /// the default branch.
    /// </summary>
    public BodyPartLocationEnum GetRandomLocation(BaseClass character)
    {
        BodyPartCategoryEnum category = GetRandomCategory(character);
        string[] parts;
        float[] weights;
        switch (category)
        {
            case BodyPartCategoryEnum.Head:
                parts = new[] { "Skull", "LeftEye", "RightEye", "LeftEar", "RightEar", "Nose", "Jaw", "Neck", "Concussion" };
                weights = new[] { mHitPerc.Skull, mHitPerc.LeftEye, mHitPerc.RightEye, mHitPerc.LeftEar, mHitPerc.RightEar, mHitPerc.Nose, mHitPerc.Jaw, mHitPerc.Neck, mHitPerc.Concussion };
                break;
            case BodyPartCategoryEnum.MidSection:
                parts = new[] { "MidSectionRibCage", "MidSectionSpine", "MidSectionCollarBone", "MidSectionHeart", "MidSectionGroin", "MidSectionSternum" };
                weights = new[] { mHitPerc.RibCage, mHitPerc.Spine, mHitPerc.CollarBone, mHitPerc.Heart, mHitPerc.Groin, mHitPerc.Sternum };
                break;
            case BodyPartCategoryEnum.LeftArm:
            case BodyPartCategoryEnum.RightArm:
                parts = new[] { category + "Elbow", category + "Hand", category + "Shoulder", category + "Forearm" };
                weights = new[] { mHitPerc.Elbow, mHitPerc.Hand, mHitPerc.Shoulder, mHitPerc.Forearm };
                break;
            default:
                parts = new[] { category + "Ankle", category + "Knee", category + "Thigh", category + "Hamstring" };
                weights = new[] { mHitPerc.Ankle, mHitPerc.Knee, mHitPerc.Thigh, mHitPerc.Hamstring };
                break;
        }
        BodyPartLocationEnum[] locations = new BodyPartLocationEnum[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            locations[i] = (BodyPartLocationEnum)Enum.Parse(typeof(BodyPartLocationEnum), parts[i]);
            // A part with no tier chain gets weight 0 and can never be drawn. If no part in the
            // region has data, PickWeighted returns -1 and the region's Laceration part is used
            // instead, e.g. HeadLaceration.
            if (!mTiers.ContainsKey(locations[i]))
            {
                weights[i] = 0f;
            }
        }
        int index = PickWeighted(weights);
        if (index < 0)
        {
            return (BodyPartLocationEnum)Enum.Parse(typeof(BodyPartLocationEnum), category + "Laceration");
        }
        return locations[index];
    }

    /// <summary>
    /// Returns an index with probability proportional to its weight, counting negative weights as
    /// 0, or -1 when no weight is positive. For weights 2, 0, 3 the total is 5. A roll of 2.5 drops
    /// to 0.5 after the first weight, stays there after the 0, and goes below zero after the 3, so
    /// index 2 is returned.
    /// </summary>
    private static int PickWeighted(float[] weights)
    {
        float total = 0f;
        foreach (float w in weights)
        {
            total += Mathf.Max(0f, w);
        }
        if (total <= 0f)
        {
            return -1;
        }
        float roll = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < weights.Length; i++)
        {
            roll -= Mathf.Max(0f, weights[i]);
            if (roll < 0f)
            {
                return i;
            }
        }
        // A roll of exactly the total lands on the last part with a weight.
        for (int i = weights.Length - 1; i >= 0; i--)
        {
            if (weights[i] > 0f)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Without a previous injury, the first tier of the chain is returned. With one, the result
    /// moves up one tier, or two tiers in one case out of four unless force1TierIncrement is set,
    /// capped at the last entry. Chain of four with the previous injury at index 2 and two steps:
    /// min(3, 4) = 3. A previous tier missing from the chain counts as index -1, which gives the
    /// first or second entry. Only a previous injury at or past the last entry that names a next
    /// injury with data jumps to that part's first tier.
    /// </summary>
    public BodyPartInjuryTier GetNewInjury(BodyPartInjuryTier previous, BodyPartLocationEnum part, bool force1TierIncrement)
    {
        List<BodyPartInjuryTierJsonObject> chain;
        if (!mTiers.TryGetValue(part, out chain) || chain.Count == 0)
        {
            Debug.LogError("No injury data for " + part);
            return previous;
        }
        int index = 0;
        if (previous != null)
        {
            int current = chain.FindIndex(t => t.InjuryTier == previous.InjuryTier);
            int steps = force1TierIncrement || UnityEngine.Random.Range(0, 4) != 0 ? 1 : 2;
            if (current + 1 >= chain.Count && previous.NextInjuryEnum != BodyPartLocationEnum.TOTAL &&
                mTiers.ContainsKey(previous.NextInjuryEnum))
            {
                return new BodyPartInjuryTier(new BodyPartInjuryTierJsonObject(mTiers[previous.NextInjuryEnum][0]));
            }
            index = Mathf.Min(chain.Count - 1, current + steps);
        }
        return new BodyPartInjuryTier(new BodyPartInjuryTierJsonObject(chain[index]));
    }

    /// <summary>
    /// Finds the chain entry whose InjuryTier equals tier + offset; tier 2 with offset -1 gives the
    /// tier 1 entry. Returns null when the part has no chain or no entry has that tier.
    /// </summary>
    public BodyPartInjuryTierJsonObject GetInjuryByTierOffset(BodyPartLocationEnum part, int tier, int offset)
    {
        List<BodyPartInjuryTierJsonObject> chain;
        if (!mTiers.TryGetValue(part, out chain))
        {
            return null;
        }
        return chain.Find(t => t.InjuryTier == tier + offset);
    }

    /// <summary>
    /// An injury is at its top when no entry in its chain has a higher tier and its NextInjuryEnum
    /// is TOTAL. A part with no chain at all counts as maxed.
    /// </summary>
    public bool IsThisAMaxTierInjury(BodyPartInjuryTier injury)
    {
        List<BodyPartInjuryTierJsonObject> chain;
        if (!mTiers.TryGetValue(injury.TypeEnum, out chain))
        {
            return true;
        }
        return chain.Find(t => t.InjuryTier > injury.InjuryTier) == null && injury.NextInjuryEnum == BodyPartLocationEnum.TOTAL;
    }
}
