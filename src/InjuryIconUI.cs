/*
 * Shows one body region's injury as an icon with a tooltip, and hides itself when the character is
 * missing or has no injury text for that region. UpdateInjuries fetches the title and description
 * first. It then shows the bandaged icon when the character is bandaged, and the region's normal
 * icon otherwise.
 */
using TMPro;
using UnityEngine;

public class InjuryIconUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Icon;
    [SerializeField] private InjuryTooltip Tooltip;

    public void UpdateInjuries(BaseClass character, InjuryLocationCategory category)
    {
        string title = "";
        string description = "";
        bool injured = character != null && Utility.GetInjuryTooltipText(character, category, true, out title, out description);
        gameObject.SetActive(injured);
        if (!injured)
        {
            return;
        }
        if (Icon != null)
        {
            Icon.SetText(character.IsBandaged ? GetBandagedIcon(category) : Utility.GetInjuryIconBasedOnCategory(category));
        }
        if (Tooltip != null)
        {
            Tooltip.SetText(title, description);
        }
    }

    private static string GetBandagedIcon(InjuryLocationCategory category)
    {
        switch (category)
        {
            case InjuryLocationCategory.head: return Utility.HeadInjuryBandagedIcon;
            case InjuryLocationCategory.arm: return Utility.ArmInjuryBandagedIcon;
            case InjuryLocationCategory.leg: return Utility.LegInjuryBandagedIcon;
            // Torso and thorax_abdomen both fall through to the torso bandage icon.
            default: return Utility.TorsoInjuryBandagedIcon;
        }
    }
}
