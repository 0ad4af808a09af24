/*
 * Holds what every council seat shares: the character, Skill, monthly cost and description, all
 * set from a cost level at hire. It also writes the save layout that each seat's own fields
 * follow, and offers a lookup of roster characters by unique id.
 */
using System;
using UnityEngine;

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

    protected void Init(BaseClass character, int costLevel, string description)
    {
        if (character == null)
        {
            // When no character is given, a freshly initialised Guardian fills the seat.
            character = new Guardian();
            character.Init(false);
        }
        Character = character;
        CostLevel = costLevel;
        // Cost level 2 gives 0.5 plus a roll within ±0.05, while cost level 6 exceeds 1 and is
        // clamped to 1. The monthly cost for cost level 2 is 150 gold.
        Skill = Mathf.Clamp01(0.2f + costLevel * 0.15f + UnityEngine.Random.Range(-0.05f, 0.05f));
        CostPerMonth = 50 + costLevel * 50;
        Description = description ?? "";
    }

    public abstract string GetStatsDescriptionTextForCouncilScreen();

    public abstract string GetCurrentTaskInfo();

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
        // The saved class name is resolved with Type.GetType to recreate the character before its
        // data is read; the reads follow the SaveData order.
        Character = Activator.CreateInstance(Type.GetType(reader.Read<string>())) as BaseClass;
        Character.Init(true, "", "", -1, false);
        Character.LoadData(reader);
        Skill = reader.Read<float>();
        CostPerMonth = reader.Read<int>();
        CostLevel = reader.Read<int>();
        Description = reader.Read<string>();
    }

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
