/*
 * Tracks the five gear slots of one character: armor, weapon, accessory (artifact), head and
 * offhand. Query and hook methods visit each filled slot and either stop at the first match, sum,
 * or pass a value from one item to the next. Equipping, unequipping, damage and breakage change
 * the slots, and the weapon slot falls back to a fresh copy of the character's default weapon,
 * with no enchantment slots, when one is named. Init must run first, because most methods
 * dereference Character. Saving writes slot ids, and loading resolves them later in a coroutine
 * once the save file has finished loading.
 */
using System.Collections.Generic;

public class EquippedGear
{
  /// <summary>
  /// Owner handed to item hooks and events; set by Init.
  /// </summary>
  public BaseClass Character;
  private Equipment mArmorItem;
  public Equipment ArmorItem => mArmorItem;
  private Equipment mWeaponItem;
  public Equipment WeaponItem => mWeaponItem;
  private Equipment mArtifactItem;
  public Equipment ArtifactItem => mArtifactItem;
  private Equipment mHeadItem;
  public Equipment HeadItem => mHeadItem;
  private Equipment mOffhandItem;
  public Equipment OffhandItem => mOffhandItem;

  /// <summary>
  /// Checks slots in the order armor, weapon, artifact, head, offhand, so with duplicates the
  /// earlier slot's effect is returned; null when none match.
  /// </summary>
  public GearEnchantmentEffect GetFirstInstanceOfEnchantmentEffect(
    EnchantmentEffect effect)
  {
    if(ArmorItem != null)
    {
      GearEnchantmentEffect firstInstanceOfEnchantment = ArmorItem.GetFirstInstanceOfEnchantment(effect);
      if(firstInstanceOfEnchantment != null)
        return firstInstanceOfEnchantment;
    }
    if(WeaponItem != null)
    {
      GearEnchantmentEffect firstInstanceOfEnchantment = WeaponItem.GetFirstInstanceOfEnchantment(effect);
      if(firstInstanceOfEnchantment != null)
        return firstInstanceOfEnchantment;
    }
    if(mArtifactItem != null)
    {
      GearEnchantmentEffect firstInstanceOfEnchantment = mArtifactItem.GetFirstInstanceOfEnchantment(effect);
      if(firstInstanceOfEnchantment != null)
        return firstInstanceOfEnchantment;
    }
    if(HeadItem != null)
    {
      GearEnchantmentEffect firstInstanceOfEnchantment = HeadItem.GetFirstInstanceOfEnchantment(effect);
      if(firstInstanceOfEnchantment != null)
        return firstInstanceOfEnchantment;
    }
    if(OffhandItem != null)
    {
      GearEnchantmentEffect firstInstanceOfEnchantment = OffhandItem.GetFirstInstanceOfEnchantment(effect);
      if(firstInstanceOfEnchantment != null)
        return firstInstanceOfEnchantment;
    }
    return null;
  }

  /// <summary>
  /// At most one entry per filled slot, in the same order; empty list when nothing matches.
  /// </summary>
  public List<GearEnchantmentEffect> GetEnchantmentEffects(
    EnchantmentEffect effect)
  {
    List<GearEnchantmentEffect> enchantmentEffects = new List<GearEnchantmentEffect>();
    if(ArmorItem != null)
    {
      GearEnchantmentEffect enchantment = ArmorItem.GetEnchantment(effect);
      if(enchantment != null)
        enchantmentEffects.Add(enchantment);
    }
    if(WeaponItem != null)
    {
      GearEnchantmentEffect enchantment = WeaponItem.GetEnchantment(effect);
      if(enchantment != null)
        enchantmentEffects.Add(enchantment);
    }
    if(mArtifactItem != null)
    {
      GearEnchantmentEffect enchantment = mArtifactItem.GetEnchantment(effect);
      if(enchantment != null)
        enchantmentEffects.Add(enchantment);
    }
    if(HeadItem != null)
    {
      GearEnchantmentEffect enchantment = HeadItem.GetEnchantment(effect);
      if(enchantment != null)
        enchantmentEffects.Add(enchantment);
    }
    if(OffhandItem != null)
    {
      GearEnchantmentEffect enchantment = OffhandItem.GetEnchantment(effect);
      if(enchantment != null)
        enchantmentEffects.Add(enchantment);
    }
    return enchantmentEffects;
  }

