/// <summary>
/// A named NPC that scripted events refer to by id (e.g. "CompanyAdvisor"): display name,
/// portrait and, once spawned on the stage, the character playing it. The character is not saved.
/// </summary>
public class EventNpcData
{
    public string IdName;
    public string Name;
    public string LastName;
    public string PortraitImage;
    public BaseClass Character;

    public EventNpcData(string idName, string name, string lastName, string portraitImage)
    {
        IdName = idName;
        Name = name;
        LastName = lastName;
        PortraitImage = portraitImage;
    }

    /// <summary>
    /// Layout: id, name, last name, portrait. LoadData reads the same order.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(IdName);
        writer.Write(Name);
        writer.Write(LastName);
        writer.Write(PortraitImage);
    }

    public void LoadData(ES2Reader reader)
    {
        IdName = reader.Read<string>();
        Name = reader.Read<string>();
        LastName = reader.Read<string>();
        PortraitImage = reader.Read<string>();
    }
}
