/*
 * Hides the tagged main canvas while this object lives, unless this object sits under it, and
 * shows that canvas again when this object is destroyed.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
	private GameObject mHiddenCanvas;

	public void HideMainCanvas()
	{
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		if (canvas == null || transform.IsChildOf(canvas.transform))
		{
			return;
		}
		canvas.SetActive(false);
		mHiddenCanvas = canvas;
	}

	public void OnDestroy()
	{
		if (mHiddenCanvas != null)
		{
			mHiddenCanvas.SetActive(true);
			mHiddenCanvas = null;
		}
	}
}