  public bool HasEnchantmentEffect(EnchantmentEffect effect)
  {
    if(ArmorItem != null && ArmorItem.HasEnchantment(effect))
      return true;
    if(WeaponItem != null && WeaponItem.HasEnchantment(effect))
      return true;
    if(mArtifactItem != null && mArtifactItem.HasEnchantment(effect))
      return true;
    if(HeadItem != null && HeadItem.HasEnchantment(effect))
      return true;
    return OffhandItem != null && OffhandItem.HasEnchantment(effect);
  }

  /// <summary>
  /// Sums every filled slot's bonus; 0 with no gear.
  /// </summary>
  public float AddEnchantmentBonusOfType(EnchantmentEffect effect)
  {
    float enchantmentBonus = 0.0f;
    if(ArmorItem != null)
      enchantmentBonus += ArmorItem.CheckForEnchantmentBonus(effect);
    if(WeaponItem != null)
      enchantmentBonus += WeaponItem.CheckForEnchantmentBonus(effect);
    if(mArtifactItem != null)
      enchantmentBonus += mArtifactItem.CheckForEnchantmentBonus(effect);
    if(HeadItem != null)
      enchantmentBonus += HeadItem.CheckForEnchantmentBonus(effect);
    if(OffhandItem != null)
      enchantmentBonus += OffhandItem.CheckForEnchantmentBonus(effect);
    return enchantmentBonus;
  }

  /// <summary>
  /// Chained: each item gets the previous item's result, so with two halving items 10 becomes 2.5,
  /// and slot order matters when items differ.
  /// </summary>
  public float TakingDamageGearCheck(BaseClass.TakeDamageObject dmgObject, float value)
  {
    if(ArmorItem != null)
      value = ArmorItem.ProcessTakingDamageGearCheck(Character, dmgObject, value);
    if(WeaponItem != null)
      value = WeaponItem.ProcessTakingDamageGearCheck(Character, dmgObject, value);
    if(mArtifactItem != null)
      value = mArtifactItem.ProcessTakingDamageGearCheck(Character, dmgObject, value);
    if(HeadItem != null)
      value = HeadItem.ProcessTakingDamageGearCheck(Character, dmgObject, value);
    if(OffhandItem != null)
      value = OffhandItem.ProcessTakingDamageGearCheck(Character, dmgObject, value);
    return value;
  }

  /// <summary>
  /// Every filled slot receives the same final value.
  /// </summary>
  public void InformOfFinalDamageTaken(BaseClass.TakeDamageObject dmgObject, float value)
  {
    if(ArmorItem != null)
      ArmorItem.InformOfFinalDamageTaken(Character, dmgObject, value);
    if(WeaponItem != null)
      WeaponItem.InformOfFinalDamageTaken(Character, dmgObject, value);
    if(mArtifactItem != null)
      mArtifactItem.InformOfFinalDamageTaken(Character, dmgObject, value);
    if(HeadItem != null)
      HeadItem.InformOfFinalDamageTaken(Character, dmgObject, value);
    if(OffhandItem == null)
      return;
    OffhandItem.InformOfFinalDamageTaken(Character, dmgObject, value);
  }

  public void OnCombatStart()
  {
    if(ArmorItem != null)
      ArmorItem.OnCombatStart(Character);
    if(WeaponItem != null)
      WeaponItem.OnCombatStart(Character);
    if(mArtifactItem != null)
      mArtifactItem.OnCombatStart(Character);
    if(HeadItem != null)
      HeadItem.OnCombatStart(Character);
    if(OffhandItem == null)
      return;
    OffhandItem.OnCombatStart(Character);
  }

