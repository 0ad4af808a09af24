/// <summary>
/// Weapon categories; TOTAL has the value 8, the number of categories.
/// </summary>
public enum WeaponTypeEnum
{
	polearm,
	sword,
	twoHandedSword,
	bow,
	fistWeapon,
	lute,
	wand,
	staff,
	TOTAL
}
