/// <summary>
/// Skill tooltip display settings, defaulting to full details, "1", "Instant", "Center".
/// </summary>
public class SkillToolTipInfo
{

    public bool minimalDetails = false;

    public string aoeDetails = "1";

    public string castTimeInfo = "Instant";

    public string hexPreviewAnim = "Center";
}
