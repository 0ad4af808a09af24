/*
 * A plain field container for one loot record, with defaults for most fields that a record leaves
 * out. Many numeric settings, such as def, durability and value, are kept as strings, so whatever
 * consumes this record must parse them.
 */
using UnityEngine;

public class LootObjectJson
{
	public string uniqueId;

	public string icon;

	public string type;

	public bool isTwoHanded;

	/// <summary>
	/// Array fields start empty rather than null, so a record without them can be looped over
	/// without a null check.
	/// </summary>
	public string[] buff = new string[0];

	public string[] effects = new string[0];

	public int rarity;

	public float chanceToLootFromSpecialEnemy = 1f;

	public bool isGenericDrop;

	public bool canDrop = true;

	public bool isStealable = true;

	public bool lootable = true;

	public string requiredPerk = "";

	public string requiredTrait = "";

	public string lackTraitToUseMessage = "";

	public string convertsToResourceAtEndOfDungeon = "";

	public string repairMat = "";

	public string repairMatCount = "";

	public string repairScrapCount = "";

	public string repairCoin = "100";

	public int maxStack = 10;

	public int slotsUsed = 1;

	/// <summary>
	/// Boolean settings such as castable, canDiscard, usableInCombat, appliesToEveryone and
	/// purchasable are the strings "true" or "false", while canDrop, isStealable and lootable above
	/// are real bools.
	/// </summary>
	public string castable = "true";

	public string canDiscard = "false";

	public string name = "";

	public string description = "";

	public string def = "0";

	public string durability = "100";

	public string eva = "0";

	public string move = "0";

	public string speed = "0";

	public string[] resist = new string[0];

	public string[] immune = new string[0];

	public string[] vulnerabilities = new string[0];

	public string value = "0";

	public string fittingCost = "0";

	public string turnIntoThisWhenBroken = "";

	public string[] classReq = new string[0];

	public string atk = "0";

	public string acc = "0";

	public string crit = "0";

	public string critDmg = "0";

	public string usableInCombat = "true";

	public string appliesToEveryone = "false";

	public string[] extraText = new string[0];

	public string[] tags = new string[0];

	public string purchasable = "false";

	public string[] namedVariantStat = new string[0];

	public string[] namedVariantMods = new string[0];

	public string legendaryEffect = "";
}
