using UnityEngine;

/// <summary>
/// The half-cover marker shown on a target cell whose line of sight is partly blocked; Cell is
/// the cell it marks.
/// </summary>
public class PartialLoSBlockedCell : MonoBehaviour
{
	public Cell Cell;
}
