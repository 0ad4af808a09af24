using System.Collections.Generic;

/// <summary>
/// Who a character is: name, sex, birth day and birthplace, and the pieces of their backstory.
/// A year has WorldInfo.DAYS_IN_YEAR (120) days.
/// </summary>
public class StoryPerson
{
    public string FirstName = "";
    public string LastName = "";
    public SexEnum Sex;
    public RaceEnum Race;

    /// <summary>
    /// The day (counted from the start of time) the person was born.
    /// </summary>
    public int DayBorn;

    /// <summary>
    /// The UniqueId of the city the person was born in.
    /// </summary>
    public string PlaceOfBirth = "";

    public List<BackstoryForPerson> BackstoryElements = new List<BackstoryForPerson>();

    public string FirstLastName => LastName == "" ? FirstName : FirstName + " " + LastName;

    public int YearBorn => DayBorn / WorldInfo.DAYS_IN_YEAR;

    public string SexString => Sex == SexEnum.FEMALE ? "Female" : "Male";

    public string pronounSingular => Sex == SexEnum.FEMALE ? "she" : "he";
    public string pronounObjective => Sex == SexEnum.FEMALE ? "her" : "him";
    public string pronounPossessive => Sex == SexEnum.FEMALE ? "her" : "his";
    public string PronounSingular => Sex == SexEnum.FEMALE ? "She" : "He";
    public string PronounObjective => Sex == SexEnum.FEMALE ? "Her" : "Him";
    public string PronounPossessive => Sex == SexEnum.FEMALE ? "Her" : "His";

    /// <summary>
    /// The backstory as plain text, its pieces joined by spaces.
    /// </summary>
    public string PlainTextOriginDescription
    {
        get
        {
            List<string> parts = new List<string>();
            foreach (BackstoryForPerson element in BackstoryElements)
            {
                parts.Add(BackstoryForPerson.GetDisplayText(this, element.Text));
            }
            return string.Join(" ", parts);
        }
    }

    /// <summary>
    /// Age in whole years on today's date.
    /// </summary>
    public int GetAge()
    {
        return (WorldInfo.Instance.CurrentDaySinceStartOfTime - DayBorn) / WorldInfo.DAYS_IN_YEAR;
    }

    /// <summary>
    /// True when today is a whole number of years after the birth day.
    /// </summary>
    public bool IsTodayOurBirthday()
    {
        int days = WorldInfo.Instance.CurrentDaySinceStartOfTime - DayBorn;
        return days > 0 && days % WorldInfo.DAYS_IN_YEAR == 0;
    }

    /// <summary>
    /// Console help: moves the birth day back so the person is 60 years old today.
    /// </summary>
    public void DEBUG_FORCE_TO_OLD_AGE()
    {
        DayBorn = WorldInfo.Instance.CurrentDaySinceStartOfTime - 60 * WorldInfo.DAYS_IN_YEAR;
    }

    public void SaveData(ES2Writer writer)
    {
        writer.Write(FirstName);
        writer.Write(LastName);
        writer.Write(Sex);
        writer.Write(Race);
        writer.Write(DayBorn);
        writer.Write(PlaceOfBirth ?? "");
        writer.Write(BackstoryElements.Count);
        foreach (BackstoryForPerson element in BackstoryElements)
        {
            writer.Write(element.Text);
        }
    }

    /// <summary>
    /// Reads in SaveData's order.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        FirstName = reader.Read<string>();
        LastName = reader.Read<string>();
        Sex = reader.Read<SexEnum>();
        Race = reader.Read<RaceEnum>();
        DayBorn = reader.Read<int>();
        PlaceOfBirth = reader.Read<string>();
        int count = reader.Read<int>();
        BackstoryElements = new List<BackstoryForPerson>();
        for (int i = 0; i < count; i++)
        {
            BackstoryElements.Add(new BackstoryForPerson(reader.Read<string>()));
        }
    }
}
