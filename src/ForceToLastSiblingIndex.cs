/*
 * Each LateUpdate, while PushToLastIndex is set, moves this object to the last sibling;
 * OnlyDoItOnce clears the flag after one move.
 */
using UnityEngine;

public class ForceToLastSiblingIndex : MonoBehaviour
{
	public bool PushToLastIndex = false;
	public bool OnlyDoItOnce = false;

	public void LateUpdate()
	{
		if (!PushToLastIndex)
		{
			return;
		}
		transform.SetAsLastSibling();
		if (OnlyDoItOnce)
		{
			PushToLastIndex = false;
		}
	}
}
