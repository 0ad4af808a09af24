/*
 * Shows one guild member's name and a status of deceased, rested, available or unavailable,
 * attaching a tooltip to the status that explains rest or injuries.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class GuildHistoryMembeItem : GridListItem
{
    [SerializeField]
    private TextMeshProUGUI Name;

    [SerializeField]
    private TextMeshProUGUI Status;

    [SerializeField]
    private GameObject BG;

    public BaseClass Character;

    /// <summary>
    /// Toggles the row's BG object, letting the owning list alternate row styles.
    /// </summary>
    public void SetBGVisibility(bool active)
    {
        BG.SetActive(active);
    }

    public void SetInfo(BaseClass character)
    {
        Character = character;
        Name.SetText(Character.CharacterInfo.FirstLastName);

        string status = "";
        // Checks run in order: death first, then availability, then rest. The injuries tooltip
        // takes precedence over the days-until-rested one.
        if (!Character.IsAlive)
        {
            status = ScriptLocalization.tio_Deceased;
        }
        else if (Character.IsAvailableForDuty())
        {
            if (character.AreWeRested())
            {
                status = LocalizationManager.GetTranslation("tio_RestedState");
                // The tooltip is added as a new component on the status object each time this
                // branch runs.
                Status.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("+25% XP and +5% PWR");
            }
            else
            {
                status = ScriptLocalization.tio_Available;
                if (character.GetInjuries().Count > 0)
                {
                    Status.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip("Needs to heal from " + character.CharacterInfo.pronounObjective + " injuries at an infirmary");
                }
                else
                {
                    Status.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip($"{character.DaysUntilRested} days until {character.CharacterInfo.pronounSingular} is rested");
                }
            }
        }
        else
        {
            status = ScriptLocalization.tio_Unavailable;
        }
        Status.SetText(status);
    }

    public void OnBiography()
    {
    }
}
