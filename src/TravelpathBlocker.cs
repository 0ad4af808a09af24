/*
 * Hides this blocker's sprite at start, so it is invisible in play.
 */
using UnityEngine;

public class TravelpathBlocker : MonoBehaviour
{

	protected virtual void Start()
	{
		SpriteRenderer a = this.GetComponent<SpriteRenderer>();
		if (a != null)
		{
			a.enabled = false;
		}
	}
}
