/*
 * One side in combat. On its turn it gives the grid a unit-selected state for the acting
 * character's stage object, and does nothing if the character has none.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public int PlayerNumber;

	public virtual void Play(CellGrid cellGrid, BaseClass character)
	{
		if (character == null || character.StageObject == null)
		{
			return;
		}
		cellGrid.CellGridState = new CellGridStateUnitSelected(cellGrid, character.StageObject);
	}
}
