using System;
using UnityEngine;

/// <summary>
/// A member of the guild council: a person with a skill from 0 to 1 and a monthly cost, both set by
/// the cost level they were hired at. Each role works one task at a time, checked once a day.
/// </summary>
public abstract class GuildCouncilMemberBase
{
    public BaseClass Character;
    public float Skill;
    public int CostPerMonth;
    public int CostLevel;
    public string Description = "";

    public string FirstLastName
    {
        get { return Character.CharacterInfo.FirstLastName; }
    }

    public int GetAge()
    {
        return Character.CharacterInfo.GetAge();
    }

    /// <summary>
    /// Gives a new member a person, a skill and a cost for the cost level (0 is the cheapest).
    /// Without a character a new one is made.
    /// </summary>
    protected void Init(BaseClass character, int costLevel, string description)
    {
        if (character == null)
        {
            character = new Guardian();
            character.Init(false);
        }
        Character = character;
        CostLevel = costLevel;
        Skill = Mathf.Clamp01(0.2f + costLevel * 0.15f + UnityEngine.Random.Range(-0.05f, 0.05f));
        CostPerMonth = 50 + costLevel * 50;
        Description = description ?? "";
    }

    public abstract string GetStatsDescriptionTextForCouncilScreen();

    /// <summary>
    /// What the member is working on, or that they are free.
    /// </summary>
    public abstract string GetCurrentTaskInfo();

    /// <summary>
    /// Called once a day; moves the member's task along.
    /// </summary>
    public abstract void DailyUpdate(int today);

    public virtual void SaveData(ES2Writer writer)
    {
        writer.Write<string>(Character.ClassName);
        Character.SaveData(writer);
        writer.Write(Skill);
        writer.Write(CostPerMonth);
        writer.Write(CostLevel);
        writer.Write(Description);
    }

    public virtual void LoadData(ES2Reader reader)
    {
        Character = Activator.CreateInstance(Type.GetType(reader.Read<string>())) as BaseClass;
        Character.Init(true, "", "", -1, false);
        Character.LoadData(reader);
        Skill = reader.Read<float>();
        CostPerMonth = reader.Read<int>();
        CostLevel = reader.Read<int>();
        Description = reader.Read<string>();
    }

    /// <summary>
    /// The roster member with that id, or null when they have left.
    /// </summary>
    protected static BaseClass FindRosterMember(string uniqueId)
    {
        foreach (BaseClass bc in GuildManager.Instance.GetRoster())
        {
            if (bc.UNIQUE_ID.Value == uniqueId)
                return bc;
        }
        return null;
    }
}
