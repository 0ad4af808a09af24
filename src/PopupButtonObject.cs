/*
 * A clickable popup button that plays FMOD sounds on hover and click, highlights its label while
 * the pointer is over it, and runs callbacks given by its popup. On hover it also tells its owning
 * GenPop which choice index is current.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class PopupButtonObject : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    private TextMeshProUGUI mText;
    private PopupManager.PopupButtonCallback mCallback;
    private PopupManager.PopupButtonCallback mHoverCallback;
    /// <summary>
    /// Replaced in Awake with the label's actual colour, so OnPointerExit restores whatever colour
    /// the prefab gave the text.
    /// </summary>
    private Color mDefaultColor = new Color(1f, 1f, 1f);
    private Color mHighlightColor = Utility.HexToColor(0x80a170);

    /// <summary>
    /// FModEvents.Count works as a "no sound" value: each sound is played only when its event
    /// differs from Count.
    /// </summary>
    public FModEvents MouseOverSound = FModEvents.MouseOverButton;
    public FModEvents MouseClickSound = FModEvents.ClickButton;
    
    public GenPop Popup;
    public int Index;

    /// <summary>
    /// Resets both sounds to their defaults, which overrides any values set in the inspector. It
    /// also caches the child label, which SetText and the hover handlers need.
    /// </summary>
    public void Awake()
    {
        MouseOverSound = FModEvents.MouseOverButton;
        MouseClickSound = FModEvents.ClickButton;
        mText = GetComponentInChildren<TextMeshProUGUI>();
        mDefaultColor = mText.color;
    }

    public void SetText(string txt)
    {
        mText.SetText(txt);
    }

    public void SetCallback(PopupManager.PopupButtonCallback cb)
    {
        mCallback = cb;
    }
    public void SetHoverCallback(PopupManager.PopupButtonCallback cb)
    {
        mHoverCallback = cb;
    }

    /// <summary>
    /// The callback is cleared before the object is destroyed, so a click arriving in the same
    /// frame cannot run it.
    /// </summary>
    public void Shutdown()
    {
        mCallback = null;
        Destroy(gameObject);
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // The click sound plays only when a callback is set, so a button with no action stays
        // silent.
        if(MouseClickSound != FModEvents.Count && mCallback != null)
            FModSounds.Instance.PlayOneShot(MouseClickSound);
        if (mCallback != null)
            mCallback();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MouseOverSound != FModEvents.Count)
            FModSounds.Instance.PlayOneShot(MouseOverSound);
        mText.color = mHighlightColor;

        // Hovering a button selects its Index as the popup's current choice.
        if (Popup != null)
            Popup.CurChoice = Index;

        if (mHoverCallback != null)
            mHoverCallback();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mText.color = mDefaultColor;
    }
}
