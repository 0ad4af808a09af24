/*
 * Extends ScrollRect with pad and keyboard navigation over a grid of GridListItem rows found under
 * its content. HandleInput maps move, confirm and scroll actions onto ChangeGridFocus, SelectItem
 * and the vertical scroll. Every focus change goes through SetCurHighlight, which unhighlights the
 * old item, scrolls the new one into view and calls FocusChangeCallback. Highlight and selection
 * are tracked apart: SetCurSelection(item) marks the chosen row, while SetCurSelection() moves the
 * highlight back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TioScrollRect : ScrollRect
{
	public int GridColumns = 1;

	public GridListItem.OnItemHighlighted FocusChangeCallback;

	public GridListItem CurrentHighlight { get; private set; }
	public GridListItem CurrentSelection { get; private set; }
	Vector2 FocusPosition;

	public List<GridListItem> GetItems()
	{
		List<GridListItem> items = new List<GridListItem>();
		if (content == null)
		{
			return items;
		}
		// Only active children with a GridListItem count, so hidden rows are skipped by navigation
		// and by the indices it uses.
		foreach (Transform child in content)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			GridListItem item = child.GetComponent<GridListItem>();
			if (item != null)
			{
				items.Add(item);
			}
		}
		return items;
	}

	public bool HandleInput(string action, HandledInputObject inputValue)
	{
		switch (action)
		{
			case "Move":
			case "MoveAlt":
			case "MoveVert":
			case "MoveHoriz":
				{
					Vector2 dir = inputValue.AsVector2;
					if (dir == Vector2.zero || GetItems().Count == 0)
					{
						return false;
					}
					// Up on the input is one row back in the list.
					ChangeGridFocus(new Vector2(Mathf.Sign(dir.x) * (dir.x != 0 ? 1 : 0), -Mathf.Sign(dir.y) * (dir.y != 0 ? 1 : 0)));
					return true;
				}
			case "Confirm":
				if (inputValue.AsBool && CurrentHighlight != null)
				{
					SelectItem();
					return true;
				}
				return false;
			case "ScrollListVert":
			case "ScrollWheel":
				{
					float y = inputValue.AsVector2.y;
					if (y == 0f)
					{
						return false;
					}
					// Each wheel step moves a tenth of the scroll range, whatever the content's
					// size, clamped to the ends.
					verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition + Mathf.Sign(y) * 0.1f);
					return true;
				}
		}
		return false;
	}

	public void ChangeGridFocus(Vector2 direction)
	{
		List<GridListItem> items = GetItems();
		if (items.Count == 0)
		{
			return;
		}
		// With no highlight, or one no longer in the list, the first move just highlights the
		// first item.
		int index = CurrentHighlight != null ? items.IndexOf(CurrentHighlight) : -1;
		if (index < 0)
		{
			SetCurHighlight(items[0]);
			return;
		}
		int columns = Mathf.Max(1, GridColumns);
		int col = index % columns + (int)direction.x;
		int row = index / columns + (int)direction.y;
		// Moving sideways past the grid's edge keeps the current column rather than wrapping.
		if (col < 0 || col >= columns)
		{
			col = index % columns;
		}
		// Example: 7 items in 3 columns, highlight at index 5 (row 1, col 2), moving down gives
		// row 2 and index 8. The last row is (7-1)/3 = 2, so the row stays 2, and index 8 is then
		// clamped to 6, the last item.
		int next = Mathf.Clamp(row, 0, (items.Count - 1) / columns) * columns + col;
		next = Mathf.Clamp(next, 0, items.Count - 1);
		SetCurHighlight(items[next]);
	}

	public void SetCurHighlight(GridListItem item)
	{
		// Re-highlighting the same item does nothing, so the callback does not fire again.
		if (CurrentHighlight == item)
		{
			return;
		}
		if (CurrentHighlight != null)
		{
			CurrentHighlight.SetHighlight(false);
		}
		CurrentHighlight = item;
		if (item != null)
		{
			item.SetHighlight(true);
			if (item.RT != null)
			{
				FocusOnPosition(item.RT.localPosition);
			}
		}
		if (FocusChangeCallback != null)
		{
			FocusChangeCallback(item);
		}
	}

	public void SetCurSelection()
	{
		List<GridListItem> items = GetItems();
		if (items.Count == 0)
		{
			SetCurHighlight(null);
			return;
		}
		// Falls back to the first item when nothing is selected or the selection has left the
		// list.
		SetCurHighlight(CurrentSelection != null && items.Contains(CurrentSelection) ? CurrentSelection : items[0]);
	}

	public void SetCurSelection(GridListItem item)
	{
		if (CurrentSelection != null && CurrentSelection != item)
		{
			CurrentSelection.SetCurSelection(false);
		}
		CurrentSelection = item;
		if (item != null)
		{
			item.SetCurSelection(true);
		}
	}

	public void SelectItem()
	{
		// A focus put on a list being rebuilt can land on a row that has gone since (rows are destroyed at the end of
		// the frame): it moves to the row now at that place.
		if (CurrentHighlight == null)
		{
			FocusBasedOnPosition(FocusPosition);
		}
		if (CurrentHighlight != null)
		{
			CurrentHighlight.OnSelect(null);
		}
	}

	public Vector2 GetFocusPosition()
	{
		if (CurrentHighlight == null || CurrentHighlight.RT == null)
		{
			return Vector2.zero;
		}
		return CurrentHighlight.RT.localPosition;
	}

	public void FocusBasedOnPosition(Vector2 position)
	{
		// Stores the position so SelectItem can retry the same spot later.
		FocusPosition = position;
		List<GridListItem> items = GetItems();
		GridListItem best = null;
		float bestDist = float.MaxValue;
		foreach (GridListItem item in items)
		{
			Vector2 p = item.RT != null ? (Vector2)item.RT.localPosition : Vector2.zero;
			// Squared distance is enough to compare, and ties keep the earlier child. Items
			// without a RectTransform count as at the origin.
			float d = (p - position).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = item;
			}
		}
		SetCurHighlight(best);
	}

	/// <summary>
	/// Scrolls vertically so that the position (in the content's space, growing downwards as
	/// negative y) is in view.
	/// </summary>
	public void FocusOnPosition(Vector2 position)
	{
		if (content == null || viewport == null)
		{
			return;
		}
		float contentHeight = content.rect.height;
		float viewHeight = viewport.rect.height;
		float scrollable = contentHeight - viewHeight;
		if (scrollable <= 0f)
		{
			return;
		}
		// Example: content 1000 high and view 400 leave 600 scrollable. An item at y -700 is 700
		// from the top, giving an offset of 700-200 = 500, so the position becomes 1 - 500/600 ≈
		// 0.17, putting the item mid-view.
		float fromTop = Mathf.Clamp(-position.y, 0f, contentHeight);
		float offset = Mathf.Clamp(fromTop - viewHeight * 0.5f, 0f, scrollable);
		verticalNormalizedPosition = 1f - offset / scrollable;
	}
}
