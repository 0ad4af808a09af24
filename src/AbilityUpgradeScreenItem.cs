using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One node of an ability's upgrade tree. Clicking an open node unlocks it; clicking a node
/// unlocked on this visit of the screen takes it back.
/// </summary>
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

    /// <summary>
    /// Locked while the character cannot take this node now (no points, no unlocked node before
    /// it, the skill full ...); highlighted once taken.
    /// </summary>
    public void UpdateLockedStatus()
    {
        if (mUpgrade == null)
        {
            return;
        }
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
