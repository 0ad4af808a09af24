/// <summary>
/// Base of the company management screens (roster, gear, abilities, storage, history, upgrades).
/// Restrictive mode is set when a screen is opened from outside the company menu; minimal mode
/// then also hides the actions that change the company.
/// </summary>
public class BaseGuildManagementScreen : InputHandlerBase
{
    public bool IsRestrictiveMode { get; protected set; }

    public bool MinimalMode { get; protected set; }

    [UnityEngine.SerializeField]
    protected TioTabs Tabs;

    public virtual void SetRestrictiveMode(bool minimalMode)
    {
        IsRestrictiveMode = true;
        MinimalMode = minimalMode;
    }

    public virtual void RefreshPage()
    {
        UpdateHints();
    }

    /// <summary>
    /// A screen with unapplied changes answers false to keep the menu on it.
    /// </summary>
    public virtual bool CanWeChangeScreens()
    {
        return true;
    }

    public void CloseButtonCallback()
    {
        OnCloseButton();
    }
}