  /// <summary>
  /// Clears a slot only if it holds this exact item; another item of the same type leaves the slot
  /// unchanged.
  /// </summary>
  public void UnequipItem(Item item)
  {
    if(item != null)
    {
      bool isEquipped = false;
      switch(item.itemType)
      {
        case ItemType.Armor:
          isEquipped = mArmorItem == item;
          break;
        case ItemType.Weapon:
          isEquipped = mWeaponItem == item;
          break;
        case ItemType.Accessory:
          isEquipped = mArtifactItem == item;
          break;
        case ItemType.Head:
          isEquipped = mHeadItem == item;
          break;
        case ItemType.OffHand:
          isEquipped = mOffhandItem == item;
          break;
      }
      if(isEquipped)
      {
        switch(item.itemType)
        {
          case ItemType.Armor:
            mArmorItem = null;
            break;
          case ItemType.Weapon:
            // Removing the weapon refills the slot with a new default-weapon copy instead of
            // leaving it empty.
            if(Character.DefaultWeapon != "")
            {
              mWeaponItem = DynamicDataManager.Instance.LootManager.GetCopyOfItem(Character.DefaultWeapon) as WeaponEquipment;
              mWeaponItem.AllowedEnchantmentSlots = mWeaponItem.StartingEnchantmentSlots = 0;
              break;
            }
            mWeaponItem = null;
            break;
          case ItemType.Accessory:
            mArtifactItem = null;
            break;
          case ItemType.Head:
            mHeadItem = null;
            break;
          case ItemType.OffHand:
            mOffhandItem = null;
            break;
        }
      }
    }
    // The removal event fires every time, even for null or unequipped items, with null for
    // non-Equipment.
    Equipment equipment = null;
    if(item != null && item is Equipment)
      equipment = item as Equipment;
    EventManager.Instance.TriggerOnGearEquipmentRemoved(Character, equipment);
  }

  /// <summary>
  /// Sends gear to the guild inventory, leaving out the default-weapon copy; slots keep their
  /// references.
  /// </summary>
  public void OnJoinGuild()
  {
    if(mWeaponItem != null && mWeaponItem.uniqueID != Character.DefaultWeapon)
      GuildManager.Instance.AddItemToGuildInventory(mWeaponItem, true, false);
    GuildManager.Instance.AddItemToGuildInventory(mArmorItem, true, false);
    GuildManager.Instance.AddItemToGuildInventory(mArtifactItem, true, false);
    GuildManager.Instance.AddItemToGuildInventory(mHeadItem, true, false);
    GuildManager.Instance.AddItemToGuildInventory(mOffhandItem, true, false);
  }

  /// <summary>
  /// True if any filled slot has the resist; the check order only affects which items are queried.
  /// </summary>
  public bool AreWeResistant(ResistType resist)
  {
    if(mArmorItem != null && mArmorItem.HasResist(resist))
      return true;
    if(mHeadItem != null && mHeadItem.HasResist(resist))
      return true;
    if(mArtifactItem != null && mArtifactItem.HasResist(resist))
      return true;
    if(mWeaponItem != null && mWeaponItem.HasResist(resist))
      return true;
    return mOffhandItem != null && mOffhandItem.HasResist(resist);
  }

  public bool AreWeVulnerable(ResistType resist)
  {
    if(mArmorItem != null && mArmorItem.HasVulnerability(resist))
      return true;
    if(mHeadItem != null && mHeadItem.HasVulnerability(resist))
      return true;
    if(mArtifactItem != null && mArtifactItem.HasVulnerability(resist))
      return true;
    if(mWeaponItem != null && mWeaponItem.HasVulnerability(resist))
      return true;
    return mOffhandItem != null && mOffhandItem.HasVulnerability(resist);
  }

  public bool AreWeImmune(ResistType resist)
  {
    if(mArmorItem != null && mArmorItem.HasImmunity(resist))
      return true;
    if(mHeadItem != null && mHeadItem.HasImmunity(resist))
      return true;
    if(mArtifactItem != null && mArtifactItem.HasImmunity(resist))
      return true;
    if(mWeaponItem != null && mWeaponItem.HasImmunity(resist))
      return true;
    return mOffhandItem != null && mOffhandItem.HasImmunity(resist);
  }

