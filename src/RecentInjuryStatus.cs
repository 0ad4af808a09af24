/// <summary>
/// Pairs a character with a body part, defaulting to null and TOTAL until assigned.
/// </summary>
public class RecentInjuryStatus
{
    public BaseClass Character = null;
    public BodyPartLocationEnum Part = BodyPartLocationEnum.TOTAL;
}
