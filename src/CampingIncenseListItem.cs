/*
 * Shows one unlocked incense as a row in the selection popup. SetIncense fills the name and cost,
 * selecting the row lets the popup decide whether the incense is chosen and sets the check mark to
 * match, and highlighting the row fills the popup's detail panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class CampingIncenseListItem : GridListItem
{
  private CampingIncense Incense;
  [SerializeField]
  private TextMeshProUGUI Name;
  [SerializeField]
  private TextMeshProUGUI Cost;
  [SerializeField]
  private GameObject BG;
  public CampingIncenseSelectionPop Screen;

  public void SetBGVisibility(bool active)
  {
    this.BG.SetActive(active);
  }

  /// <summary>
  /// Must run before SetIsSelected, OnSelect or SetHighlight, since all three read Incense.
  /// </summary>
  public void SetIncense(CampingIncense incense)
  {
    this.Incense = incense;
    this.Name.SetText(this.Incense.Name);
    this.Cost.SetText(Utility.IncensePointsIcon + this.Incense.PointCost.ToString());
  }

  public override void OnSelect(PointerEventData eventData)
  {
    base.OnSelect(eventData);
    this.Screen.SelectIncense(this, this.Incense);
  }

  public void SetIsSelected(bool isSelected)
  {
    if (isSelected)
      this.Name.SetText(this.Incense.Name + " " + Utility.CheckMarkIcon);
    else
      this.Name.SetText(this.Incense.Name);
  }

    public override void SetHighlight(bool visible, bool updateFocusPos)
    {
        base.SetHighlight(visible, updateFocusPos);
        // The popup assigns Screen only after instantiation, so a highlight before then skips the
        // detail update.
        if (visible && Screen != null)
          Screen.SetIncense(this.Incense);
    }
}
