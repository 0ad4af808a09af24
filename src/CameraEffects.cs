/*
 * Tweens a zoom factor that CameraAnimManager multiplies into the camera size. ZoomIn also slides
 * the camera toward a focus point in step with the zoom's easing, while ZoomOut returns the factor
 * to 1 without moving the camera. Update advances the tween each frame once any delay has run out.
 * The timed DoBlur waits the given seconds, optionally undoes the blur, and then calls back.
 */
using UnityEngine;

/// <summary>
/// The zoom sets the zoom factor that CameraAnimManager applies to the camera (1 = normal view, smaller = closer).
/// </summary>
public class CameraEffects : MonoBehaviour
{
	public enum TiltShiftType
	{
		Combat,
		ScriptedEvent
	}

	public const float DEFAULT_ZOOM_IN = 0.75f;

	public float CurrentZoom { get; private set; } = 1f;
	public bool IsZooming { get; private set; }

	public bool IsZoomedIn
	{
		get { return CurrentZoom < 1f; }
	}

	private TinyTween.FloatTween mZoomTween;
	private TinyTween.ScaleFunc mZoomFunc;
	private float mZoomDelay;
	private bool mMoveToFocus;
	private Vector3 mFocusStart;
	private Vector3 mFocus;

	public void ZoomIn(float time, TinyTween.ScaleFunc scaleFunc, Vector3 focus, bool slightlyFaster = false, float zoomAmount = DEFAULT_ZOOM_IN)
	{
		// ZoomIn is skipped when zoom effects are off in the options; ZoomOut has no such check.
		if (GlobalPrefabs.Instance.SystemOptions.ZoomEffects == false)
		{
			return;
		}
		if (slightlyFaster)
		{
			// slightlyFaster cuts the time by a quarter, so 0.4 s becomes 0.3 s.
			time *= 0.75f;
		}
		mMoveToFocus = true;
		mFocusStart = CameraAnimManager.Instance != null ? CameraAnimManager.Instance.CameraPosition : transform.position;
		mFocus = focus;
		// The zoom starts from the current factor, so starting during another zoom does not jump.
		StartZoom(CurrentZoom, zoomAmount, time, 0f, scaleFunc);
	}

	/// <summary>
	/// Zooms back to the normal view over time seconds, after delay seconds. A startZoom of 0 or
	/// more first jumps to that zoom, so a scene can open close up and pull back.
	/// </summary>
	public void ZoomOut(float time = 0.5f, float startZoom = -1f, float delay = 0f, TinyTween.ScaleFunc scaleFunc = null, bool slightlyFaster = false)
	{
		if (slightlyFaster)
		{
			time *= 0.75f;
		}
		if (startZoom >= 0f)
		{
			CurrentZoom = startZoom;
		}
		mMoveToFocus = false;
		StartZoom(CurrentZoom, 1f, time, delay, scaleFunc ?? TinyTween.ScaleFuncs.SineEaseOut);
	}

	private void StartZoom(float from, float to, float time, float delay, TinyTween.ScaleFunc scaleFunc)
	{
		mZoomFunc = scaleFunc ?? TinyTween.ScaleFuncs.Linear;
		mZoomDelay = delay;
		// With no time and no delay, the end zoom and focus are applied at once and no tween is
		// made.
		if (time <= 0f && delay <= 0f)
		{
			mZoomTween = null;
			CurrentZoom = to;
			IsZooming = false;
			if (mMoveToFocus && CameraAnimManager.Instance != null)
			{
				CameraAnimManager.Instance.CameraPosition = mFocus;
			}
			return;
		}
		mZoomTween = new TinyTween.FloatTween();
		mZoomTween.Start(from, to, Mathf.Max(time, 0.0001f), mZoomFunc);
		IsZooming = true;
	}

	public void Update()
	{
		if (mZoomTween == null)
		{
			return;
		}
		// The tween does not advance until the delay has run out.
		if (mZoomDelay > 0f)
		{
			mZoomDelay -= Time.deltaTime;
			return;
		}
		mZoomTween.Update(Time.deltaTime);
		CurrentZoom = mZoomTween.CurrentValue;
		if (mMoveToFocus && CameraAnimManager.Instance != null)
		{
			// The slide uses the same easing as the zoom, so both finish together. With linear
			// easing, half the duration puts the camera halfway to the focus.
			float progress = mZoomTween.Duration > 0f ? Mathf.Clamp01(mZoomTween.CurrentTime / mZoomTween.Duration) : 1f;
			CameraAnimManager.Instance.CameraPosition = Vector3.Lerp(mFocusStart, mFocus, mZoomFunc(progress));
		}
		if (mZoomTween.State != TinyTween.TweenState.Running)
		{
			CurrentZoom = mZoomTween.EndValue;
			mZoomTween = null;
			IsZooming = false;
		}
	}

	public bool AreWeDoingEffect()
	{
		return mZoomTween != null;
	}

	public void TiltShiftOn(TiltShiftType type)
	{
	}

	public void TiltShiftOff()
	{
	}

	public void DoBlur()
	{
	}

	public void UnDoBlur()
	{
	}

	public void DoBlur(System.Action onDone, float duration, bool undoAfter)
	{
		DoBlur();
		StartCoroutine(_blurFor(onDone, duration, undoAfter));
	}

	private System.Collections.IEnumerator _blurFor(System.Action onDone, float duration, bool undoAfter)
	{
		yield return new WaitForSeconds(duration);
		if (undoAfter)
		{
			UnDoBlur();
		}
		if (onDone != null)
		{
			onDone();
		}
	}

	public void UpdateBloom()
	{
	}
}
