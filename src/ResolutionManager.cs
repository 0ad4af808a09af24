/*
 * Keeps a single ResolutionManager, creating a persistent one when the scene has none, and applies
 * a resolution chosen by index from a fixed list that GetSupportedResolutions hands out in the
 * same order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
	private static ResolutionManager _instance;

	public static ResolutionManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ResolutionManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("ResolutionManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<ResolutionManager>();
				}
			}
			return _instance;
		}
	}

	private static readonly Vector2[] OfferedResolutions = new Vector2[]
	{
		new Vector2(1280, 720),
		new Vector2(1366, 768),
		new Vector2(1600, 900),
		new Vector2(1920, 1080),
		new Vector2(2560, 1440),
		new Vector2(3840, 2160)
	};

	public Vector2 CurrentRes;

	public void Awake()
	{
		// Starts from the actual screen size, which need not be one of the offered resolutions.
		CurrentRes = new Vector2(Screen.width, Screen.height);
	}

	public List<Vector2> GetSupportedResolutions()
	{
		// A copy, so callers cannot change the offered list.
		return new List<Vector2>(OfferedResolutions);
	}

	/// <summary>
	/// The frame caps offered, -1 standing for no cap.
	/// </summary>
	public List<int> GetFrameRates()
	{
		return new List<int>(OptionsScreen.FpsOptions);
	}

	public void SetResolution(int index, bool fullScreen)
	{
		// An index outside the list leaves CurrentRes and the screen unchanged.
		if (index < 0 || index >= OfferedResolutions.Length)
		{
			return;
		}
		CurrentRes = OfferedResolutions[index];
		Screen.SetResolution((int)CurrentRes.x, (int)CurrentRes.y, fullScreen);
	}
}
