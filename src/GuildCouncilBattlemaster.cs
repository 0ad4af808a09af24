/*
 * Runs the battlemaster seat, which teaches roster characters a new trait from a chosen category
 * and strips a chosen trait from others. Each character's task is rolled against Skill once every
 * seven days until it succeeds. A per-character next-check map paces both kinds of task and loses
 * its entry when the task ends. Skill also scales the shown XP rate, the traits revealed on
 * recruits and the extra recruits in cities. Tasks are saved by roster id and resolved against the
 * roster on load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildCouncilBattlemaster : GuildCouncilMemberBase
{
    public const int CHECK_INTERVAL = 7;

    public Dictionary<BaseClass, CharacterTraitCategory> CharactersLearningTraits = new Dictionary<BaseClass, CharacterTraitCategory>();

    public Dictionary<BaseClass, CharacterTrait> CharactersRemovingTraits = new Dictionary<BaseClass, CharacterTrait>();

    /// <summary>
    /// Holds the day on or after which a character's task is next rolled. There is one entry per
    /// character, shared by learning and removing tasks, and a missing entry means the task is due
    /// now.
    /// </summary>
    private Dictionary<BaseClass, int> NextCheckDay = new Dictionary<BaseClass, int>();

    public float XpRate
    {
        // Skill 0.4 gives 0.1, shown on the council screen as +10%.
        get { return Skill * 0.25f; }
    }

    public int ExtraTraitsToRevealFromRecruits
    {
        // The cast truncates, so Skill 0.4 gives 1 + 0 = 1 and Skill 0.5 gives 2.
        get { return 1 + (int)(Skill * 2f); }
    }

    public int ExtraRecruitsInCities
    {
        get { return (int)(Skill * 3f); }
    }

    public GuildCouncilBattlemaster()
    {
    }

    public GuildCouncilBattlemaster(BaseClass character, int costLevel)
    {
        Init(character, costLevel, DynamicDataManager.Instance.GetRandomBattlemaster(costLevel).Description);
    }

    /// <summary>
    /// The character's next check is today, so the lesson is tried on the next day that passes.
    /// </summary>
    public void AddCharacterLearningTrait(BaseClass character, CharacterTraitCategory category)
    {
        // Replaces any category already queued for this character.
        CharactersLearningTraits[character] = category;
        NextCheckDay[character] = 0;
    }

    public override void DailyUpdate(int today)
    {
        // The keys are copied so that entries can be removed inside the loop.
        foreach (BaseClass bc in CharactersLearningTraits.Keys.ToList())
        {
            if (!IsDue(bc, today))
                continue;
            // Candidates are the category's traits the character does not yet have; if none
            // remain, the task ends with nothing learned.
            List<CharacterTrait> options = PopulationManager.Instance.CharacterTraitByCategory[CharactersLearningTraits[bc]]
                .Where(t => !bc.HasTrait(t)).ToList();
            if (options.Count == 0)
            {
                Finish(bc);
                CharactersLearningTraits.Remove(bc);
            }
            else if (UnityEngine.Random.value < Skill)
            {
                // Succeeds with probability Skill per check, so Skill 0.35 gives a 35% chance
                // every seven days. On a miss the entry stays, because IsDue has already moved the
                // next check a week ahead.
                bc.AddTrait(options[UnityEngine.Random.Range(0, options.Count)]);
                Finish(bc);
                CharactersLearningTraits.Remove(bc);
            }
        }
        foreach (BaseClass bc in CharactersRemovingTraits.Keys.ToList())
        {
            if (!IsDue(bc, today))
                continue;
            // If the trait is already gone, the task ends at once; otherwise the trait is removed
            // with probability Skill per check.
            if (!bc.HasTrait(CharactersRemovingTraits[bc]) || UnityEngine.Random.value < Skill)
            {
                bc.RemoveTrait(CharactersRemovingTraits[bc]);
                Finish(bc);
                CharactersRemovingTraits.Remove(bc);
            }
        }
    }

    private bool IsDue(BaseClass bc, int today)
    {
        int day;
        // Example: with the next check on day 14, day 10 returns false; day 14 returns true and
        // books day 21. A character with no entry is due immediately.
        if (NextCheckDay.TryGetValue(bc, out day) && day > today)
            return false;
        NextCheckDay[bc] = today + CHECK_INTERVAL;
        return true;
    }

    private void Finish(BaseClass bc)
    {
        NextCheckDay.Remove(bc);
    }

    public override string GetStatsDescriptionTextForCouncilScreen()
    {
        return "+" + Mathf.RoundToInt(XpRate * 100) + "% Xp Rate\n" + ExtraTraitsToRevealFromRecruits + " traits revealed from new recruits\n"
            + ExtraRecruitsInCities + " extra recruits in cities";
    }

    public override string GetCurrentTaskInfo()
    {
        List<string> tasks = new List<string>();
        foreach (KeyValuePair<BaseClass, CharacterTraitCategory> kv in CharactersLearningTraits)
            tasks.Add("Teaching " + kv.Key.CharacterInfo.FirstLastName + " a " + kv.Value + " trait");
        foreach (KeyValuePair<BaseClass, CharacterTrait> kv in CharactersRemovingTraits)
            tasks.Add("Disciplining " + kv.Key.CharacterInfo.FirstLastName + " (" + kv.Value + ")");
        return tasks.Count == 0 ? "No current task" : string.Join("\n", tasks);
    }

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        writer.Write(CharactersLearningTraits.Count);
        foreach (KeyValuePair<BaseClass, CharacterTraitCategory> kv in CharactersLearningTraits)
        {
            // Each entry is written as roster id, enum name and next check day (0 when there is
            // none), which is the layout LoadData reads back.
            writer.Write(kv.Key.UNIQUE_ID.Value);
            writer.Write(kv.Value.ToString());
            writer.Write(NextCheckDay.ContainsKey(kv.Key) ? NextCheckDay[kv.Key] : 0);
        }
        writer.Write(CharactersRemovingTraits.Count);
        foreach (KeyValuePair<BaseClass, CharacterTrait> kv in CharactersRemovingTraits)
        {
            writer.Write(kv.Key.UNIQUE_ID.Value);
            writer.Write(kv.Value.ToString());
            writer.Write(NextCheckDay.ContainsKey(kv.Key) ? NextCheckDay[kv.Key] : 0);
        }
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        CharactersLearningTraits.Clear();
        CharactersRemovingTraits.Clear();
        NextCheckDay.Clear();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            BaseClass bc = FindRosterMember(reader.Read<string>());
            CharacterTraitCategory category = Utility.GetEnumFromString<CharacterTraitCategory>(reader.Read<string>());
            int day = reader.Read<int>();
            // All three fields are read before the null check, so a character no longer on the
            // roster is dropped without misaligning the rest of the stream.
            if (bc == null)
                continue;
            CharactersLearningTraits[bc] = category;
            NextCheckDay[bc] = day;
        }
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            BaseClass bc = FindRosterMember(reader.Read<string>());
            CharacterTrait trait = Utility.GetEnumFromString<CharacterTrait>(reader.Read<string>());
            int day = reader.Read<int>();
            if (bc == null)
                continue;
            CharactersRemovingTraits[bc] = trait;
            NextCheckDay[bc] = day;
        }
    }
}
