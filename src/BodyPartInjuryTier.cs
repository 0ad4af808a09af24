using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One active injury at one tier, with its healing countdown, days injured and worsening state.
/// </summary>
public class BodyPartInjuryTier
{
    /// <summary>
    /// The character data for saving/loading purposes
    /// </summary>
    private  BodyPartInjuryTierJsonObject Data;

    /// <summary>
    /// The current status of the injury
    /// </summary>
    public InjuryStatus Status;

    /// <summary>
    /// The type of the injury
    /// </summary>
    public BodyPartLocationEnum TypeEnum { get { return Data.TypeEnum; } }

    /// <summary>
    /// The name of the injury
    /// </summary>
    public string Name { get { return Data.Name; } }

    /// <summary>
    /// The injury tier in the chain of injuries for this location
    /// </summary>
    public int InjuryTier { get { return Data.InjuryTier; } }

    /// <summary>
    /// The injury label for this current injury tier
    /// </summary>
    public string InjuryLabel { get { return Data.InjuryLabel; } }

    /// <summary>
    /// The description of the injury
    /// </summary>
    public string Description { get { return Data.Description; } }

    /// <summary>
    /// TOTAL means there is no further tier to worsen into.
    /// </summary>
    public BodyPartLocationEnum NextInjuryEnum { get; protected set; }

    /// <summary>
    /// A list of effects that occur for this injury while this injury is active
    /// </summary>
    public IList<string> InjuryEffects { get { return Data.Debuffs; } }

    /// <summary>
    /// The number of days remaining until this injury is healed
    /// </summary>
    public int DaysToHeal { get; set; }

    /// <summary>
    /// The total number of days this character has suffered this injury
    /// </summary>
    public int NumDaysInjured { get; set; }

    /// <summary>
    /// The next time this injury increases in severity
    /// </summary>
    public int DaysUntilInjuryWorsens { get; set; }

    public InjuryLocationCategory InjuryCategory => Data.CategoryEnum;

    /// <summary>
    /// The constructor for a new body part injury tier
    /// </summary>
    /// <param name="data"></param>
    public BodyPartInjuryTier(BodyPartInjuryTierJsonObject data)
    {
        Data = data;

        //Special Code for handling downtime RECOVER menu.
        //Tied to GuildUpgradesMenuCamping.cs
        DaysToHeal = Utility.RoundToInt(data.DaysUntilHealed * GuildManager.Instance.Upgrades.GetAilmentReductionAmount() * SystemsManager.Instance.DifficultyOptions.InjuryRecoverySpeedMultiplier);
        // -1 means the injury never worsens without treatment.
        DaysUntilInjuryWorsens = data.RequireTreatmentBy;
        NumDaysInjured = 0;
        Status = InjuryStatus.ACTIVE;

        this.NextInjuryEnum = BodyPartLocationEnum.TOTAL;

        if (Data.TraitsAppliedInstantly != null)
        {
            foreach (string reasonName in Data.TraitsAppliedInstantly)
            {
            }
        }

        // Lacerations that worsen into "Complication" are mapped to the complication of their own
        // body part; any other type is left at TOTAL.
        if (data.NextInjury == "Complication" && this.Name.Contains("Laceration"))
        {
            switch (this.TypeEnum)
            {
                case BodyPartLocationEnum.HeadLaceration: NextInjuryEnum = BodyPartLocationEnum.HeadComplication; break;
                case BodyPartLocationEnum.LeftArmLaceration: NextInjuryEnum = BodyPartLocationEnum.LeftArmComplication; break;
                case BodyPartLocationEnum.LeftLegLaceration: NextInjuryEnum = BodyPartLocationEnum.LeftLegComplication; break;
                case BodyPartLocationEnum.MidSectionLaceration: NextInjuryEnum = BodyPartLocationEnum.MidSectionComplication; break;
                case BodyPartLocationEnum.RightArmLaceration: NextInjuryEnum = BodyPartLocationEnum.RightArmComplication; break;
                case BodyPartLocationEnum.RightLegLaceration: NextInjuryEnum = BodyPartLocationEnum.RightLegComplication; break;
            }
        }
        else if (data.NextInjury != "" && data.NextInjury != "Complication")
        {
            // An unparseable name is logged and left at TOTAL rather than stopping the load.
            try
            {
                NextInjuryEnum = Utility.GetEnumFromString<BodyPartLocationEnum>(data.NextInjury);
            }
            catch (Exception)
            {
                Debug.LogWarning("Unable to parse NextInjury = " + data.NextInjury);
            }
        }
    }

