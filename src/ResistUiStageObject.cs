/*
 * Builds a tooltip Item from the two inspector strings in Awake and registers it with the
 * ShowTooltip base.
 */
using UnityEngine;
using UnityEngine.EventSystems;



public class ResistUiStageObject : ShowTooltip
{

    private Item mToolTipInfo = new Item();

    public string ToolTipName = "Placeholder";
    public string ToolTipDesc = "Placeholder";

    public void Awake()
    {
        mToolTipInfo.itemName = ToolTipName;
        mToolTipInfo.itemDesc = ToolTipDesc;

        SetToolTipItemInfo(mToolTipInfo);
    }
}
