/*
 * A UI button that, on pointer enter, first asks its parent GuildManagementUi to clear focus from
 * its tabs, then runs the normal hover handling.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.EventSystems;

public class GuildMenuButton : Button
{
    private GuildManagementUi GuildManagementUiScreen;

    protected override void Awake()
    {
        base.Awake();
        GuildManagementUiScreen = this.GetComponentInParent<GuildManagementUi>();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        GuildManagementUiScreen.ClearTabsFromFocus();
        base.OnPointerEnter(eventData);
    }
}
