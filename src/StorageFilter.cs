/// <summary>
/// Storage item categories; Total has the value 8, the number of categories.
/// </summary>
public enum StorageFilter
{
	Weapons,
	Armor,
	Accessories,
	Consumables,
	Other,
	Resources,
	Offhand,
	Enchantment,
	Total
}
