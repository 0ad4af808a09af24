/*
 * Defines an inventory item's data, its price rules and its save format. Every price starts from
 * the protected mCost. GetCost and GetBaseCost scale it by a sell rate, regional trade-good
 * demand, world-event multipliers or the guild's provision discount. GetCostDisplay formats that
 * price for the UI. SaveData and LoadData stream the fields in one fixed order, so a field added
 * to one must be added to the other at the same position. getCopy makes per-instance clones that
 * share the template's lists but get their own generatedUniqueId.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text.RegularExpressions;

[System.Serializable]
public class Item {
    public List<string> tags = new List<string>();

    public string itemName = "";
    public string itemDesc;

    public bool onlySellsAtCost = false;

    public bool lootable = true;
    
    public bool Purchasable = false;

    public string PurchasedFromRegion = "";

    public DynamicArt itemIcon;
    public int itenCount = 1;

    /// <summary>
    /// Backing field for itemType. Always assign through the property so that IsEquippable stays in
    /// step with the type.
    /// </summary>
    private ItemType _itemType;
    public ItemType itemType { 
        get{ return _itemType; }
        set { 
            _itemType = value;
            // Armor, Weapon, Accessory and Head count as equippable. Every other type clears the
            // flag, and LoadData also sets the type through this setter.
            IsEquippable = value == ItemType.Armor || value == ItemType.Weapon || value == ItemType.Accessory || value == ItemType.Head;
        }
    }

    public string RequiredPerk = "";
    public string LackTraitToUseMessage = "";
    public CharacterTrait RequiredTrait = CharacterTrait.NONE;
    public bool UsableInCombat = true;
    public bool Castable = true;
    public bool CanDiscard = true;
    public float itemWeight;
    public float ChanceToLootFromSpecialEnemy = 1.0f;

    public string uniqueID;
    public bool IsStealable = true;

    public ShortGuid generatedUniqueId;


    //Stuff for store items
    public int maxStack = 1;
    public RarityTier rarity;
    protected int mCost;
    /// <summary>
    /// Fraction of mCost paid when an item is sold. Resource items overwrite it inside the price
    /// methods, and the new value persists for later calls on the same instance.
    /// </summary>
    protected float mSellCostMultiplier = 0.5f;

    [SerializeField] public List<ItemAttribute> itemAttributes = new List<ItemAttribute>();

    public virtual string DisplayName {
        get {
            // Strips every bracketed segment lazily, one pair at a time. For example, "Iron
            // Sword[old]" becomes "Iron Sword" and "[a]Bow[b]" becomes "Bow".
            return Regex.Replace(itemName, @"\[(.*?)\]", string.Empty);
        }
    }

    public string ItemNameWithColors
    {
        get
        {
            return DisplayName;
        }
    }
    
    string AddRarityTierColors(string text)
    {
        return Utility.AddRarityTierColors(this, text);
    }


    public string ItemRarityWithColors
    {
        get
        {
            string rarityText = "";

            // Legendary is shown as "Pristine" and Unique as "Legendary". Any tier not listed here
            // yields an empty string, which is still passed through the colour helper.
            switch (rarity)
            {
                case (RarityTier.Common):
                    rarityText = "Common";
                    break;
                case (RarityTier.Rare):
                    rarityText = "Rare";
                    break;
                case (RarityTier.Epic):
                    rarityText = "Epic";
                    break;
                case (RarityTier.Legendary):
                    rarityText = "Pristine";
                    break;
                case (RarityTier.Masterwork):
                    rarityText = "Masterwork";
                    break;
                case (RarityTier.Unique):
                    rarityText = "Legendary";
                    break;
            }
            
            return AddRarityTierColors(rarityText);
        }
    }

    public void SetCost(int c)
    {
        mCost = c;
    }

    public bool IsConsumable
    {
        get
        {
            return itemType == ItemType.Consumable;
        }
    }

    public bool IsEquippable
    {
        get;
        private set;
    }

    public Item()
    {
    }

	/// <summary>
	/// Builds a template item from data. The tags array is copied into a new list, but the
	/// itemAttributes list is stored by reference.
	/// </summary>
	public Item (string name, string desc, string artName, int maxStack, ItemType type, List<ItemAttribute> itemAttributes, string uId, RarityTier rare, string[] theTags, float chanceToLootFromSpecialEnemy, bool isStealable) {
        // A fresh per-instance id, kept separate from uId, which identifies the item's definition.
        generatedUniqueId = ShortGuid.NewGuid();
        uniqueID = uId;
        itemName = name;
        itemDesc = desc;
        tags = new List<string>(theTags);

        ChanceToLootFromSpecialEnemy = chanceToLootFromSpecialEnemy;

        // Falls back to the "generic" art entry when artName is unknown. If that key is missing
        // too, the dictionary indexer throws.
        if (DynamicDataManager.Instance.ItemArt.ContainsKey(artName)) {
            this.itemIcon = DynamicDataManager.Instance.ItemArt[artName];
        } else {
            Debug.LogWarning("couldn't load the item " + name + "'s icon (" + artName + ")");
            this.itemIcon = DynamicDataManager.Instance.ItemArt["generic"];
        }
        // Assigned through the property so that IsEquippable is computed.
        itemType = type;
        this.rarity = rare;
        this.maxStack = maxStack;
        this.itemAttributes = itemAttributes;

        IsStealable = isStealable;
    }

	public virtual Item getCopy(){
        // MemberwiseClone is shallow, so the clone shares tags, itemAttributes and itemIcon with
        // the source. Only the generated id is replaced.
        Item item = (Item) this.MemberwiseClone();
        item.generatedUniqueId = ShortGuid.NewGuid();
        return item;
    }

	public int GetBaseCost(bool useSellRate = false){
		float currentPriceModifier = 1.0f;
		// The sell rate applies only when useSellRate is set and the item isn't fixed at cost.
		// Resources are forced to sell at full price here.
		if (!onlySellsAtCost & useSellRate) {
			if (this.itemType == ItemType.Resource)
            {
				mSellCostMultiplier = 1.0f;
            }
			currentPriceModifier = mSellCostMultiplier;
		}
        // Consumables ignore any sell rate and use the provision discount as the whole modifier.
        if (itemType == ItemType.Consumable)
        {
            currentPriceModifier = GuildManager.Instance.Upgrades.GetMerchantProvisionDiscount();
        }

        return Mathf.RoundToInt((mCost*currentPriceModifier));
	}
	
	public virtual string GetCostDisplay(bool showSellPrice, bool checkWorldEvents)
    {
        if (itemType == ItemType.Resource)
        {
            var thisCity = GuildManager.Instance.GetCurrentCity();
            if (thisCity != null && this is TradeGoodItem)
            {
                var resource = (this as TradeGoodItem).TradeGood;
                if (thisCity.TradeGoodItemsAllowed.Contains(resource))
                {
                   // Shown when the current city lists this trade good in TradeGoodItemsAllowed;
                   // GetCost halves the sell rate in that same case.
                   return $"{GetCost(showSellPrice, checkWorldEvents)}{Utility.CoinSmallAbbrev} {"<color=red>Low demand in region</color>"}";
                }
            }
        }
        return GetCost(showSellPrice, checkWorldEvents).ToString()+" "+Utility.CoinSmallAbbrev;
    }

	public virtual int GetCost(bool showSellPrice = false, bool checkWorldEvents = true)
    {
		float currentPriceModifier = 1.0f;
		if (!onlySellsAtCost) {
            // Resources default to a full-price sell rate, which drops to 0.5 when the current
            // city lists the trade good. For example, with mCost 100 and showSellPrice set, an
            // unlisted good is 100 and a listed one is 50, before event multipliers.
            if (itemType == ItemType.Resource)
            {
                mSellCostMultiplier = 1.0f;
                var thisCity = GuildManager.Instance.GetCurrentCity();
                if (thisCity != null && this is TradeGoodItem)
                {
                    var resource = (this as TradeGoodItem).TradeGood;
                    if (thisCity.TradeGoodItemsAllowed.Contains(resource))
                    {
                        mSellCostMultiplier = 0.5f;
                    }
                }
            }
            
			if (showSellPrice) {
				currentPriceModifier = mSellCostMultiplier;
			}

            // World events stack on top of the base modifier. For example, a sell multiplier of
            // 1.2 on a 0.5 rate with mCost 100 gives round(100 × 0.6) = 60.
            if (checkWorldEvents)
            {
                if (showSellPrice)
                {
                    currentPriceModifier *= GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum.SellPriceChange);
                }
                else
                {
                    currentPriceModifier *= GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum.BuyPriceChange);
                }
            }
		}

        // Overrides everything above, including onlySellsAtCost, the sell rate and world events.
        if (itemType == ItemType.Consumable)
        {
            currentPriceModifier = GuildManager.Instance.Upgrades.GetMerchantProvisionDiscount();
        }

        return Mathf.RoundToInt((mCost*currentPriceModifier));
    }

	public virtual void SaveData(ES2Writer writer)
    {
		writer.Write (itemName);
		writer.Write (itemDesc);
		writer.Write (itemIcon.Name);
        // A sprite whose bounds centre is NaN is rebuilt from its whole texture with a centred
        // pivot and 100 pixels per unit before being written. Any exception is logged, and saving
        // continues with the existing sprite.
        try {
            if (float.IsNaN(itemIcon.Art.bounds.center.x))
            {
                itemIcon.Art = Sprite.Create(itemIcon.Art.texture, new Rect(0.0f, 0.0f, itemIcon.Art.texture.width, itemIcon.Art.texture.height), new Vector2(0.5f, 0.5f), 100.0f);
            }
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
        }
		writer.Write (itemIcon.Art);
		writer.Write (itenCount);

		writer.Write (itemType);
		writer.Write (itemWeight);

		writer.Write (uniqueID);
		writer.Write(maxStack);
		writer.Write(rarity);
		writer.Write(mCost);
		writer.Write(generatedUniqueId.ToString());
		writer.Write(PurchasedFromRegion);

		writer.Write (onlySellsAtCost);
		writer.Write (lootable);
		writer.Write (Purchasable);

		writer.Write (RequiredPerk);
		writer.Write(LackTraitToUseMessage);
		writer.Write(RequiredTrait);
		writer.Write(UsableInCombat);
		writer.Write(Castable);
		writer.Write(CanDiscard);
		writer.Write(ChanceToLootFromSpecialEnemy);

        // Each list is written as a count followed by its entries, so LoadData can size its loops.
        writer.Write(tags.Count);
        for (int q = 0; q < tags.Count; q++) {
            writer.Write(tags[q]);
        }

        writer.Write(itemAttributes.Count);
        for (int q = 0; q < itemAttributes.Count; q++) {
            writer.Write(itemAttributes[q].attributeName);
            writer.Write(itemAttributes[q].attributeValue);    
        }

        // Written last because LoadData reads it only for saves from a build at or after
        // DungeonUpdate7014BuildNumber. Older saves keep the default true.
        writer.Write(IsStealable);
	}

	public virtual void LoadData(ES2Reader reader){
		itemName = reader.Read<string> ();
		itemDesc = reader.Read<string> ();
		itemIcon = new DynamicArt();
		itemIcon.Name = reader.Read<string> ();
		itemIcon.Art = reader.Read<Sprite> ();
		itenCount = reader.Read<int> ();

		itemType = reader.Read<ItemType> ();
		itemWeight = reader.Read<float> ();

		uniqueID = reader.Read<string> ();
		maxStack = reader.Read<int>();
		rarity = reader.Read<RarityTier>();
		mCost = reader.Read<int>();
		generatedUniqueId = new ShortGuid(reader.Read<string>());
		PurchasedFromRegion = reader.Read<string> ();
		onlySellsAtCost = reader.Read<bool> ();
		lootable = reader.Read<bool> ();
		Purchasable = reader.Read<bool> ();
		RequiredPerk = reader.Read<string> ();
		LackTraitToUseMessage = reader.Read<string>();
		RequiredTrait = reader.Read<CharacterTrait>();
		UsableInCombat = reader.Read<bool>();
		Castable = reader.Read<bool>();
		CanDiscard = reader.Read<bool>();
		ChanceToLootFromSpecialEnemy = reader.Read<float>();
        
        // Fresh lists are created so that a loaded item shares no lists with any other instance.
        tags = new List<string>();
        int numTags = reader.Read<int> ();
        for (int q = 0; q < numTags; q++) {
            tags.Add(reader.Read<string>()); 
        }

        itemAttributes = new List<ItemAttribute>();
        int numAttribs = reader.Read<int>();
        for (int q = 0; q < numAttribs; q++) {
            ItemAttribute att = new ItemAttribute();
            att.attributeName = reader.Read<string>();
            att.attributeValue = reader.Read<int>();
            itemAttributes.Add(att);
        }

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7014BuildNumber)
        {
            IsStealable = reader.Read<bool>();
        }

        // Stackable items take their current maxStack from the loot manager's copy of the same
        // uniqueID, then clamp the count. For example, a saved count of 30 with a new maxStack of
        // 20 becomes 20.
        if (maxStack > 1) {
            maxStack = DynamicDataManager.Instance.LootManager.GetCopyOfItem(uniqueID).maxStack;
            itenCount = Mathf.Min(maxStack, itenCount);
        }

	}

}
