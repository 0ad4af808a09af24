/*
 * Keeps a level per skill id and writes it as a count followed by id and level pairs. Loading
 * reads that same layout back into a new dictionary, so levels held before the load are dropped.
 */
using System.Collections.Generic;

public class GuildSkillsManager
{
    private Dictionary<string, int> mSkillLevels = new Dictionary<string, int>();

    public void SaveData(ES2Writer writer)
    {
        writer.Write(mSkillLevels.Count);
        foreach (KeyValuePair<string, int> kv in mSkillLevels)
        {
            writer.Write(kv.Key);
            writer.Write(kv.Value);
        }
    }

    public void LoadData(ES2Reader reader)
    {
        mSkillLevels = new Dictionary<string, int>();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            string id = reader.Read<string>();
            // A repeated id in the data keeps the last level read.
            mSkillLevels[id] = reader.Read<int>();
        }
    }
}
