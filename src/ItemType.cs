/// <summary>
/// Item categories. Necklace is set to 9, so Ring is 10 and Enchantment is 16.
/// </summary>
public enum ItemType {
	None,
	Weapon,
	Consumable,
	Quest,
	Armor,
	Necklace = 9,
	Ring,
	OffHand,
    Accessory,
    Head,
    Resource,
    Readable,
    Enchantment
}
