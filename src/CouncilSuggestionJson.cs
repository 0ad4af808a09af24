/// <summary>
/// Raw form of a council suggestion, with its type held as a string.
/// </summary>
public class CouncilSuggestionJson
{
    public string Type;
    public int DelayUntilRepeat;
    public string Text;
}
