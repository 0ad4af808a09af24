/*
 * Shows an input hint: the controller icon for a named input action, or the keyboard binding as
 * fallback text, beside a label, and then lays both out by alignment. Pointer events go through
 * the virtual mouse logic methods, which raise hint interaction events for listeners. While
 * enabled, it listens for rebind completion and repeats SetHint with the stored input, text and
 * alignment, so SetHint must have run first.
 */
using TMPro;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class UiHintObject : 
  MonoBehaviour, 
  IPointerClickHandler,
  IPointerEnterHandler,
  IPointerExitHandler
{
  [HideInInspector]
  public InputAction Action;
  public string Input;
  [SerializeField]
  public Image Image;
  [SerializeField]
  public TextMeshProUGUI Fallback;
  private string TextDisplay;
  private TextAlignment Alignment;
  public bool AnimateHighlight = false;

  public void OnPointerClick(PointerEventData eventData)
  {
    this.MouseClickLogic();
  }

  public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
  {
    this.MouseOverLogic();
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    this.MouseExitLogic();
  }

  public void OnEnable()
  {
    // Removing a new delegate for the same method and target unsubscribes this one, because
    // delegates compare by target and method.
    TioInputManager.rebindComplete += new Action(this.UpdateUI);
  }

  public void OnDisable()
  {
    TioInputManager.rebindComplete -= new Action(this.UpdateUI);
  }

  void UpdateUI()
  {
    this.SetHint(this.Input, this.TextDisplay, this.Alignment);
  }

  public virtual void MouseClickLogic()
  {
    EventManager.Instance.TriggerHintObjectInteractionClick(this);
  }

  public virtual void MouseOverLogic()
  {
    EventManager.Instance.TriggerHintObjectInteractionHoverOver(this);
  }

  public virtual void MouseExitLogic()
  {
    EventManager.Instance.TriggerOnHintObjectInteractionHoverExit(this);
  }

  public virtual void SetHint(string input, string text, TextAlignment alignment = TextAlignment.Left)
  {
    this.Action = TioInputManager.InputActions.asset.FindAction(input);
    this.Input = input;
    this.TextDisplay = text;
    this.Alignment = alignment;

    Sprite icon = TioInputManager.Instance.GetControllerIcon(this.Action);

    if (icon == null)
    {
      this.Image.enabled = false;
      if (this.Fallback != null)
      {
        this.Fallback.gameObject.SetActive(true);
        // InputBinding is a struct, so when no keyboard binding exists, FirstOrDefault yields a
        // default value whose action is null.
        var match = this.Action.bindings.FirstOrDefault(d => d.effectivePath.Contains("Keyboard"));
        if (match.action != null)
        {
          this.Fallback.SetText(match.ToDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions));
        }
        else
        {
          // With neither an icon nor a keyboard binding, the hint removes itself and skips the
          // label layout.
          Destroy(this.gameObject);
          return;
        }
      }
    }
    else
    {
      if(this.Fallback != null)
      {
        this.Fallback.gameObject.SetActive(false);
      }

      Image image = this.Image;
      image.overrideSprite = icon;
      // SetNativeSize sizes the image to the sprite, and the layout below reads that size.
      image.SetNativeSize();
    }

    TextMeshProUGUI label = this.GetComponentInChildren<TextMeshProUGUI>();
    label.SetText(text);
    // Refreshes the text mesh so that preferredWidth matches the new text before layout.
    label.ForceMeshUpdate();
    this.UpdateTextPosition(alignment);
  }

  protected virtual void UpdateTextPosition(TextAlignment alignment)
  {
    TextMeshProUGUI label = this.GetComponentInChildren<TextMeshProUGUI>();
    Image image = this.Image;
    switch (alignment)
    {
      case TextAlignment.Left:
        // Example: an icon 32 wide and a label 80 wide give label x 38 and element width 128.
        label.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Round(image.preferredWidth + 6f), 0.0f);
        this.GetComponent<LayoutElement>().preferredWidth = Mathf.Round(label.preferredWidth + label.GetComponent<RectTransform>().anchoredPosition.x + 10f);
        break;
      case TextAlignment.Right:
        RectTransform rightIconRect = image.GetComponent<RectTransform>();
        // Places the icon left of the right-aligned label; a label of 80 and an icon of 32 give x
        // -127.
        rightIconRect.anchoredPosition = new Vector2(Mathf.Round((-label.preferredWidth - 15f - rightIconRect.sizeDelta.x)), 0.0f);
        label.alignment = TextAlignmentOptions.Right;
        label.rectTransform.pivot = new Vector2(1f, 1f);
        label.rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
        break;
      case TextAlignment.Center:
        RectTransform centerIconRect = image.GetComponent<RectTransform>();
        // For a centered label of 80 and an icon of 32, half the label plus 5 plus the icon gives
        // x -77.
        centerIconRect.anchoredPosition = new Vector2(Mathf.Round((-label.preferredWidth * 0.5f - 5f - centerIconRect.sizeDelta.x)), 0.0f);
        label.alignment = TextAlignmentOptions.Center;
        label.rectTransform.pivot = new Vector2(0.5f, 1f);
        label.rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
        break;
    }
  }
}
