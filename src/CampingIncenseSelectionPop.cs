/*
 * Lists every unlocked incense so the player can pick some for the camp. The owning CampingScreen
 * must be set before BuildLists, which reads that screen's current choices to mark rows. Each row
 * points back here: highlighting a row calls SetIncense for the detail panel, and selecting it
 * calls SelectIncense, which defers to the screen. While the popup is enabled, five input actions
 * feed HandleInput, and Cancel asks the screen to destroy the popup.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Linq;

public class CampingIncenseSelectionPop : InputHandlerBase
{
  [SerializeField]
  private GameObject ListItemPrefab;
  [SerializeField]
  private TioScrollRect ScrollRect;
  [SerializeField]
  private TextMeshProUGUI Header;
  [SerializeField]
  private TextMeshProUGUI IncenseNameText;
  [SerializeField]
  private TextMeshProUGUI CostInfoText;
  [SerializeField]
  private TextMeshProUGUI PrimaryEffectHeaderText;
  [SerializeField]
  private TextMeshProUGUI PrimaryEffecText;
  [SerializeField]
  private TextMeshProUGUI SecondaryEffectHeaderText;
  [SerializeField]
  private TextMeshProUGUI SecondaryEffecText;
  public CampingScreen Screen;
  private bool usingController;

  public void Awake()
  {
    this.Header.SetText(ScriptLocalization.tio_ChooseIncense);
    // Awake runs before OnEnable, so these hints already exist when OnEnable calls UpdateHints.
    this.Hints = new List<HintObject>
    {
      new HintObject("Move", "Navigate"),
      new HintObject("Confirm", "Select"),
      new HintObject("Cancel", "Close")
    };
    this.usingController = TioInputManager.UsingController;
  }

  public void Update()
  {
    this.usingController = TioInputManager.UsingController;
  }

  /// <summary>
  /// Rewrites every detail label on each highlight, including the fixed effect headers.
  /// </summary>
  public void SetIncense(CampingIncense incense)
  {
    this.IncenseNameText.SetText(incense.Name);
    this.CostInfoText.SetText(Utility.IncensePointsIcon + " " + incense.PointCost.ToString());
    this.PrimaryEffectHeaderText.SetText(ScriptLocalization.tio_CampingPrimaryEffectsHeader);
    this.SecondaryEffectHeaderText.SetText(ScriptLocalization.tio_CampingSecondaryEffectsHeader);
    this.PrimaryEffecText.SetText(incense.GetPrimaryEffectDescription());
    this.SecondaryEffecText.SetText(incense.GetSecondaryEffectDescription());
  }

  public void SelectIncense(CampingIncenseListItem item, CampingIncense incense)
  {
    // The row's check mark follows the screen's return value, not the click itself.
    item.SetIsSelected(this.Screen.ChooseIncense(incense));
  }

  public void OnCloseSelected()
  {
    this.Screen.DestroyIncensePop();
  }

  public override void OnEnable()
  {
    base.OnEnable();
    // All five actions go to the same HandleInput, which offers each one to the scroll rect first.
    this.Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", new TioInputManager.InputHandler(this.HandleInput), this));
    this.Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", new TioInputManager.InputHandler(this.HandleInput), this));
    this.Inputs.Add(TioInputManager.Instance.RegisterInput("PrevTab", new TioInputManager.InputHandler(this.HandleInput), this));
    this.Inputs.Add(TioInputManager.Instance.RegisterInput("NextTab", new TioInputManager.InputHandler(this.HandleInput), this));
    this.Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", new TioInputManager.InputHandler(this.HandleInput), this));
    this.HasSoloFocus = true;
    this.UpdateHints();
    TioInputManager.Instance.SetReticleVisible(true);
   }

  private void DestroyLists()
  {
    // Unity's Destroy takes effect at the end of the frame, so children can be destroyed while
    // iterating the content transform, and the old rows remain until then.
    foreach (Component child in this.ScrollRect.content)
      Destroy(child.gameObject);
  }

  public void BuildLists()
  {
    this.DestroyLists();
    int row = 0;
    foreach (CampingIncense incense in RestingManager.Instance.AllIncense.Where<CampingIncense>(d => d.Unlocked))
    {
      CampingIncenseListItem listItem = GameObject.Instantiate<GameObject>(this.ListItemPrefab, this.ScrollRect.content).GetComponent<CampingIncenseListItem>();
      listItem.Screen = this;
      listItem.SetIncense(incense);
      listItem.SetIsSelected(this.Screen.IncenseSelected.Contains(incense));
      // Rows 0, 2, 4 and so on show their background, which gives stripes. The counter advances
      // only for listed incense, so skipped locked ones don't break the pattern.
      listItem.SetBGVisibility(row % 2 == 0);
      ++row;
    }
    // Mouse users get no preselected row; with a controller, the scroll rect is told to set its
    // current selection.
    if (!TioInputManager.UsingController)
      return;
    this.ScrollRect.SetCurSelection();
  }

  protected override void OnDisable()
  {
    // Rows are torn down on disable, so the list stays empty until BuildLists runs again.
    this.DestroyLists();
    base.OnDisable();
  }

  private bool HandleInput(string action, HandledInputObject inputValue)
  {
    bool handled = this.ScrollRect.HandleInput(action, inputValue);
    if (!handled)
    {
      // When AsBool is true, Confirm and MoveVert presses that the scroll rect declines are still
      // reported as handled; Cancel closes the popup but leaves handled false.
      if (action == "Confirm")
      {
        if (inputValue.AsBool)
          handled = true;
      }
      else if (action == "MoveVert")
      {
        if (inputValue.AsBool)
          handled = true;
      }
      else if (action == "Cancel" && inputValue.AsBool)
        this.OnCloseSelected();
    }
    return handled;
  }
}