    public void BeginTreatment()
    {
        Status = InjuryStatus.IS_BEING_TREATED;
    }

    /// <summary>
    /// called daily to advance the status of the injury
    /// </summary>
    /// <param name="daysToHeal">The number of days to reduce the healing countdown by</param>
    public void AdvanceDay(int daysToHeal)
    {
        DaysToHeal = Mathf.Max(0, DaysToHeal - daysToHeal);
        ++NumDaysInjured;

        // The check compares days injured with the data value, not the saved countdown; a loaded
        // DaysUntilInjuryWorsens only switches the check on or off.
        if (DaysUntilInjuryWorsens != -1 && 
            Status == InjuryStatus.ACTIVE && 
            NumDaysInjured > Data.RequireTreatmentBy)
        {
            // Lacerations of the first tier have a chance to heal through bed rest; otherwise they get worse.
            // All other injuries get worse with time.
            if (TypeEnum.ToString().Contains("Laceration"))
            {
                // Lacerations above tier 1 keep their status here.
                if (InjuryTier == 1)
                {
                    // Range(0, 100) gives 0 to 99, so values 0 through 50 succeed: 51 of 100 heal.
                    if (UnityEngine.Random.Range(0, 100) <= 50)
                    {
                        Status = InjuryStatus.FINISHED_HEALING;
                    }
                    else
                    {
                        Status = InjuryStatus.GETTING_WORSE;
                    }
                }
            }
            else
            {   // all other injuries become worse over time
                Status = InjuryStatus.GETTING_WORSE;
            }
        }

        // Untreated injuries that can worsen never finish healing here, even when the countdown
        // reaches zero.
        if (Status == InjuryStatus.IS_BEING_TREATED ||
            (Status == InjuryStatus.ACTIVE && DaysUntilInjuryWorsens == -1))
        {
            if (DaysToHeal <= 0)
            {
                Status = InjuryStatus.FINISHED_HEALING;
            }
        }

        if (Status == InjuryStatus.GETTING_WORSE)
        {
            foreach (string reasonName in Data.TraitsAppliedIfUntreated)
            {
            }
        }
    }

    /// <summary>
    /// Saves the data about this body part injury tier object
    /// </summary>
    /// <param name="writer"></param>
    public void SaveData(ES2Writer writer)
    {
        // TypeEnum and InjuryTier are written before the other fields so the loader can identify
        // the tier; LoadData reads only the remaining four, in the same order, so the caller must
        // consume these two first.
        writer.Write(TypeEnum);
        writer.Write(InjuryTier);
        writer.Write(DaysToHeal);
        writer.Write(Status);
        writer.Write(NumDaysInjured);
        writer.Write(DaysUntilInjuryWorsens);
    }

    /// <summary>
    /// loads the save data for this body part injury
    /// </summary>
    /// <param name="reader"></param>
    public void LoadData(ES2Reader reader)
    {
        // The reads must follow the write order exactly, because Easy Save 2 reads the stream
        // sequentially.
        DaysToHeal = reader.Read<int>();
        Status = reader.Read<InjuryStatus>();
        NumDaysInjured = reader.Read<int>();
        DaysUntilInjuryWorsens = reader.Read<int>();
    }
}
