/*
 * Keeps one character's dungeon-wide totals for damage dealt, damage taken, healing and kills. It
 * also keeps last-combat copies of these, which OnCombatStart resets. DealDamage updates this
 * record and forwards the same amount to the target's own LastDungeonStats, so attacker and victim
 * stay in step. SaveData and LoadData must handle fields in the same fixed order. Characters are
 * stored as UNIQUE_ID strings, with an empty string standing for null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class LastDungeonStats 
{
    public BaseClass Character;
    public int DayOfUsage
    {
        get;
        protected set;
    }

    // dealt damage
    public float DamageDealt
    {
        get;
        protected set;
    }

    // received from these people
    public float DamageTaken
    {
        get; protected set;
    }

    public float AmountHealed
    {
        get;
        protected set;
    }

    // last combat only
    public float LastCombatDamageDealt
    {
        get; protected set;
    }

    // received from these people
    public float LastCombatDamageTaken
    {
        get; protected set;
    }

    public float LastCombatAmountHealed
    {
        get; protected set;
    }

    // Currently not used
    public float StartingGuildLoyalty
    {
        get; protected set;
    }

    // Currently not used
    public int StartingXP
    {
        get; protected set;
    }

    public List<BaseClass> CharactersKilled = new List<BaseClass>();
    public List<BaseClass> LastCombatCharactersKilled = new List<BaseClass>();

    /// <summary>
    /// Leaves every value at its default (day 0, zero totals), for LoadData or callers to fill in.
    /// </summary>
    public LastDungeonStats()
    {
    }

    public void DealDamage(float amount, BaseClass target)
    {
        // A kill is recorded when the target is not alive at call time and is not yet in
        // CharactersKilled. Later hits on the same corpse are not added again. The check uses the
        // dungeon-wide list, not the last-combat list.
        if (!target.IsAlive && !CharactersKilled.Contains(target)) { LastCombatCharactersKilled.Add(target); CharactersKilled.Add(target); }
        // Each amount is rounded with Mathf.Round before it is added. For example, two hits of 3.4
        // add 6, not 7, and a .5 value rounds to the even neighbour.
        LastCombatDamageDealt += Mathf.Round(amount);
        DamageDealt += Mathf.Round(amount);

        // The unrounded amount is forwarded, and the target rounds it itself. The target must have
        // a LastDungeonStats.
        target.LastDungeonStats.ReceiveDamage(amount, Character);
    }

    public void ReceiveDamage(float amount, BaseClass attacker)
    {
        LastCombatDamageTaken += Mathf.Round(amount);
        DamageTaken += Mathf.Round(amount);
    }

    public void HealedCharacter(float amount, BaseClass target)
    {
        LastCombatAmountHealed += Mathf.Round(amount);
        AmountHealed += Mathf.Round(amount);
    }
    public void OnCombatStart()
    {
        LastCombatDamageDealt = 0;
        LastCombatDamageTaken = 0;
        LastCombatAmountHealed = 0;
        // Only the last-combat list is replaced; CharactersKilled keeps its dungeon-wide entries.
        LastCombatCharactersKilled = new List<BaseClass>();
    }
    public LastDungeonStats(BaseClass bc)
    {
        StartingGuildLoyalty = bc.Loyalty;
        StartingXP = bc.XP;
        // DayOfUsage is taken from the world's current day count when the record is created.
        DayOfUsage = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        DamageDealt = 0;
        DamageTaken = 0;
        AmountHealed = 0;
        CharactersKilled = new List<BaseClass>();
    }

    public void SaveData(ES2Writer writer)
	{
		writer.Write(DayOfUsage);
		writer.Write(DamageDealt);
		writer.Write(DamageTaken);
		writer.Write(AmountHealed);
		// The count goes first, so LoadData knows how many id strings to read.
		writer.Write(CharactersKilled.Count);
		foreach(BaseClass c in CharactersKilled)
		{
			if(c == null)
			{
				// A null entry is written as an empty string, and LoadData turns it back into
				// null, so list positions are kept.
				writer.Write("");
				continue;
			}else
            {
                writer.Write(c.UNIQUE_ID.ToString());
            }
		}

		writer.Write(LastCombatDamageDealt);
		writer.Write(LastCombatDamageTaken);
		writer.Write(LastCombatAmountHealed);
		writer.Write(LastCombatCharactersKilled.Count);
		foreach(BaseClass c in LastCombatCharactersKilled)
		{
			if(c == null)
			{
				writer.Write("");
				continue;
			}else
            {
                writer.Write(c.UNIQUE_ID.ToString());
            }
		}

		writer.Write(StartingGuildLoyalty);
		writer.Write(StartingXP);

        // The owning character's id is written last. An empty string means there is none.
        if (Character != null) 
        {
            writer.Write(Character.UNIQUE_ID.ToString());
		}else
        {
            writer.Write("");
        }

	}

	public void LoadData(ES2Reader reader)
	{
		// The reads must match SaveData's write order and types exactly, or every later field is
		// misread.
		DayOfUsage = reader.Read<int>();
		DamageDealt = reader.Read<float>();
		DamageTaken = reader.Read<float>();
		AmountHealed = reader.Read<float>();

        CharactersKilled = new List<BaseClass>();
        int count = reader.Read<int>();
		for(int i = 0; i < count; i++)
		{
            string s = reader.Read<string>();
            if (s == "") CharactersKilled.Add(null);
            else CharactersKilled.Add(RealmSimManager.Instance.FindCharacter(new ShortGuid(s)));
		}

		LastCombatDamageDealt = reader.Read<float>();
		LastCombatDamageTaken = reader.Read<float>();
		LastCombatAmountHealed = reader.Read<float>();

		LastCombatCharactersKilled = new List<BaseClass>();

		count = reader.Read<int>();
		for(int i = 0; i < count; i++)
		{
			string s = reader.Read<string>();
			if(s == "") LastCombatCharactersKilled.Add(null);
			else LastCombatCharactersKilled.Add(RealmSimManager.Instance.FindCharacter(new ShortGuid(s)));
		}

		StartingGuildLoyalty = reader.Read<float>();
		StartingXP = reader.Read<int>();

        string c = reader.Read<string>();
        // An empty id leaves Character as it was instead of setting it to null.
        if(c != "")
        {
            Character = RealmSimManager.Instance.FindCharacter(new ShortGuid(c));
        }

	}
}
