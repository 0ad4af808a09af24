/// <summary>
/// Who put a bounty on the company.
/// </summary>
public enum BountySource
{
	OTHER,
	INDIVIDUAL,
	REALM,
	RELIGION,
	MERCHANT
}
