/// <summary>
/// A person's identity and life data, given a new short GUID string as its id when created.
/// SaveData and LoadData write and read the same seven fields in the same order. An override that
/// adds fields has to keep the reader and the writer in step.
/// </summary>
public class PersonData
{
	public string UniqueId = ShortGuid.NewGuid().Value;
	public string FirstName = "";
	public string LastName = "";
	public SexEnum Sex;
	public int Birthday;
	public int Deathday;
	public bool IsAlive = true;

	public virtual void SaveData(ES2Writer writer)
	{
		writer.Write(UniqueId);
		writer.Write(FirstName);
		writer.Write(LastName);
		writer.Write(Sex);
		writer.Write(Birthday);
		writer.Write(Deathday);
		writer.Write(IsAlive);
	}

	public virtual void LoadData(ES2Reader reader)
	{
		UniqueId = reader.Read<string>();
		FirstName = reader.Read<string>();
		LastName = reader.Read<string>();
		Sex = reader.Read<SexEnum>();
		Birthday = reader.Read<int>();
		Deathday = reader.Read<int>();
		IsAlive = reader.Read<bool>();
	}
}
