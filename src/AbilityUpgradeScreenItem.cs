/*
 * One upgrade tile on the character ability upgrades screen. SetAbilityUpgrade fills in its text
 * and state. A click unlocks the upgrade if the ability allows it, or reverts an unlocked upgrade
 * only when the screen's JustUpgraded list holds it, and then redraws the tile.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class AbilityUpgradeScreenItem : MonoBehaviour, IPointerClickHandler
{
    public GuildCharacterAbilityUpgradesScreen Screen;

    [SerializeField] private TextMeshProUGUI Title;
    [SerializeField] private TextMeshProUGUI Description;
    [SerializeField] private GameObject LockedOverlay;
    [SerializeField] private GameObject UnlockedHighlight;

    private AbilityUpgradeTierObject mUpgrade;

    public void SetAbilityUpgrade(AbilityUpgradeTierObject upgrade)
    {
        mUpgrade = upgrade;
        Title.SetText(upgrade.DisplayName);
        Description.SetText(upgrade.Description);
        UpdateLockedStatus();
    }

    public void UpdateLockedStatus()
    {
        // Before SetAbilityUpgrade there is no upgrade to show, so the call does nothing.
        if (mUpgrade == null)
        {
            return;
        }
        // An upgrade is open when it is still locked but may be taken now; the overlay covers only
        // locked upgrades that are not open, and the highlight marks unlocked ones.
        bool open = !mUpgrade.IsUnlocked && Screen.Ability.CanWeUpgrade(Screen.Character as PlayerBaseClass, mUpgrade);
        UnlockedHighlight.SetActive(mUpgrade.IsUnlocked);
        LockedOverlay.SetActive(!mUpgrade.IsUnlocked && !open);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mUpgrade == null)
        {
            return;
        }
        if (mUpgrade.IsUnlocked)
        {
            if (Screen.JustUpgraded.Contains(mUpgrade))
            {
                Screen.RevertUnlockAbility(mUpgrade);
            }
        }
        else if (Screen.Ability.CanWeUpgrade(Screen.Character as PlayerBaseClass, mUpgrade))
        {
            Screen.UnlockedAbility(mUpgrade);
        }
        UpdateLockedStatus();
    }
}
