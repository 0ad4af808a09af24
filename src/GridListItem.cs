/*
 * Base list entry that shows a highlight and a selected background, passes pointer hover and click
 * to optional callbacks, and reports itself to the nearest TioScrollRect ancestor so the scroll
 * list can track highlight, selection and scrolling. Subclasses override SetHighlight and OnSelect
 * to add their own behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GridListItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public OnItemSelected SelectedCallback;
    public OnItemHighlighted HighlightedCallback;
    
    [SerializeField] protected GameObject HighlightBG;
    [SerializeField] protected GameObject SelectedBG;

    public delegate void OnItemSelected(GridListItem element, PointerEventData eventData);
    public delegate void OnItemHighlighted(GridListItem element);

    public RectTransform RT;
    public TioScrollRect TioSR;
    private bool IsButton;
    public bool ShowSelectionBG = true;

    public virtual void Awake()
    {
        // A Unity object converts to true when the Button component exists.
        IsButton = GetComponent<Button>();

        //determine if we're a child of a scroll list
        var parent = transform.parent;
        if (parent != null)
        {
            // Checks the parent and at most four further ancestors, five transforms in all,
            // stopping early at the scene root.
            for (var i = 0; i < 5; i++)
            {
                TioSR = parent.GetComponent<TioScrollRect>();
                if (TioSR != null)
                {
                    break;
                }
                if (parent.parent != null)
                {
                    parent = parent.parent;
                }
                else break;
            }
        }

        if (SelectedBG != null)
        {
            // Hidden directly so it starts off even when ShowSelectionBG stops SetCurSelection
            // from touching it.
            SelectedBG.gameObject.SetActive(false);
        }
        RT = GetComponent<RectTransform>();
        SetHighlight(false);
        SetCurSelection(false);
    }

    /// <summary>
    /// Highlights the item.
    /// </summary>
    public void SetHighlight()
    {
        SetHighlight(true);
    }

    public virtual void SetHighlight(bool visible)
    {
        SetHighlight(visible, false);
    }

    public virtual void SetHighlight(bool visible, bool updateFocusPos)
    {
        if (IsButton)
        {
            if (visible)
            {
                // Simulating pointer enter and exit makes the Button show its own highlight state
                // even when no pointer is involved.
                GetComponent<Button>().OnPointerEnter(null);
            }
            else
            {
                GetComponent<Button>().OnPointerExit(null);
            }
        }
        if (HighlightBG != null)
        {
            HighlightBG.SetActive(visible);
            if (visible)
            {
                // The highlight callback fires only when a HighlightBG is assigned.
                if (HighlightedCallback != null)
                {
                    HighlightedCallback(this);
                }
            }
        }

        if (updateFocusPos && visible)
        {
            if (TioSR != null)
            {
                // Scrolls the owning list to this item's local position; hover passes false, so
                // hovering never scrolls.
                TioSR.FocusOnPosition(RT.localPosition);
            }
        }
    }

    public bool IsHighlighted
    {
        get
        {
            // Requires HighlightBG to be assigned; unlike SetHighlight there is no null check.
            return HighlightBG.gameObject.activeSelf;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        OnSelect(eventData);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.UiHover);
        if (TioSR != null)
        {
            // The scroll rect is told which item is highlighted before this item shows its
            // highlight.
            TioSR.SetCurHighlight(this);
        }
        SetHighlight(true, false);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        SetHighlight(false, false);
    }

    public void SetCurSelection(bool vis)
    {
        if (SelectedBG != null && ShowSelectionBG)
        {
            SelectedBG.SetActive(vis);
        }
    }

    public virtual void OnSelect(PointerEventData eventData)
    {
        if (SelectedCallback != null)
        {
            // The owner's callback runs before the scroll rect records the selection, so
            // subclasses that call base.OnSelect first see any state the callback changed.
            SelectedCallback(this, eventData);
        }
        if (TioSR != null)
        {
            TioSR.SetCurSelection(this);
        }
    }
}