  /// <summary>
  /// The sum goes through Utility.RoundToInt, so fractional totals are lost even though the return
  /// type is float.
  /// </summary>
  public float GetSubStatModifier(
    CharacterEnums.CharacterSubStats subStat)
  {
    return Utility.RoundToInt((mArmorItem == null ? 0 : mArmorItem.GetSubStatModifier(subStat)) + (mWeaponItem == null ? 0 : mWeaponItem.GetSubStatModifier(subStat)) + (mArtifactItem == null ? 0 : mArtifactItem.GetSubStatModifier(subStat)) + (mHeadItem == null ? 0 : mHeadItem.GetSubStatModifier(subStat)) + (mOffhandItem == null ? 0 : mOffhandItem.GetSubStatModifier(subStat)));
  }

  /// <summary>
  /// Returns false for null, an unlisted type, or zero durability outside a dungeon; in a dungeon
  /// broken gear can still be equipped.
  /// </summary>
  public bool EquipItem(Equipment item)
  {
    bool equipped = false;
    if(item != null && (item.Durability.CurrentDurability > 0.0 || GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON))
    {
      switch (item.itemType)
      {
        case ItemType.Armor:
          // Unequipping the current item first fires its removal event; for weapons it may briefly
          // put in a default copy that the next line replaces.
          UnequipItem(mArmorItem);
          mArmorItem = item;
          equipped = true;
          break;
        case ItemType.Weapon:
          UnequipItem(mWeaponItem);
          mWeaponItem = item;
          equipped = true;
          break;
        case ItemType.Accessory:
          UnequipItem(mArtifactItem);
          mArtifactItem = item;
          equipped = true;
          break;
        case ItemType.Head:
          UnequipItem(mHeadItem);
          mHeadItem = item;
          equipped = true;
          break;
        case ItemType.OffHand:
          UnequipItem(mOffhandItem);
          mOffhandItem = item;
          equipped = true;
          break;
      }
    }
    // Fires with the new item whether or not it was equipped.
    EventManager.Instance.TriggerOnGearEquipmentRemoved(Character, item);
    return equipped;
  }

  /// <summary>
  /// Each broken item is destroyed before it is unequipped, so UnequipItem still finds it in its
  /// slot and clears it.
  /// </summary>
  public void RemoveBrokenGear(BaseClass bc)
  {
    if(mArmorItem != null && mArmorItem.Durability.CurrentDurability <= 0.0)
    {
      mArmorItem.DestroyItem(bc);
      UnequipItem(mArmorItem);
    }
    if(mWeaponItem != null && mWeaponItem.Durability.CurrentDurability <= 0.0)
    {
      mWeaponItem.DestroyItem(bc);
      UnequipItem(mWeaponItem);
    }
    if(mArtifactItem != null && mArtifactItem.Durability.CurrentDurability <= 0.0)
    {
      mArtifactItem.DestroyItem(bc);
      UnequipItem(mArtifactItem);
    }
    if(mHeadItem != null && mHeadItem.Durability.CurrentDurability <= 0.0)
    {
      mHeadItem.DestroyItem(bc);
      UnequipItem(mHeadItem);
    }
    if(mOffhandItem == null || mOffhandItem.Durability.CurrentDurability > 0.0)
      return;
    mOffhandItem.DestroyItem(bc);
    UnequipItem(mOffhandItem);
  }

