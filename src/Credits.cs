using UnityEngine;

/// <summary>
/// The credits screen. Shown over a running game, it hides the scene's main UI canvas while it is
/// up and brings it back when it goes away.
/// </summary>
public class Credits : MonoBehaviour
{
	private GameObject mHiddenCanvas;

	/// <summary>
	/// Hides the main canvas (the one tagged "Canvas"), unless the credits sit on it themselves.
	/// </summary>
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
