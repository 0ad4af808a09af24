/*
 * Ties the object it sits on to a grid cell through Cell.
 */
using UnityEngine;

public class PartialLoSBlockedCell : MonoBehaviour
{
	public Cell Cell;
}
