/// <summary>
/// One backstory element as backstories.json writes it. Category and OtherPreReq hold enum
/// names; StoryPrereq lists ids of earlier elements, any one of which is enough.
/// </summary>
public class BackstoryJsonObject
{
    public string Id = "";
    public string Category = "";
    public string Text = "";
    public float ProbabilityWeight = 1f;
    public bool IsUsable = true;
    public string[] StoryPrereq = new string[0];
    public string[] OtherPreReq = new string[0];
}
