/*
 * Lets a pointer drag the parent panel across the canvas: the press records where inside the panel
 * it landed, and each drag event places the panel so that grab point stays under the cursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragInventory : MonoBehaviour, IPointerDownHandler, IDragHandler
{

    private Vector2 pointerOffset;
    private RectTransform canvasRectTransform;
    private RectTransform panelRectTransform;

    private void Awake()
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            canvasRectTransform = canvas.transform as RectTransform;
            panelRectTransform = transform.parent as RectTransform;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out pointerOffset);
    }

    public void OnDrag(PointerEventData data)
    {
        if (panelRectTransform == null)
        {
            return;
        }

        Vector2 pointerPosition;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, data.pressEventCamera, out pointerPosition))
        {

            // Example: pressing at 20,10 from the panel pivot and dragging to canvas point 100,50
            // gives a localPosition of 80,40.
            panelRectTransform.localPosition = pointerPosition - pointerOffset;
        }

    }
}
