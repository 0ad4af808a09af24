/*
 * Describes a story character: name, sex, race, birth day, birthplace and backstory lines. Age and
 * birthdays are derived from DayBorn and WorldInfo's current day, and pronouns are derived from
 * Sex. The origin text joins the backstory lines after BackstoryForPerson.GetDisplayText fills
 * each one in for this person. SaveData and LoadData must keep the same field order.
 */
using System.Collections.Generic;

public class StoryPerson
{
    public string FirstName = "";
    public string LastName = "";
    public SexEnum Sex;
    public RaceEnum Race;

    public int DayBorn;

    public string PlaceOfBirth = "";

    public List<BackstoryForPerson> BackstoryElements = new List<BackstoryForPerson>();

    /// <summary>
    /// An empty last name gives the first name alone, with no trailing space.
    /// </summary>
    public string FirstLastName => LastName == "" ? FirstName : FirstName + " " + LastName;

    /// <summary>
    /// Integer division, so this is the whole year in which the birth day falls, counted from day
    /// 0.
    /// </summary>
    public int YearBorn => DayBorn / WorldInfo.DAYS_IN_YEAR;

    /// <summary>
    /// Any sex other than FEMALE reads as male, here and in every pronoun below.
    /// </summary>
    public string SexString => Sex == SexEnum.FEMALE ? "Female" : "Male";

    public string pronounSingular => Sex == SexEnum.FEMALE ? "she" : "he";
    public string pronounObjective => Sex == SexEnum.FEMALE ? "her" : "him";
    public string pronounPossessive => Sex == SexEnum.FEMALE ? "her" : "his";
    public string PronounSingular => Sex == SexEnum.FEMALE ? "She" : "He";
    public string PronounObjective => Sex == SexEnum.FEMALE ? "Her" : "Him";
    public string PronounPossessive => Sex == SexEnum.FEMALE ? "Her" : "His";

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

    public int GetAge()
    {
        // Counts completed years only; the division drops any partial year.
        return (WorldInfo.Instance.CurrentDaySinceStartOfTime - DayBorn) / WorldInfo.DAYS_IN_YEAR;
    }

    public bool IsTodayOurBirthday()
    {
        int days = WorldInfo.Instance.CurrentDaySinceStartOfTime - DayBorn;
        // True on each exact anniversary but not on the birth day itself, where days is 0.
        return days > 0 && days % WorldInfo.DAYS_IN_YEAR == 0;
    }

    public void DEBUG_FORCE_TO_OLD_AGE()
    {
        // Moves the birth day 60 years back, so GetAge returns 60.
        DayBorn = WorldInfo.Instance.CurrentDaySinceStartOfTime - 60 * WorldInfo.DAYS_IN_YEAR;
    }

    public void SaveData(ES2Writer writer)
    {
        writer.Write(FirstName);
        writer.Write(LastName);
        writer.Write(Sex);
        writer.Write(Race);
        writer.Write(DayBorn);
        // A null birthplace is saved as empty, so LoadData reads back an empty string rather than
        // null.
        writer.Write(PlaceOfBirth ?? "");
        // The count goes first so LoadData knows how many texts follow; only each element's Text
        // is stored.
        writer.Write(BackstoryElements.Count);
        foreach (BackstoryForPerson element in BackstoryElements)
        {
            writer.Write(element.Text);
        }
    }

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
