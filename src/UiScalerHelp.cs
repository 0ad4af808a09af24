/*
 * Sets the canvas to scale with screen size and picks 1920 by 1080 as reference, or 1280 by 720
 * when the screen is narrow and ForceTo1080p is off, e.g. width 1366.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
[ExecuteInEditMode]
internal class UiScalerHelp : MonoBehaviour
{
	[SerializeField]
	private bool ForceTo1080p = true;

	private CanvasScaler Scaler;

	public int CurResW;

	public int CurResH;

	public void Awake()
	{
		Scaler = GetComponent<CanvasScaler>();
		Scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		if (Screen.width < 1500 && !ForceTo1080p)
		{
			Scaler.referenceResolution = new Vector2(1280f, 720f);
		}
		else
		{
			Scaler.referenceResolution = new Vector2(1920f, 1080f);
		}
		CurResW = Screen.width;
		CurResH = Screen.height;
	}

	public void Update()
	{
		// Re-picks the reference only when the screen size changes, also in edit mode.
		if (Screen.width != CurResW || Screen.height != CurResH)
		{
			if (Screen.width < 1580 && !ForceTo1080p)
			{
				Scaler.referenceResolution = new Vector2(1280f, 720f);
			}
			else
			{
				Scaler.referenceResolution = new Vector2(1920f, 1080f);
			}
			CurResW = Screen.width;
			CurResH = Screen.height;
		}
	}
}
