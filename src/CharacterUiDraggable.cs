/*
 * Forwards the drag start (passing this component) and the drag end of a character portrait to
 * EventManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterUiDraggable : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	public void OnBeginDrag(PointerEventData eventData)
	{
		EventManager.Instance.TriggerDragStartCharacterPortraitUi(this);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		EventManager.Instance.TriggerDragEndCharacterPortraitUi();
	}
}
