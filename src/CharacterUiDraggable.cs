using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A character portrait that can be dragged (onto a party slot, a job ...). Dragging it tells the
/// screens through EventManager when the drag starts and ends.
/// </summary>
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
