/*
 * Fills a hover panel that describes one item. SetItem writes the name, type, stats, details,
 * enchantment slots, repair state and materials, prices and description, then forces a layout
 * rebuild so the panel's size matches the new text. For equipment, stats are compared against the
 * gear the given character has equipped in the same slot, when a character is given. Awake clears
 * all texts and hides the repair widgets so the panel starts blank. Each frame, Update moves the
 * panel up when its content would run past the bottom of the screen.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDescriptionCondensedHover : MonoBehaviour
{
    [SerializeField] protected TextMeshProUGUI DescriptionHeader;
    [SerializeField] protected TextMeshProUGUI EquippedItemName;
    [SerializeField] protected TextMeshProUGUI EquippedValueText;
    [SerializeField] protected TextMeshProUGUI EquippedItemType;
    [SerializeField] protected TextMeshProUGUI EquippedItemDescription;
    [SerializeField] protected TextMeshProUGUI EquippedItemDetails;
    [SerializeField] protected TextMeshProUGUI EquippedItemCost;
    [SerializeField] protected InvItemGraphic ItemGraphic;
    [SerializeField] protected EnchantmentSlots EnchantmentSlots;
    /// <summary>
    /// Its height is what Update uses to keep the panel above the bottom edge of the screen.
    /// </summary>
    [SerializeField] public RectTransform ContentRT;

    [SerializeField] protected InvItemGraphic[] RepairMats;
    [SerializeField] public GameObject RepairContainer;
    [SerializeField] public GameObject RepairScreenPrefab;
    [SerializeField] public GameObject EquippedHeader;
    [SerializeField] public UiHintObject RepairHint;
    [SerializeField] public UiHintObject AltRepairHint;
    [SerializeField] protected GameObject Div;

    /// <summary>
    /// True shows selling prices with tio_GearValue; false shows buying prices with tio_ItemCost.
    /// </summary>
    public bool ShowingSellPrice = true;
    public BaseClass Character;

    public Item GetItem()
    {
        return ItemGraphic.item;
    }

    public void ShowEquippedHeader()
    {
        EquippedHeader.SetActive(true);
    }


    public void Awake()
    {
        DescriptionHeader.SetText(I2.Loc.ScriptLocalization.tio_GuildStorageDesc);
        // EquippedHeader is null-checked only here; SetItem reads it without a check.
        if (EquippedHeader != null)
        {
            EquippedHeader.SetActive(false);
        }

        EquippedItemName.SetText("");
        EquippedValueText.SetText("");
        EquippedItemType.SetText("");
        EquippedItemDescription.SetText("");
        EquippedItemDetails.SetText("");
        EquippedItemCost.SetText("");
        Div.SetActive(false);
        RepairHint.gameObject.SetActive(false);
        AltRepairHint.gameObject.SetActive(false);
        RepairContainer.SetActive(false);

        for (int i = 0; i < RepairMats.Length; i++)
        {
            RepairMats[i].gameObject.SetActive(false);
        }
    }

    public void Update()
    {
        float height = ContentRT.sizeDelta.y;
        var t = transform as RectTransform;
        // Example: with ScreenHeight 1080, content height 300 and anchored y -900, the bottom sits
        // at -900 - 300 = -1200, which is at or below -1080. The panel is then moved to y = -1080
        // + 300 = -780, so its bottom lines up with the screen edge.
        if (t.anchoredPosition.y - height <= -Utility.ScreenHeight)
        {
            t.anchoredPosition = new Vector2(t.anchoredPosition.x, -Utility.ScreenHeight + height);
        }
    }

    public virtual void SetItem(Item item, PlayerBaseClass character, bool recommended = false, bool repairsWithCoin = false)
    {
        // Character is stored even when null; in that case no equipped gear is looked up for
        // comparison.
        Character = character;
        string reqText = "";

        if (item is Equipment)
        {
            Equipment gear = item as Equipment;
            EnchantmentSlots.SetGear(gear);
            // Stays null when there is no character or nothing of that type is equipped. The
            // detail texts are then built against null.
            Equipment currentGear = null;

            if (gear is ArmorEquipment)
            {
                ArmorEquipment armor = gear as ArmorEquipment;

                if (character != null)
                {
                    ArmorEquipment equippedArmor = character.GetEquippedItem(ItemType.Armor) as ArmorEquipment;
                    if (equippedArmor != null)
                    {
                        currentGear = equippedArmor;
                    }
                }
                // The defense text is built against the equipped armor, if any, and the durability
                // display follows it after the durability icon.
                string batk = armor.GetDefenseDetailsText(currentGear);
                EquippedValueText.SetText(batk + "   " + Utility.DurabilityIcon + " " + gear.Durability.DurabilityDisplay);
                EquippedItemType.SetText(gear.ItemRarityWithColors + " " + armor.GetArmorTypeDisplay());
                // Auto-sizing of the value text is turned on only when a named variant adds a
                // positive DEF bonus.
                if (gear.NamedVariant.Enabled)
                {
                    if (gear.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.DEF) > 0)
                    {
                        EquippedValueText.enableAutoSizing = true;
                    }
                }
            }
            else if (gear is WeaponEquipment)
            {
                WeaponEquipment weapon = gear as WeaponEquipment;

                if (character != null)
                {
                    WeaponEquipment equippedWeapon = character.GetEquippedItem(ItemType.Weapon) as WeaponEquipment;
                    if (equippedWeapon != null)
                    {
                        currentGear = equippedWeapon;
                    }
                }

                string batk = weapon.GetAttackDetailsText(currentGear);

                EquippedValueText.SetText(batk + "   " + Utility.DurabilityIcon + " " + gear.Durability.DurabilityDisplay);
                if (gear.NamedVariant.Enabled)
                {
                    // For weapons the same auto-sizing applies when a named variant adds a
                    // positive ATK bonus.
                    if (gear.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.ATK) > 0)
                    {
                        EquippedValueText.enableAutoSizing = true;
                    }
                }
                EquippedItemType.SetText(gear.ItemRarityWithColors + " " + weapon.GetWeaponTypeDisplay());
            }
            else if (gear is OffhandEquipment)
            {
                OffhandEquipment offHand = gear as OffhandEquipment;

                if (character != null)
                {
                    OffhandEquipment equippedOffHand = character.GetEquippedItem(ItemType.OffHand) as OffhandEquipment;
                    if (equippedOffHand != null)
                    {
                        currentGear = equippedOffHand;
                    }
                }
                string batk = offHand.GetDefenseDetailsText(currentGear);
                EquippedValueText.SetText(batk + "   " + Utility.DurabilityIcon + " " + gear.Durability.DurabilityDisplay);
                EquippedItemType.SetText(gear.ItemRarityWithColors);
                if (gear.NamedVariant.Enabled)
                {
                    if (gear.NamedVariant.GetBonus(CharacterEnums.CharacterSubStats.DEF) > 0)
                    {
                        EquippedValueText.enableAutoSizing = true;
                    }
                }
            }
            else if (gear is RelicEquipment)
            {
                // Relics only look up the equipped relic for the details comparison; their value
                // line stays empty.
                if (character != null)
                {
                    RelicEquipment relics = character.GetEquippedItem(ItemType.Accessory) as RelicEquipment;
                    if (relics != null)
                    {
                        currentGear = relics;
                    }
                }

                EquippedValueText.SetText("");
                EquippedItemType.SetText(gear.ItemRarityWithColors);
            }

            // Repair hints appear only for breakable gear that has taken durability damage while
            // the world state is WORLD_MAP.
            if (gear.Durability.CanBreak &&
                gear.Durability.DurabilityDmgTracker > 0 &&
                GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                // With coin repair the extra hint shows the repair cost, in red when the guild's
                // gold is below it. For example, a cost of 50 with 30 gold is shown in red. The
                // container is then 125 high instead of 88.
                if (repairsWithCoin)
                {
                    AltRepairHint.gameObject.SetActive(true);
                    int cost = gear.GetCostOfRepair();
                    if (GuildManager.Instance.Gold >= cost)
                    {
                        AltRepairHint.SetHint("Repair With Coin", "Repair With Coin: " + cost + Utility.CoinAbbrev);
                    }
                    else
                    {
                        AltRepairHint.SetHint("Repair With Coin", "Repair With Coin: " + "<color=red>" + cost + Utility.CoinAbbrev + "</color>");
                    }

                    (RepairContainer.transform as RectTransform).sizeDelta = new Vector2((RepairContainer.transform as RectTransform).sizeDelta.x, 125);
                }
                else
                {
                    (RepairContainer.transform as RectTransform).sizeDelta = new Vector2((RepairContainer.transform as RectTransform).sizeDelta.x, 88);
                }

                // The plain repair hint is shown only while the equipped header isn't active in
                // the hierarchy.
                if (!EquippedHeader.gameObject.activeInHierarchy)
                {
                    RepairHint.gameObject.SetActive(true);
                    RepairHint.SetHint("Repair Item", "Repair");
                }
            }
            else
            {
                // Undamaged or unbreakable gear, or any other world state, hides both hints and
                // resets the container to height 88.
                RepairHint.gameObject.SetActive(false);
                AltRepairHint.gameObject.SetActive(false);
                (RepairContainer.transform as RectTransform).sizeDelta = new Vector2((RepairContainer.transform as RectTransform).sizeDelta.x, 88);
            }

            // A repair material fills up to two slots. Slot 0 gets the gear's RepairMat with
            // RepairMatCount, and slot 1 gets tioScrap with RepairScrapCount. Any further slots
            // are hidden.
            if (gear.RepairMat != "")
            {
                List<string> mats = new List<string>();
                mats.Add(gear.RepairMat);
                mats.Add("tioScrap");

                try
                {
                    for (int i = 0; i < RepairMats.Length; i++)
                    {
                        if(i < mats.Count)
                        {
                            RepairMats[i].gameObject.SetActive(true);
                            Item m = DynamicDataManager.Instance.LootManager.GetCopyOfItem(mats[i]);
                            m.itenCount = i == 0 ? gear.RepairMatCount : gear.RepairScrapCount;
                            RepairMats[i].AlwaysShowAmount = true;
                            RepairMats[i].SetItem(m);
                            RepairMats[i].HideCost();
                        }
                        else
                        {
                            RepairMats[i].gameObject.SetActive(false);
                        }

                    }
                }
                catch (System.Exception) { }

            }
            else
            {
                for (int i = 0; i < RepairMats.Length; i++)
                {
                    RepairMats[i].gameObject.SetActive(false);
                }
            }
            EquippedItemName.SetText(gear.ItemNameWithColors);
            if (gear.NamedVariant.Enabled)
            {
                EquippedItemName.enableAutoSizing = true;
            }
            EquippedItemDetails.SetText(gear.GetFormattedDetailsText(currentGear));

            Div.SetActive(true);
            // The repair container is shown for any breakable gear, even undamaged gear, while the
            // hints above depend on damage and world state.
            RepairContainer.SetActive(gear.Durability.CanBreak);
        }
        else
        {
            // Non-equipment items hide the enchantment slots, clear the value and detail lines and
            // hide the repair container.
            EnchantmentSlots.gameObject.SetActive(false);
            EquippedItemName.SetText(item.DisplayName);
            if (item is Equipment)
            {
                if ((item as Equipment).NamedVariant.Enabled)
                {
                    EquippedItemName.enableAutoSizing = true;
                }
            }
            EquippedValueText.SetText("");
            EquippedItemDetails.SetText("");
            RepairContainer.SetActive(false);

            // Enchantment items add a requirement line for the equipment type they need, and
            // Accessory is shown as Artifact. Consumable and Quest add only the leading newline.
            if(item is EnchantmentEquipmentItem)
            {
                reqText += "\n";

                switch ((item as EnchantmentEquipmentItem).EnchantmentData.RequiredEquipmentType)
                {
                    case ItemType.Consumable:
                        break;
                    case ItemType.Quest:
                        break;
                    case ItemType.None:
                        reqText += "Requirements : None";
                        break;
                    case ItemType.Armor:
                        reqText += "Requirements : Armor";
                        break;
                    case ItemType.Weapon:
                        reqText += "Requirements : Weapon";
                        break;
                    case ItemType.OffHand:
                        reqText += "Requirements : OffHand";
                        break;
                    case ItemType.Accessory:
                        reqText += "Requirements : Artifact";
                        break;
                    default:
                        break;
                }
            }
        }

        
        // Set before SetItem so the graphic is filled with this flag already in place.
        ItemGraphic.ShowCostPotentially = false;
        ItemGraphic.SetItem(item);

        string costText = "";
        // In sell mode a non-consumable first gets an average selling price from
        // GetBaseCost(true), then the localized value line. Consumables get only the localized
        // line, in either mode.
        if (ShowingSellPrice)
        {
            if (item.itemType != ItemType.Consumable)
            {
                costText = "Average Selling Price: " + item.GetBaseCost(true) + " " + Utility.CoinAbbrev + "\n";
            }
            costText += I2.Loc.LocalizationManager.GetTranslation("tio_GearValue", item.GetCostDisplay(true, true));
        }
        else
        {
            // In buy mode the average uses GetBaseCost(false), and the localized line receives
            // GetCost(false, true) with the coin abbreviation.
            if (item.itemType != ItemType.Consumable)
            {
                costText = "Average Price: " + item.GetBaseCost(false) + " " + Utility.CoinAbbrev + "\n";
            }
            costText += I2.Loc.LocalizationManager.GetTranslation("tio_ItemCost", item.GetCost(false, true) + " " + Utility.CoinAbbrev);
        }

        EquippedItemCost.SetText(costText);

        // A NextCanEquipDate of -1 skips the check. Otherwise, with a next date of 12 and a
        // current day of 9, the red note shows the localized tio_DaysX text for 3 days, in lower
        // case.
        if (item is Equipment && (item as Equipment).NextCanEquipDate != -1)
        {
            Equipment gear = item as Equipment;
            if (WorldInfo.Instance.CurrentDaySinceStartOfTime < gear.NextCanEquipDate)
            {
                reqText += "\n\n<color=red>Item is out of energy and is recharging. Will be available for use in " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", (gear.NextCanEquipDate - WorldInfo.Instance.CurrentDaySinceStartOfTime).ToString()).ToLowerInvariant() + ".</color>";
            }
        }

        if (recommended)
        {
            // The recommended line goes after any requirement or recharge text.
            EquippedItemDescription.SetText(item.itemDesc + reqText + "\n\n" + Utility.StarIcon + "Recommended");
        }
        else
        {
            EquippedItemDescription.SetText(item.itemDesc + reqText);
        }

        // Rebuilds the layout at once so the panel's sizes match the new text in this frame,
        // before Update next checks the bottom edge.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

}
