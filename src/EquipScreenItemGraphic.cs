/*
 * Specializes the inventory slot for an equipment screen by reporting selection, hover and repair
 * to the IEquipmentItemSelectable Screen, while the base class still handles tooltips. Pointer
 * enter reports MouseOver and then turns the highlight on. Pointer exit lets the base class remove
 * tooltips before reporting MouseExit and clearing the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;

public class EquipScreenItemGraphic : InvItemGraphic, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public IEquipmentItemSelectable Screen;
    public bool IsCurEquipment;
    public GameObject FocusFrameHighlight;
    public bool EnableSelection = true;

    public override void Awake ()
    {
        base.Awake ();

        if (this.FocusFrameHighlight != null)
            SetFocusFrameHighlight (false);
    }

    public override void OnRepair ()
    {
        // Replaces the merchant-only repair of the base class, so Screen must be assigned before
        // the repair button is pressed.
        this.Screen.RepairItem (this.item); 
    }

    public void SetRayTargetOnOrOff(bool isOn)
    {
        // Needs a CanvasGroup on the same object; turning it off lets clicks pass through to what
        // lies beneath.
        this.GetComponent<CanvasGroup>().blocksRaycasts = isOn;
    }

    public override void SetItem (Item it)
    {
        base.SetItem (it);
    }

    public void SetFocusFrameHighlight (bool on)
    {
        if (FocusFrameHighlight != null)
            FocusFrameHighlight.SetActive (on);
    }

    public override void OnSelect (PointerEventData eventData)
    {
        if (this.item != null && EnableSelection && this.Screen != null)
        {
            // The second argument is true for an inventory item and false for the currently
            // equipped one.
            this.Screen.ItemSelected (this.item, !this.IsCurEquipment, eventData);
        }

        base.OnSelect (eventData);
    }

    public override void SetHighlight (bool visible = true)
    {
        base.SetHighlight (visible);

        if (this.item != null && this.Screen != null)
        {
            if (visible)
            {
                this.Screen.MouseOver (item);
            }
        }
    }

    public override void OnPointerEnter (PointerEventData eventData)
    {
        if (this.item != null && this.Screen != null)
        {
            this.Screen.MouseOver (item);
        }

        SetHighlight (true);
        base.OnPointerEnter (eventData);
    }

    public override void OnPointerExit (PointerEventData eventData)
    {
        base.OnPointerExit (eventData);
        if (item != null && this.Screen != null)
        {
            this.Screen.MouseExit (item);
        }

        SetHighlight (false);
    }
}