  /// <summary>
  /// damageArmor covers armor, artifact and head; damageWeapons covers weapon and offhand.
  /// </summary>
  public void OnDamageGear(float dmg, bool damageArmor = true, bool damageWeapons = true)
  {
    if(mArmorItem != null && damageArmor)
    {
      // True from TakeDamage empties the slot without the removal event; the item goes to party
      // inventory only when TurnIntoThisWhenBroken is empty.
      if(mArmorItem.TakeDamage(dmg))
      {
        if(mArmorItem.TurnIntoThisWhenBroken == "")
          PartyManager.Instance.AddItemToInventory(mArmorItem, false);
        mArmorItem = null;
      }
      // An item still equipped at zero durability raises the zero-durability event instead of
      // being removed.
      if(mArmorItem != null && mArmorItem.Durability.DurabilityPercent <= 0.0f)
        EventManager.Instance.TriggerOnGearHit0Durability(Character, mArmorItem);
    }
    if(mWeaponItem != null && damageWeapons)
    {
      if(mWeaponItem.TakeDamage(dmg))
      {
        if(mWeaponItem.TurnIntoThisWhenBroken == "")
          PartyManager.Instance.AddItemToInventory(mWeaponItem, false);
        // A broken weapon is replaced by a default copy when the character has one.
        if(Character.DefaultWeapon != "")
        {
          mWeaponItem = DynamicDataManager.Instance.LootManager.GetCopyOfItem(Character.DefaultWeapon) as WeaponEquipment;
          mWeaponItem.AllowedEnchantmentSlots = mWeaponItem.StartingEnchantmentSlots = 0;
        }
        else
          mWeaponItem = null;
      }
      if(mWeaponItem != null && mWeaponItem.Durability.DurabilityPercent <= 0.0f)
        EventManager.Instance.TriggerOnGearHit0Durability(Character, mWeaponItem);
    }
    if(mArtifactItem != null && damageArmor)
    {
      if(mArtifactItem.TakeDamage(dmg))
      {
        if(mArtifactItem.TurnIntoThisWhenBroken == "")
          PartyManager.Instance.AddItemToInventory(mArtifactItem, false);
        mArtifactItem = null;
      }
      if(mArtifactItem != null && mArtifactItem.Durability.DurabilityPercent <= 0.0f)
        EventManager.Instance.TriggerOnGearHit0Durability(Character, mArtifactItem);
    }
    if(mHeadItem != null && damageArmor)
    {
      if(mHeadItem.TakeDamage(dmg))
      {
        if(mHeadItem.TurnIntoThisWhenBroken == "")
          PartyManager.Instance.AddItemToInventory(mHeadItem, false);
        mHeadItem = null;
      }
      if(mHeadItem != null && mHeadItem.Durability.DurabilityPercent <= 0.0f)
        EventManager.Instance.TriggerOnGearHit0Durability(Character, mHeadItem);
    }
    if(mOffhandItem == null || !damageWeapons)
      return;
    if(mOffhandItem.TakeDamage(dmg))
    {
      if(mOffhandItem.TurnIntoThisWhenBroken == "")
        PartyManager.Instance.AddItemToInventory(mOffhandItem, false);
      mOffhandItem = null;
    }
    if(mOffhandItem != null && mOffhandItem.Durability.DurabilityPercent <= 0.0f)
      EventManager.Instance.TriggerOnGearHit0Durability(Character, mOffhandItem);
  }

  /// <summary>
  /// Types outside the five slots return null.
  /// </summary>
  public Item GetEquippedItem(ItemType itemType)
  {
    switch(itemType)
    {
      case ItemType.Armor:
        return mArmorItem;
      case ItemType.Weapon:
        return mWeaponItem;
      case ItemType.Accessory:
        return mArtifactItem;
      case ItemType.Head:
        return mHeadItem;
      case ItemType.OffHand:
        return mOffhandItem;
      default:
        return null;
    }
  }

  /// <summary>
  /// Filled slots only, in slot order; empty list with no gear.
  /// </summary>
  public List<Item> GetEquippedItems()
  {
    List<Item> equippedItems = new List<Item>();
    if(mArmorItem != null)
      equippedItems.Add(mArmorItem);
    if(mWeaponItem != null)
      equippedItems.Add(mWeaponItem);
    if(mArtifactItem != null)
      equippedItems.Add(mArtifactItem);
    if(mHeadItem != null)
      equippedItems.Add(mHeadItem);
    if(mOffhandItem != null)
      equippedItems.Add(mOffhandItem);
    return equippedItems;
  }

