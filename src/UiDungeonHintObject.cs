/*
 * Adds dungeon-map icons, tooltips and counters to the base input hint. SetHint hides every icon
 * and the counter, shows the ones that match the input, and then lets the base class bind the
 * action and set the label. The camping and legend hints also dim on hover and restore on exit. On
 * click they raise the base event, then open the pre-camping popup or toggle the legend.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiDungeonHintObject : UiHintObject
{  
  [SerializeField]
  private GameObject ScoutIcon;  
  [SerializeField]
  private GameObject ScoutEnabledIcon;
  [SerializeField]
  private GameObject MoveIcon;
  [SerializeField]
  private GameObject CampIcon;
  [SerializeField]
  private GameObject LegendIcon;
  [SerializeField]
  private TextMeshProUGUI Number;
  [SerializeField]
  private UiElementWithTooltip Tooltip;
    
  public override void MouseOverLogic()
  {
    base.MouseOverLogic();

    // Only these two inputs react visually to hover; any other input only raises the base event.
    if (this.Input == "Begin Camping")
    {
      // Image color multiplies the sprite, so 0.75 grey darkens it as hover feedback.
      this.Image.color = new Color(.75f, .75f, .75f);
      this.CampIcon.GetComponent<Image>().color = new Color(.75f, .75f, .75f);
    }
    else if (this.Input == "Show Legend")
    {
      this.Image.color = new Color(.75f, .75f, .75f);
      this.CampIcon.GetComponent<Image>().color = new Color(.75f, .75f, .75f);
    }
  }

  public override void MouseExitLogic()
  {
    base.MouseExitLogic();

    if (this.Input == "Begin Camping")
    {
      this.Image.color = new Color(1,1,1);
      this.CampIcon.GetComponent<Image>().color = new Color(1,1,1);
    }
    else if (this.Input == "Show Legend")
    {
      this.Image.color = new Color(1,1,1);
      this.CampIcon.GetComponent<Image>().color = new Color(1,1,1);
    }
  }

  public override void MouseClickLogic()
  {
    base.MouseClickLogic();

    if (this.Input == "Begin Camping")
    {
      RestingManager.Instance.ShowPreCampingPopup();
    }
    else if (this.Input == "Show Legend")
    {
      TioDungeons.Instance.ToggleLegend();
    }
  }

  public override void SetHint(string input, string text, TextAlignment alignment = TextAlignment.Left)
  {
    // Resetting first stops a reused hint from showing a previous input's icons; an unmatched
    // input shows none.
    this.ScoutEnabledIcon.SetActive(false);
    this.ScoutIcon.SetActive(false);
    this.MoveIcon.SetActive(false);
    this.CampIcon.SetActive(false);
    this.LegendIcon.SetActive(false);
    this.Number.gameObject.SetActive(false);

    switch (input)
    {
      case "ScoutDungeon":
        // The text is built when SetHint runs, so the radius stays as it was read then until
        // SetHint is called again, for example after a rebind.
        this.Tooltip.SetTooltip($"Scout a nearby tile to reveal the event within." +
          $"\n\nScout Radius: {GuildManager.Instance.Upgrades.GetScoutingDistance()}" +
          $"\nTime Cost {Utility.TimeCostIcon}3");
        this.Number.gameObject.SetActive(true);
        this.Number.SetText($"{PartyManager.Instance.GetScoutsRemaining()}");
        // In scouting mode, the enabled scout icon replaces the plain one.
        if (TioDungeons.Instance.AreWeInScoutingMode())
        {
          this.ScoutEnabledIcon.SetActive(true);
          break;
        }
        this.ScoutIcon.SetActive(true);
        break;
      case "Confirm":
        this.Tooltip.SetTooltip("Move to any available tiles.");
        this.MoveIcon.SetActive(true);
        break;
      case "Show Legend":
        this.Tooltip.SetTooltip("Toggle the map legend");
        this.LegendIcon.SetActive(true);
        break;
      case "Begin Camping":
        this.Tooltip.SetTooltip("Make camp to restore health and burn incense to receive various bonuses.");
        this.Number.gameObject.SetActive(true);
        this.Number.SetText($"{PartyManager.Instance.GetNumTimesWeCanCamp()}");
        this.CampIcon.SetActive(true);
        break;
    }

    // Runs last because the base call may destroy this object when no icon or keyboard binding is
    // found and a fallback label is set.
    base.SetHint(input, text, alignment);
  }

  /// <summary>
  /// The empty override keeps the prefab's label and icon positions instead of applying the base
  /// layout.
  /// </summary>
  protected override void UpdateTextPosition(TextAlignment alignment) { }
}
