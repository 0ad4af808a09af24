/// <summary>
/// Holds the name and description text of a codex entry.
/// </summary>
public class CodexJson
{
    public string Name;
    public string Description;
}