  /// <summary>
  /// Only good-guy characters with a named default weapon start holding its copy; others start with
  /// an empty weapon slot.
  /// </summary>
  public void Init(BaseClass bc)
  {
    Character = bc;
    if(!bc.IsGoodGuy || !(bc.DefaultWeapon != ""))
      return;
    mWeaponItem = DynamicDataManager.Instance.LootManager.GetCopyOfItem(bc.DefaultWeapon) as WeaponEquipment;
    mWeaponItem.AllowedEnchantmentSlots = mWeaponItem.StartingEnchantmentSlots = 0;
  }

  /// <summary>
  /// Writes four ids (armor, weapon, artifact, offhand) in the order LoadData reads them; an empty
  /// id marks an empty slot.
  /// </summary>
  public void SaveData(ES2Writer writer)
  {
    writer.Write<string>(ArmorItem == null ? string.Empty : ArmorItem.generatedUniqueId.ToString());
    // The default-weapon copy is saved as empty, so loading rebuilds it rather than looking it up.
    writer.Write<string>(WeaponItem == null || WeaponItem.uniqueID == Character.DefaultWeapon ? string.Empty : WeaponItem.generatedUniqueId.ToString());
    writer.Write<string>(ArtifactItem == null ? string.Empty : ArtifactItem.generatedUniqueId.ToString());
    writer.Write<string>(OffhandItem == null ? string.Empty : OffhandItem.generatedUniqueId.ToString());
  }

  public void LoadData(ES2Reader reader)
  {
    string armorId = reader.Read<string>();
    string weaponId = reader.Read<string>();
    string artifactId = reader.Read<string>();
    string offhandId = reader.Read<string>();
    // Ids are read now, but slots are filled later by the coroutine, so they keep their old
    // contents until it runs.
    SystemsManager.Instance.StartChildCoroutine(this._afterLoad(armorId, weaponId, artifactId, offhandId));
  }

  private System.Collections.IEnumerator _afterLoad(
    string armorId,
    string weaponId,
    string artifactId,
    string offhandId)
  {
    // Waits for the file to finish loading, then 0.1 s more, before looking items up in the guild.
    while(SaveLoadManager.Instance.IsCurrentlyLoadingFile)
      yield return null;
    yield return new UnityEngine.WaitForSeconds(0.1f);
    if(armorId != string.Empty)
      mArmorItem = GuildManager.Instance.GetItemByID(new ShortGuid(armorId)) as Equipment;
    else
      mArmorItem = null;
    // A saved id equal to the default weapon is treated as empty, which leads to a fresh default
    // copy.
    if(weaponId == Character.DefaultWeapon)
      weaponId = string.Empty;
    if(weaponId != string.Empty)
    {
      mWeaponItem = GuildManager.Instance.GetItemByID(new ShortGuid(weaponId)) as Equipment;
    }
    else
    {
      if(Character.DefaultWeapon != "")
      {
        mWeaponItem = DynamicDataManager.Instance.LootManager.GetCopyOfItem(Character.DefaultWeapon) as WeaponEquipment;
        mWeaponItem.AllowedEnchantmentSlots = mWeaponItem.StartingEnchantmentSlots = 0;
      }
      else
        mWeaponItem = null;
    }
    if(artifactId != string.Empty)
      mArtifactItem = GuildManager.Instance.GetItemByID(new ShortGuid(artifactId)) as Equipment;
    else
      mArtifactItem = null;
    if(offhandId != string.Empty)
      mOffhandItem = GuildManager.Instance.GetItemByID(new ShortGuid(offhandId)) as Equipment;
    else
      mOffhandItem = null;
    // Only characters in the current party get the post-load check, and only inside a dungeon.
    if(GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance.GetCurrentParty().Contains(Character))
      PartyManager.Instance.PostCharacterLoadCheck(Character);
  }
}
