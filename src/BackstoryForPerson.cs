/// <summary>
/// A backstory element as told of one person: its text with the birth and class details already
/// filled in. The person's name and pronouns are filled in when shown, by GetDisplayText.
/// </summary>
public class BackstoryForPerson
{
    public string Text;

    public BackstoryForPerson(BackstoryObject element)
    {
        Text = element.Text;
    }

    public BackstoryForPerson(string text)
    {
        Text = text;
    }

    public static string GetDisplayText(StoryPerson person, string text)
    {
        return text
            .Replace("[firstName]", person.FirstName)
            .Replace("[lastName]", person.LastName)
            .Replace("[fullName]", person.FirstLastName)
            .Replace("[pronounSingular]", person.pronounSingular)
            .Replace("[pronounObjective]", person.pronounObjective)
            .Replace("[pronounPossessive]", person.pronounPossessive)
            .Replace("[PronounSingular]", person.PronounSingular)
            .Replace("[PronounObjective]", person.PronounObjective)
            .Replace("[PronounPossessive]", person.PronounPossessive);
    }
}
