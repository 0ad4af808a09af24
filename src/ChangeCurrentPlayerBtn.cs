/*
 * Scales the button up by a tenth while the pointer is over it. On click it steps the party's
 * active character by direction, then redraws the parent Inventory screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeCurrentPlayerBtn : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public int direction = 0;

    public void OnPointerEnter(PointerEventData eventData)
    {
        GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // direction is passed through unchanged; NextCurrentActiveCharacter decides how its value
        // is used.
        PartyManager.Instance.NextCurrentActiveCharacter(direction);
        GetComponentInParent<Inventory>().ReloadInventoryScreen();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1f);
    }
}
