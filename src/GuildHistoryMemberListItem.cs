/*
 * Shows one guild member as a list row. SetCharacter fills in the level, the name and a localized
 * status. Selecting or highlighting the row passes its character to the owning
 * GuildMemberHistoryScreen. The status is chosen in this order: deceased first, then available for
 * duty (split into rested or not), and otherwise unavailable.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class GuildHistoryMemberListItem : GridListItem
{
    public BaseClass Character;
    [SerializeField] CharacterLevelObject Level;
    [SerializeField] TextMeshProUGUI Name;
    [SerializeField] TextMeshProUGUI Status;
    [SerializeField] GameObject BG;
    public GuildMemberHistoryScreen Screen;

    public void SetBGVisibility(bool active)
    {
        BG.SetActive(active);
    }

    public void SetCharacter(BaseClass character)
    {
        Character = character;
        Level.SetLevel(Character.CurrentCharacterLevel);
        Name.SetText(Character.CharacterInfo.FirstLastName);

        // A dead character is Deceased whatever the duty checks would say. For example, alive,
        // available and rested gives the rested label plus the XP/PWR tooltip. Alive and available
        // but not rested gives Available, with an injury tooltip when any injuries exist or a
        // days-until-rested tooltip otherwise.
        string status = "";
        if (!Character.IsAlive)
        {
            status = I2.Loc.ScriptLocalization.tio_Deceased;
        }
        else if (Character.IsAvailableForDuty())
        {
            if (character.AreWeRested())
            {

                status = I2.Loc.LocalizationManager.GetTranslation("tio_RestedState");
                Status.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("+25% XP and +5% PWR");
            }
            else
            {
                status = I2.Loc.ScriptLocalization.tio_Available;
                if(character.GetInjuries().Count > 0)
                {
                    Status.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Needs to heal from "+character.CharacterInfo.pronounObjective+" injuries at an infirmary");
                }else
                {
                    Status.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip(character.DaysUntilRested + " days until "+character.CharacterInfo.pronounSingular+" is rested");
                }
            }
        }
        else
        {
            status = I2.Loc.ScriptLocalization.tio_Unavailable;
        }
        Status.SetText(status);
    }

    public override void OnSelect(PointerEventData eventData)
    {
        base.OnSelect(eventData);
        Screen.SetCharacter(Character);
    }

    public override void SetHighlight(bool visible, bool updateFocusPos = true)
    {
        base.SetHighlight(visible, updateFocusPos);

        // Screen is null-checked here but not in OnSelect, so OnSelect needs Screen assigned
        // first. Turning the highlight off leaves the screen's character unchanged.
        if (visible && Screen != null) Screen.SetCharacter(Character);
    }
}
