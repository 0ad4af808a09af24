/*
 * Tracks whether one feature is enabled, turns it back on once its stored unlock rule holds, and
 * writes or reads its four fields to a save stream in a fixed order.
 */
using UnityEngine;

public class FeatureBlocker
{
    public FeatureNameEnum Feature;
    public bool Enabled = true;
    public string ReasonForBeingDisabled = "";
    public string WhenToEnable = "";


    public FeatureBlocker(FeatureNameEnum f)
    {
        Feature = f;
    }

    /// <summary>
    /// Only the rule string RosterSize4 is checked: a guild roster of four or more sets Enabled to
    /// true, and nothing here sets it back to false.
    /// </summary>
    public bool CheckIfEnabled()
    {
        string str = WhenToEnable;
        if (str == "RosterSize4")
        {
            if (GuildManager.Instance.GetRoster(false).Count >= 4)
                Enabled = true;
        }
        return Enabled;
    }

    public void SaveData(ES2Writer writer)
    {
        writer.Write(Feature);
        writer.Write(Enabled);
        writer.Write(ReasonForBeingDisabled);
        writer.Write(WhenToEnable);
    }

    /// <summary>
    /// Reads the fields in the same order SaveData writes them, so the two must change together.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        Feature = reader.Read<FeatureNameEnum>();
        Enabled = reader.Read<bool>();
        ReasonForBeingDisabled = reader.Read<string>();
        WhenToEnable = reader.Read<string>();
    }
}
