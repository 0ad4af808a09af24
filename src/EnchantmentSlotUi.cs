/*
 * Shows an item in a slot with the enchantment tooltip and lights the rarity marker that matches
 * an enchantment's rarity.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class EnchantmentSlotUi : InvItemGraphic
{
    public override void SetItem(Item it)
    {
        item = it;
        TooltipPrefab = EnchantmentTooltipPrefab;
        if (it != null)
        {
            Enchantment = it as EnchantmentEquipmentItem;
        }
        else
        {
            Enchantment = null;
        }

        // A child's index must equal the rarity's integer value: rarity 2 lights only the third
        // child, and a null or non-enchantment item leaves them all off.
        int i = 0;
        foreach(Transform child in RarityObjects)
        {
            child.gameObject.SetActive(Enchantment != null && i == ((int)Enchantment.rarity));
            i += 1;
        }
    }

    [SerializeField]
    private Transform RarityObjects;

    [SerializeField]
    private EnchantmentEquipmentItem Enchantment;

}
