/*
 * Holds an enum, a text, an active flag and a float value, and writes and reads them through ES2
 * in one fixed field order that both methods must keep in step.
 */
using UnityEngine;

public class TimePartyModifierCached
{
    public void SaveData(ES2Writer writer)
    {
        writer.Write(this.ModEnum);
        writer.Write(this.PlainText);
        writer.Write(this.Active);
        writer.Write(this.Value);
    }

    public void LoadData(ES2Reader reader)
    {
        this.ModEnum = reader.Read<TimePartyModEnum>();
        this.PlainText = reader.Read<string>();
        this.Active = reader.Read<bool>();
        // The float is read only when the current save header's version reaches this build number;
        // otherwise Value is left as it was, zero for a new instance.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
        {
            this.Value = reader.Read<float>();
        }
    }

    public TimePartyModEnum ModEnum;

    public string PlainText;

    public bool Active = true;

    public RectTransform RT;

    public float Value;
}
