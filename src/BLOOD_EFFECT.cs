/// <summary>
/// How much blood a hit sprays; COUNT is the number of sizes (and "none").
/// </summary>
public enum BLOOD_EFFECT
{
	SMALL_AMOUNT,
	MEDIUM_AMOUNT,
	LARGE_AMOUNT,
	COUNT
}
