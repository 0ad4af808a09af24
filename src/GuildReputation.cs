/*
 * Holds one standing value kept within -100..100, plus the day of last assistance, and derives a
 * named standing from it through thresholds. Every write, loading included, goes through
 * SetReputation, so the clamp always holds. Status scans the thresholds from lowest to highest and
 * keeps the last one reached. SaveData and LoadData must keep the same field order: reputation
 * first, then the day.
 */
using UnityEngine;

public class GuildReputation
{
    public const float MIN_REPUTATION = -100f;
    public const float MAX_REPUTATION = 100f;

    public float Reputation { get; private set; }

    public int DayOfLastAssistance;

    /// <summary>
    /// Lower bound of each standing above ENEMIES, in ReputationStatus order from HOSTILE.
    /// </summary>
    private static readonly float[] StatusThresholds = { -50f, -15f, 15f, 30f, 60f };

    public ReputationStatus Status
    {
        get
        {
            ReputationStatus status = ReputationStatus.ENEMIES;
            for (int i = 0; i < StatusThresholds.Length; i++)
            {
                if (Reputation >= StatusThresholds[i])
                {
                    // Threshold index i maps to enum value i + 1. A reputation of 20 passes -50,
                    // -15 and 15 but not 30, so i ends at 2 and the status is (ReputationStatus)3.
                    status = (ReputationStatus)(i + 1);
                }
            }
            return status;
        }
    }

    public float ReputationPercent
    {
        // Maps -100..100 onto 0..1: a reputation of 0 gives 100 / 200 = 0.5.
        get { return (Reputation - MIN_REPUTATION) / (MAX_REPUTATION - MIN_REPUTATION); }
    }

    public void ModifyReputation(float change)
    {
        SetReputation(Reputation + change);
    }

    public void SetReputation(float value)
    {
        Reputation = Mathf.Clamp(value, MIN_REPUTATION, MAX_REPUTATION);
    }

    public string GetStatusString()
    {
        switch (Status)
        {
            case ReputationStatus.ENEMIES: return "Enemies";
            case ReputationStatus.HOSTILE: return "Hostile";
            case ReputationStatus.GOOD: return "Good";
            case ReputationStatus.FRIENDS: return "Friends";
            case ReputationStatus.GREAT_FRIENDS: return "Great Friends";
            // Every status without a case of its own reads as Neutral.
            default: return "Neutral";
        }
    }

    public void SaveData(ES2Writer writer)
    {
        writer.Write(Reputation);
        writer.Write(DayOfLastAssistance);
    }

    public void LoadData(ES2Reader reader)
    {
        SetReputation(reader.Read<float>());
        DayOfLastAssistance = reader.Read<int>();
    }
}
