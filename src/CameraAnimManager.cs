/*
 * Drives the camera in LateUpdate from three sources: a queue of focus moves, a followed object,
 * and a shake offset. A queued focus tweens the camera to a point with a sine ease and then holds
 * it there. A queued entry without a position only changes the followed object. Following applies
 * only while no focus is active. CameraPosition reads and writes the resting position with the
 * shake kept apart. The orthographic size is set each frame from the full-screen size and both
 * zoom factors.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraAnimManager : MonoBehaviour
{
	public static bool FOLLOW_ENABLE = true;

	private static CameraAnimManager _instance;

	public static CameraAnimManager Instance
	{
		get
		{
			// The instance is found lazily, so Instance works before Awake has run; it is null
			// when no such object exists.
			if (_instance == null)
			{
				_instance = FindObjectOfType<CameraAnimManager>();
			}
			return _instance;
		}
	}

	public static Camera GetCamera()
	{
		if (Instance != null)
		{
			Camera cam = Instance.GetComponent<Camera>();
			if (cam != null)
			{
				return cam;
			}
		}
		return Camera.main;
	}

	private class CameraFocus
	{
		/// <summary>
		/// When HasPosition is false, the entry only makes FollowAfter the followed object once it
		/// reaches the front of the queue.
		/// </summary>
		public bool HasPosition;
		public Vector3 Position;
		public float MoveTime;
		public float HoldTime;
		public Component FollowAfter;
	}

	private readonly Queue<CameraFocus> mFocusQueue = new Queue<CameraFocus>();
	private CameraFocus mCurrentFocus;
	private TinyTween.Vector3Tween mFocusTween;
	private float mHoldLeft;

	private Component mFollow;

	private Vector3 mShakeOffset = Vector3.zero;
	private float mShakeStrength;
	private float mShakeTime;
	private float mShakeDuration;

	/// <summary>
	/// Multiplies the view size (1 = normal).
	/// </summary>
	public float CameraZoomLevel = 1f;

	/// <summary>
	/// While set, the camera's size is kept at the full-screen size times the zoom; code that
	/// animates the size itself clears it for the time being.
	/// </summary>
	public bool ForceOrthoSize = true;

	private CameraEffects mEffects;

	public CameraEffects Effects
	{
		get
		{
			if (mEffects == null)
			{
				mEffects = GetComponent<CameraEffects>();
				if (mEffects == null)
				{
					mEffects = gameObject.AddComponent<CameraEffects>();
				}
			}
			return mEffects;
		}
	}

	/// <summary>
	/// A zoom-in effect has the camera, so combat waits and hides its hit details.
	/// </summary>
	public bool EffectsZoomOverride
	{
		get { return Effects.IsZoomedIn || (Effects.IsZooming && Effects.CurrentZoom < 1f); }
	}

	private Transform CameraTransform
	{
		get
		{
			Camera cam = GetCamera();
			return cam != null ? cam.transform : transform;
		}
	}

	public void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public Vector3 CameraPosition
	{
		// Subtracting the shake gives the resting position. The setter keeps the camera's z and
		// adds the current shake back, so callers neither see nor cancel the shake.
		get { return CameraTransform.position - mShakeOffset; }
		set
		{
			Transform t = CameraTransform;
			t.position = new Vector3(value.x, value.y, t.position.z) + mShakeOffset;
		}
	}

	public void AddCameraFocus(Vector3 position, float moveTime, float holdTime = 0f)
	{
		CameraFocus f = new CameraFocus();
		f.HasPosition = true;
		f.Position = position;
		f.MoveTime = moveTime;
		f.HoldTime = holdTime;
		mFocusQueue.Enqueue(f);
	}

	public void AddQueueEmptyFocus(Component followAfter)
	{
		CameraFocus f = new CameraFocus();
		f.HasPosition = false;
		f.FollowAfter = followAfter;
		mFocusQueue.Enqueue(f);
	}

	public void FollowObject(Component target)
	{
		mFollow = target;
	}

	public void ClearPlayer()
	{
		mFollow = null;
	}

	public void ForceCameraPositionImmediately(Vector3 position)
	{
		// Clears queued and current focus moves, including pending follow changes, and then places
		// the camera at once.
		mFocusQueue.Clear();
		mCurrentFocus = null;
		mFocusTween = null;
		CameraPosition = position;
	}

	public void AddCameraShake(Vector3 position, float strength, float duration)
	{
		if (!GlobalPrefabs.Instance.SystemOptions.ScreenShake || duration <= 0f)
		{
			return;
		}
		// A new shake keeps the larger of its strength and what is left of the running shake:
		// strength 2 halfway through leaves 1, so a new strength of 0.5 continues at 1. The Max
		// guards the division before any shake has been set.
		mShakeStrength = Mathf.Max(mShakeStrength * (1f - mShakeTime / Mathf.Max(mShakeDuration, 0.0001f)), strength);
		mShakeDuration = duration;
		mShakeTime = 0f;
	}

	public bool IsCombatCameraAnimating
	{
		get { return mCurrentFocus != null || mFocusQueue.Count > 0; }
	}

	public bool IsCameraFocusingOnSpot()
	{
		return mCurrentFocus != null && mCurrentFocus.HasPosition;
	}

	public bool GetIsAnimating()
	{
		return IsCombatCameraAnimating || Effects.IsZooming;
	}

	public void LateUpdate()
	{
		UpdateFocus();

		if (mCurrentFocus == null && FOLLOW_ENABLE && mFollow != null)
		{
			CameraPosition = mFollow.transform.position;
		}

		UpdateShake();

		if (ForceOrthoSize && Loader.Instance != null)
		{
			Camera cam = GetCamera();
			if (cam != null)
			{
				// Example: a full-screen size of 5, zoom level 1 and an effects zoom of 0.75 give
				// a size of 3.75.
				cam.orthographicSize = Loader.Instance.GetFullScreenOrthoSize() * CameraZoomLevel * Effects.CurrentZoom;
			}
		}
	}

	private void UpdateFocus()
	{
		if (mCurrentFocus == null)
		{
			if (mFocusQueue.Count == 0)
			{
				return;
			}
			mCurrentFocus = mFocusQueue.Dequeue();
			if (!mCurrentFocus.HasPosition)
			{
				mFollow = mCurrentFocus.FollowAfter;
				mCurrentFocus = null;
				return;
			}
			mFocusTween = new TinyTween.Vector3Tween();
			// The target keeps the camera's z so only x and y tween; the minimum duration avoids a
			// zero-length tween.
			mFocusTween.Start(CameraPosition, new Vector3(mCurrentFocus.Position.x, mCurrentFocus.Position.y, CameraTransform.position.z), Mathf.Max(mCurrentFocus.MoveTime, 0.0001f), TinyTween.ScaleFuncs.SineEaseInOut);
			mHoldLeft = mCurrentFocus.HoldTime;
		}

		if (mFocusTween != null)
		{
			mFocusTween.Update(Time.deltaTime);
			CameraPosition = mFocusTween.CurrentValue;
			if (mFocusTween.State != TinyTween.TweenState.Running)
			{
				// The hold counts down on later frames. With a HoldTime of 0, the focus ends on
				// the next frame.
				CameraPosition = mFocusTween.EndValue;
				mFocusTween = null;
			}
			return;
		}

		mHoldLeft -= Time.deltaTime;
		if (mHoldLeft <= 0f)
		{
			mCurrentFocus = null;
		}
	}

	private void UpdateShake()
	{
		Transform t = CameraTransform;
		// The last frame's offset is removed first so shakes don't add up. The shake then fades
		// linearly from full strength to zero over its duration.
		Vector3 rest = t.position - mShakeOffset;
		mShakeOffset = Vector3.zero;
		if (mShakeTime < mShakeDuration)
		{
			mShakeTime += Time.deltaTime;
			float left = 1f - Mathf.Clamp01(mShakeTime / mShakeDuration);
			Vector2 r = Random.insideUnitCircle * mShakeStrength * left;
			mShakeOffset = new Vector3(r.x, r.y, 0f);
		}
		t.position = rest + mShakeOffset;
	}
}
