/*
 * Lays out a row of enchantment slots with dividers between the active ones. SetEnchantment shows
 * the slots one enchantment occupies. SetGear shows the slots a piece of gear allows and fills
 * them with its enchantments in order, so an enchantment using several slots spans adjacent ones.
 * Both methods first reset every slot, rarity child and divider to inactive.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class EnchantmentSlots : MonoBehaviour
{
    public void SetEnchantment(EnchantmentEquipmentItem en)
    {
        for (int i = 0; i < SlotObjects.Length; ++i)
        {
            foreach (Transform child in SlotObjects[i].transform)
            {
                child.gameObject.SetActive(false);
            }
            SlotObjects[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < SlotDivs.Length; i += 1)
        {
            SlotDivs[i].SetActive(false);
        }

        // Divider i-1 sits between slots i-1 and i, so it is lit only when slot i is. Example:
        // SlotsUsed 2 lights slots 0 and 1 and divider 0.
        for (int i = 0; i < SlotObjects.Length; i += 1)
        {
            if (i < en.EnchantmentData.SlotsUsed)
            {
                SlotObjects[i].gameObject.SetActive(true);
                // A slot's children are rarity variants indexed by the rarity value.
                SlotObjects[i].transform.GetChild((int)en.rarity).gameObject.SetActive(true);
                if (i > 0)
                {
                    SlotDivs[i - 1].SetActive(true);
                }
            }
            else
            {
                SlotObjects[i].gameObject.SetActive(false);
                SlotDivs[i - 1].SetActive(false);
            }
        }
    }

    public void SetGear(Equipment eq)
    {
        Gear = eq;
        for (int i = 0; i < SlotObjects.Length; i += 1)
        {
            foreach (Transform child in SlotObjects[i].transform)
            {
                child.gameObject.SetActive(false);
            }
            SlotObjects[i].SetItem(null);
            SlotObjects[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < SlotDivs.Length; i += 1)
        {
            SlotDivs[i].SetActive(false);
        }

        int curEnchant = 0;
        // AllowedEnchantmentSlots must not exceed the number of slot objects, since each index up
        // to it is used directly.
        for (int i = 0; i < Gear.AllowedEnchantmentSlots; ++i)
        {
            SlotObjects[i].gameObject.SetActive(true);

            if (i > 0)
            {
                SlotDivs[i - 1].SetActive(true);
            }
        }

        // The inner loop moves i forward for each slot after an enchantment's first, and
        // curEnchant moves on once per outer pass. Example: enchantments using 2 and 1 slots put
        // the first in slots 0 and 1 and the second in slot 2.
        for (int i = 0; i < SlotObjects.Length; i += 1)
        {
            if (curEnchant < Gear.Enchantments.Count)
            {
                for (int j = 0; j < Gear.Enchantments[curEnchant].SlotsUsed; ++j)
                {
                    EnchantmentItemEffectsData e = Gear.Enchantments[curEnchant];
                    SlotObjects[i].SetItem(e.ItemData);
                    SlotObjects[i].transform.GetChild((int)e.ItemData.rarity).gameObject.SetActive(true);
                    if (j < Gear.Enchantments[curEnchant].SlotsUsed - 1)
                    {
                        i += 1;
                    }
                }
            }
            curEnchant += 1;
        }
    }

    [SerializeField]
    private EnchantmentSlotUi[] SlotObjects;
    [SerializeField]
    private GameObject[] SlotDivs;
    [SerializeField]
    private Equipment Gear;
}
