/// <summary>
/// Who placed a bounty: an individual, realm, religion, merchant or other.
/// </summary>
public enum BountySource
{
	OTHER,
	INDIVIDUAL,
	REALM,
	RELIGION,
	MERCHANT
}
