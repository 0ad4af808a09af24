/*
 * Steps through a list of strings with left and right arrows, either wrapping at the ends or
 * clamping, and can show a tooltip for each entry. Clicks and hold-repeats both go through
 * SetIndex and then the matching callback, which receives the resulting index. A held arrow first
 * repeats after 0.45 seconds and then every 0.1 seconds, timed in Update from the ButtonHold press
 * times.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextSelector : MonoBehaviour
{
  [SerializeField]
  private RectTransform BG;
  [SerializeField]
  private TextMeshProUGUI Text;
  [SerializeField]
  private TextMeshProUGUI Label;
  [SerializeField]
  private TextWithTooltip Tooltip;
  [SerializeField]
  private TextWithTooltip TextTooltip;
  public List<string> TextList = new List<string>();
  public List<string> ToolTipTextList = new List<string>();
  /// <summary>
  /// With null callbacks, the arrows only move the index.
  /// </summary>
  private TextSelector.OnPressCallback LeftCb;
  private TextSelector.OnPressCallback RightCb;
  private int Index;
  public Button Left;
  public Button Right;
  public ButtonHold LeftHold;
  public ButtonHold RightHold;
  public bool Wrap = true;
  /// <summary>
  /// Delay before the next hold repeat. Each press resets it to 0.45, and the first repeat drops it
  /// to 0.1.
  /// </summary>
  private float stepTime = 0.45f;

  public void Awake()
  {
    this.LeftHold = this.Left.GetComponent<ButtonHold>();
    this.RightHold = this.Right.GetComponent<ButtonHold>();
    // Both hold callbacks are wired only when the left arrow has a ButtonHold.
    if (!((Object) this.LeftHold != (Object) null))
      return;
    this.LeftHold.PressCb = new ButtonHold.OnPressCb(this.OnLeftPress);
    this.RightHold.PressCb = new ButtonHold.OnPressCb(this.OnRightPress);
  }

  public int GetIndex() => this.Index;

  public void SetLabel(string label) => this.Label.SetText(label);

  public void SetLeft(float x)
  {
    Utility.RectSetLeft(this.BG, x);
    Utility.RectSetLeft(this.BG, x);
    Utility.RectSetLeft(this.Text.rectTransform, x);
    (this.Left.transform as RectTransform).anchoredPosition = new Vector2(x, 0.0f);
  }

  public void SetEnabled(bool enabled)
  {
    this.Left.interactable = enabled;
    this.Right.interactable = enabled;
    if (enabled)
    {
      this.Label.color = Utility.HexToColor(14736330U);
      this.Text.color = Utility.HexToColor(10458499U);
    }
    else
    {
      this.Label.color = Color.gray;
      this.Text.color = Color.gray;
    }
  }

  public void SetLeftArrowEnabled(bool enabled) => this.Left.interactable = enabled;

  public void SetRightArrowEnabled(bool enabled) => this.Right.interactable = enabled;

  /// <summary>
  /// A list whose arrows call back nothing.
  /// </summary>
  public void SetTextList(List<string> list) => this.SetTextList(list, (TextSelector.OnPressCallback) null, (TextSelector.OnPressCallback) null);

  public void SetTextList(
    List<string> list,
    TextSelector.OnPressCallback leftCb,
    TextSelector.OnPressCallback rightCb)
  {
    // The list is kept by reference, so later edits to the caller's list show up on the next
    // SetIndex.
    this.TextList = list;
    this.SetIndex(0);
    this.LeftCb = leftCb;
    this.RightCb = rightCb;
  }

  public void SetTextTooltips(List<string> tooltips) => this.ToolTipTextList = tooltips;

  public void SetLabelTooltip(string text) => this.Tooltip.SetTooltip(text);

  public void SetIndex(int index)
  {
    // An empty list shows a placeholder and greys out the control with both arrows off.
    if (this.TextList.Count == 0)
    {
      this.Text.SetText("---");
      if ((Object) this.TextTooltip != (Object) null)
        this.TextTooltip.SetTooltip("");
      this.SetEnabled(false);
    }
    else
    {
      // A single entry also disables the arrows, since there is nothing to step to.
      if (this.TextList.Count == 1)
        this.SetEnabled(false);
      else
        this.SetEnabled(true);
      if (this.Wrap)
      {
        // Wrap example with 3 entries: index -1 becomes 2, and index 3 becomes 0.
        this.Index = index;
        if (this.Index < 0)
          this.Index = this.TextList.Count - 1;
        else if (this.Index >= this.TextList.Count)
          this.Index = 0;
      }
      else
        this.Index = Mathf.Min(this.TextList.Count - 1, Mathf.Max(0, index));
      this.Text.SetText(this.TextList[this.Index]);
      if (!((Object) this.TextTooltip != (Object) null))
        return;
      // The tooltip list may be shorter than the text list; entries past its end get an empty
      // tooltip.
      if (this.Index < this.ToolTipTextList.Count)
        this.TextTooltip.SetTooltip(this.ToolTipTextList[this.Index]);
      else
        this.TextTooltip.SetTooltip("");
    }
  }

  public void OnLeftPress()
  {
    this.stepTime = 0.45f;
    FModSounds.Instance.PlayOneShot(FModEvents.Toggle);
    this.LeftCBDone();
  }

  private void LeftCBDone()
  {
    // The callback gets the index after wrapping or clamping, so with Wrap off, a left press at 0
    // still fires with 0.
    this.SetIndex(this.Index - 1);
    if (this.LeftCb == null)
      return;
    this.LeftCb(this.Index);
  }

  public void OnRightPress()
  {
    this.stepTime = 0.45f;
    FModSounds.Instance.PlayOneShot(FModEvents.Toggle);
    this.RightCBDone();
  }

  private void RightCBDone()
  {
    this.SetIndex(this.Index + 1);
    if (this.RightCb == null)
      return;
    this.RightCb(this.Index);
  }

  public void Update()
  {
    if (!((Object) this.RightHold != (Object) null))
      return;
    // Right takes priority; the left arrow repeats only when right is not held.
    if (this.RightHold.ButtonPressed)
    {
      // Each repeat moves PressTime to now, so the next repeat is measured from the previous one
      // rather than from the first press.
      if ((double) Time.time - (double) this.RightHold.PressTime <= (double) this.stepTime)
        return;
      this.stepTime = 0.1f;
      this.RightHold.PressTime = Time.time;
      this.RightCBDone();
    }
    else
    {
      if (!this.LeftHold.ButtonPressed || (double) Time.time - (double) this.LeftHold.PressTime <= (double) this.stepTime)
        return;
      this.stepTime = 0.1f;
      this.LeftHold.PressTime = Time.time;
      this.LeftCBDone();
    }
  }

  public delegate void OnPressCallback(int newIndex);
}
