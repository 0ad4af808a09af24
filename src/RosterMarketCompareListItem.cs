/*
 * Row that compares a character's equipment on the merchant screen. It shows the class icon, the
 * portrait with a full-name tooltip, and four item slots for armour, weapon, off-hand and
 * accessory. Each slot is flagged as being on the merchant screen and points at the row's Screen.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class RosterMarketCompareListItem : GridListItem
{
    public BaseClass Character { get; private set; }
    /// <summary>
    /// Must be assigned before SetCharacter, which copies it into each slot; later changes are not
    /// passed on.
    /// </summary>
    public InputHandlerBase Screen;

    public void SetCharacter(BaseClass character)
    {
        Character = character;

        ClassIcon.SetText(Character.ClassIcon);

        // get equipment from character, 
        Portrait.SetCharacter(character);
        Portrait.GetComponent<UiElementWithTooltip>().SetTooltip(Character.CharacterInfo.FirstLastName);
        Armor.SetItem(character.GetEquippedItem(ItemType.Armor));
        Armor.ScreenBase = Screen;
        Weapon.SetItem(character.GetEquippedItem(ItemType.Weapon));
        Weapon.ScreenBase = Screen;
        Offhand.SetItem(character.GetEquippedItem(ItemType.OffHand));
        Offhand.ScreenBase = Screen;
        // The accessory goes into the slot named Other.
        Other.SetItem(character.GetEquippedItem(ItemType.Accessory));
        Other.ScreenBase = Screen;
        Armor.IsOnMerchantScreen = true;
        Weapon.IsOnMerchantScreen = true;
        Offhand.IsOnMerchantScreen = true;
        Other.IsOnMerchantScreen = true;
    }

    /// <summary>
    /// These overrides only forward to the base behaviour.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData) {
        base.OnPointerEnter(eventData);
    }
    public override void OnPointerExit(PointerEventData eventData) {
        base.OnPointerExit(eventData);
    }

    [SerializeField]
    private TioPortraits Portrait;
    [SerializeField]
    private InvItemGraphic Armor;
    [SerializeField]
    private InvItemGraphic Weapon;
    [SerializeField]
    private InvItemGraphic Offhand;
    [SerializeField]
    private InvItemGraphic Other;
    [SerializeField]
    private TextMeshProUGUI ClassIcon;

}
