using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen resolutions and frame caps the options screen offers, and switching between them.
/// </summary>
public class ResolutionManager : MonoBehaviour
{
	private static ResolutionManager _instance;

	/// <summary>
	/// The one on the main systems object; made on first use when there is none.
	/// </summary>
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

	/// <summary>
	/// The 16:9 sizes the game lays its screens out for, smallest first.
	/// </summary>
	private static readonly Vector2[] OfferedResolutions = new Vector2[]
	{
		new Vector2(1280, 720),
		new Vector2(1366, 768),
		new Vector2(1600, 900),
		new Vector2(1920, 1080),
		new Vector2(2560, 1440),
		new Vector2(3840, 2160)
	};

	/// <summary>
	/// The resolution in use, as last set (the screen's size at start).
	/// </summary>
	public Vector2 CurrentRes;

	public void Awake()
	{
		CurrentRes = new Vector2(Screen.width, Screen.height);
	}

	public List<Vector2> GetSupportedResolutions()
	{
		return new List<Vector2>(OfferedResolutions);
	}

	/// <summary>
	/// The frame caps offered, -1 standing for no cap.
	/// </summary>
	public List<int> GetFrameRates()
	{
		return new List<int>(OptionsScreen.FpsOptions);
	}

	/// <summary>
	/// Switches to the resolution at the index of GetSupportedResolutions; an index out of range
	/// changes nothing.
	/// </summary>
	public void SetResolution(int index, bool fullScreen)
	{
		if (index < 0 || index >= OfferedResolutions.Length)
		{
			return;
		}
		CurrentRes = OfferedResolutions[index];
		Screen.SetResolution((int)CurrentRes.x, (int)CurrentRes.y, fullScreen);
	}
}
