using UnityEngine;

/// <summary>
/// A side of the fight, a child of the grid's PlayersParent: number 0 is the good guys, 1 the
/// enemies. This base is the human side: on its turn the character is selected, so its movement
/// range and basic-attack targets show and the skill bar waits for the player. The AI players
/// override Play.
/// </summary>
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
