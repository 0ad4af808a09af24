/*
 * A scene-spanning holder of shared prefabs, options and art, with helpers that build effects and
 * UI objects. Awake keeps one instance and loads the options file, which may change
 * WorkingDirectory. It then loads company flag art from the shipped data folder, and only after
 * that sets DoneLoading. ShowLoadingScreen and SceneInit work as a pair around a scene change,
 * through IsLoadingScreenVisible and the Loader's fades. The creation helpers build objects on
 * demand and hand them to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyFeedback;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class GlobalPrefabs : MonoBehaviour
{
	/// <summary>
	/// Called once the loading screen covers the screen.
	/// </summary>
	public delegate void LoadingScreenVisibleCB();

	private static GlobalPrefabs _instance;

	public static GlobalPrefabs Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GlobalPrefabs>();
				if (_instance == null)
				{
					GameObject go = new GameObject("GlobalPrefabs");
					// AddComponent runs Awake at once, which sets _instance, keeps the object
					// across loads and loads options and art before this getter returns.
					_instance = go.AddComponent<GlobalPrefabs>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The options file, in the player's data folder. Until the player saves options, the defaults
	/// shipped in the data folder (Systems/GameOptions.json) are used.
	/// </summary>
	public const string OPTIONS_FILE_NAME = "GameOptions.json";

	/// <summary>
	/// The data folder the game reads (the one chosen for the campaign, "Data" unless changed), and
	/// the shipped "Data" folder itself. Both end in "/".
	/// </summary>
	public string WorkingDirectory = "Data";
	/// <summary>
	/// With WorkingDirectory "Data" this equals BASE_FOLDER: streamingAssetsPath + "/Data/".
	/// </summary>
	public string DATA_FOLDER { get { return Application.streamingAssetsPath + "/" + WorkingDirectory + "/"; } }
	public string BASE_FOLDER { get { return Application.streamingAssetsPath + "/Data/"; } }

	public GameOptionsJsonObject SystemOptions = new GameOptionsJsonObject();

	public bool DoneLoading = false;

	public bool PlayLoadingAnim = false;
	/// <summary>
	/// True from ShowLoadingScreen until SceneInit fades back in.
	/// </summary>
	public bool IsLoadingScreenVisible { get; private set; }

	/// <summary>
	/// Filled by LoadFlagArtFolder: art by file name, all art in load order, and each folder's
	/// variants by folder name; the FlagBG fields below hold the same for backgrounds.
	/// </summary>
	public Dictionary<string, DynamicArt> CompanySigil = new Dictionary<string, DynamicArt>();
	public List<DynamicArt> CompanySigilList = new List<DynamicArt>();
	public Dictionary<string, List<DynamicArt>> CompanySigilByFolder = new Dictionary<string, List<DynamicArt>>();
	public Dictionary<string, DynamicArt> CompanyFlagBG = new Dictionary<string, DynamicArt>();
	public List<DynamicArt> CompanyFlagBGList = new List<DynamicArt>();
	public Dictionary<string, List<DynamicArt>> CompanyFlagBGByFolder = new Dictionary<string, List<DynamicArt>>();

	[SerializeField]
	private GameObject mGlobal;

	public GameObject Global
	{
		get
		{
			// When not set in the inspector, the prefab is loaded on first access and kept.
			if (mGlobal == null)
			{
				mGlobal = Loader.Instance.LoadAsset("Prefabs/CodeObjects/Global.prefab", BundleEnum.Global);
			}
			return mGlobal;
		}
	}
	public GameObject HexWarningGraphic;
	public GameObject ObjectOutline;
	public GameObject ObstacleHealthbar;
	public GameObject PassiveHealingSpores;
	public GameObject BloodSplatterOnCharacterEffect;
	public GameObject BlockEffect;
	public GameObject[] SmallBlood = new GameObject[0];
	public GameObject[] MediumBlood = new GameObject[0];
	public GameObject[] LargeBlood = new GameObject[0];
	public Material GrayscaleUiMaterial;
	public FeedbackForm Feedback;

	public void Awake()
	{
		if (_instance != null && _instance != this)
		{
			// Only the component goes: the object may carry other systems.
			Destroy(this);
			// Loading is skipped, so the options and art stay those of the first instance.
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// This may set WorkingDirectory, so DATA_FOLDER is only final after this call.
		LoadGlobalOptionsFile();
		LoadCompanyFlagArt();
		DoneLoading = true;
	}

	private string OptionsFilePath
	{
		get { return Application.persistentDataPath + "/" + OPTIONS_FILE_NAME; }
	}

	public void LoadGlobalOptionsFile()
	{
		string path = OptionsFilePath;
		if (!File.Exists(path))
		{
			// Without a saved file the shipped defaults are read; when neither exists,
			// SystemOptions keeps its current values.
			path = BASE_FOLDER + "Systems/" + OPTIONS_FILE_NAME;
		}
		if (File.Exists(path))
		{
			try
			{
				GameOptionsJsonObject options = JsonConvert.DeserializeObject<GameOptionsJsonObject>(File.ReadAllText(path));
				// JSON that parses to null keeps the previous options; only JSON errors are caught
				// here.
				if (options != null)
				{
					SystemOptions = options;
				}
			}
			catch (JsonException e)
			{
				Debug.LogError("Could not read the options file " + path + ": " + e.Message);
			}
		}
		// A null or empty Directory keeps the current WorkingDirectory.
		if (!string.IsNullOrEmpty(SystemOptions.Directory))
		{
			WorkingDirectory = SystemOptions.Directory;
		}
	}

	public void SaveGlobalOptionsFile()
	{
		// CreateDirectory does nothing when the folder exists; the write replaces the whole file.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(OptionsFilePath, JsonConvert.SerializeObject(SystemOptions, Formatting.Indented));
	}

	/// <summary>
	/// Each folder under UI/CompanySigils and UI/CompanyFlagBackgrounds is one design; each PNG in
	/// it a colour variant, named by its file name.
	/// </summary>
	private void LoadCompanyFlagArt()
	{
		LoadFlagArtFolder(BASE_FOLDER + "UI/CompanySigils", CompanySigil, CompanySigilList, CompanySigilByFolder);
		LoadFlagArtFolder(BASE_FOLDER + "UI/CompanyFlagBackgrounds", CompanyFlagBG, CompanyFlagBGList, CompanyFlagBGByFolder);
	}

	private static void LoadFlagArtFolder(string root, Dictionary<string, DynamicArt> byName, List<DynamicArt> all, Dictionary<string, List<DynamicArt>> byFolder)
	{
		// Clearing first stops a reload from duplicating entries; a missing root leaves all three
		// empty.
		byName.Clear();
		all.Clear();
		byFolder.Clear();
		if (!Directory.Exists(root))
		{
			Debug.LogError("Missing company flag art folder " + root);
			return;
		}
		// Paths are sorted because Directory.GetDirectories and GetFiles give no fixed order, so
		// lists and picks stay the same across platforms.
		foreach (string folder in Directory.GetDirectories(root).OrderBy(d => d))
		{
			List<DynamicArt> variants = new List<DynamicArt>();
			foreach (string file in Directory.GetFiles(folder, "*.png").OrderBy(f => f))
			{
				// LoadImage resizes this 2x2 texture to the image. Point filtering keeps pixel
				// edges sharp, and the sprite's pivot is its bottom-left corner.
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.filterMode = FilterMode.Point;
				DynamicArt art = new DynamicArt();
				art.Art = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
				art.Name = Path.GetFileNameWithoutExtension(file);
				// byName is keyed by file name alone, so if A and B both hold "Red.png",
				// byName["Red"] is B's while both stay in the list.
				byName[art.Name] = art;
				all.Add(art);
				variants.Add(art);
			}
			// A folder without PNGs gets no byFolder entry.
			if (variants.Count > 0)
			{
				byFolder[Path.GetFileName(folder)] = variants;
			}
		}
	}

	/// <summary>
	/// Covers the screen with the loading screen, then calls back once it is up. When the screen is
	/// covered already, the call back comes on the next frame.
	/// </summary>
	public void ShowLoadingScreen(LoadingScreenVisibleCB onVisible)
	{
		// The flags are set first so SceneInit knows a fade back in is due.
		PlayLoadingAnim = true;
		IsLoadingScreenVisible = true;
		if (Loader.Instance.IsScreenFadedOut)
		{
			StartCoroutine(_callNextFrame(onVisible));
			return;
		}
		Loader.Instance.FadeOut(() =>
		{
			if (onVisible != null)
			{
				onVisible();
			}
		});
	}

	private IEnumerator _callNextFrame(LoadingScreenVisibleCB cb)
	{
		yield return null;
		if (cb != null)
		{
			cb();
		}
	}

	public void SceneInit(string sceneName)
	{
		// Only a shown loading screen is faded back in; a scene loaded without one is left as is.
		if (IsLoadingScreenVisible)
		{
			IsLoadingScreenVisible = false;
			PlayLoadingAnim = false;
			Loader.Instance.FadeIn(null);
		}
	}

	/// <summary>
	/// A blood splat of the given size at a world position, drawn in the given sorting layer
	/// (-1 keeps the splat's own). COUNT means no blood: the object comes back empty.
	/// </summary>
	public GameObject CreateRandomBlood(BLOOD_EFFECT type, Vector3 position, int sortingLayerID = -1)
	{
		// Only the three amounts pick from a prefab array. COUNT, any other value or an empty
		// array gives a bare object, which gets an empty SpriteRenderer unless the value is COUNT.
		// Example: MEDIUM_AMOUNT with no MediumBlood gives "Blood_MEDIUM_AMOUNT".
		GameObject[] choices = null;
		switch (type)
		{
			case BLOOD_EFFECT.SMALL_AMOUNT: choices = SmallBlood; break;
			case BLOOD_EFFECT.MEDIUM_AMOUNT: choices = MediumBlood; break;
			case BLOOD_EFFECT.LARGE_AMOUNT: choices = LargeBlood; break;
		}
		GameObject blood;
		if (choices != null && choices.Length > 0)
		{
			blood = Instantiate(choices[UnityEngine.Random.Range(0, choices.Length)], position, Quaternion.identity);
		}
		else
		{
			blood = new GameObject("Blood_" + type);
			blood.transform.position = position;
			if (type != BLOOD_EFFECT.COUNT)
			{
				blood.AddComponent<SpriteRenderer>();
			}
		}
		if (sortingLayerID != -1)
		{
			// Sets every active SpriteRenderer on the splat and its children.
			foreach (SpriteRenderer sr in blood.GetComponentsInChildren<SpriteRenderer>())
			{
				sr.sortingLayerID = sortingLayerID;
			}
		}
		return blood;
	}

	/// <summary>
	/// Stretches to fill its parent with zero offsets and sits last, so it draws on top and takes
	/// raycasts. It is 50% black when dim and clear otherwise, and blocks clicks either way until
	/// the caller destroys it.
	/// </summary>
	public Transform CreateUiBlocker(bool dim = true)
	{
		GameObject blocker = new GameObject("UiBlocker");
		RectTransform rt = blocker.AddComponent<RectTransform>();
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		if (canvas != null)
		{
			rt.SetParent(canvas.transform, false);
		}
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.offsetMin = Vector2.zero;
		rt.offsetMax = Vector2.zero;
		rt.SetAsLastSibling();
		Image image = blocker.AddComponent<Image>();
		image.color = dim ? new Color(0f, 0f, 0f, 0.5f) : new Color(0f, 0f, 0f, 0f);
		image.raycastTarget = true;
		return rt;
	}

	public GameObject CreateOutlineOnObject(Transform target)
	{
		return CreateSpriteOverlay(target, "Outline", false);
	}

	public GameObject CreateFillOnObject(Transform target)
	{
		return CreateSpriteOverlay(target, "Fill", true);
	}

	private GameObject CreateSpriteOverlay(Transform target, string name, bool fill)
	{
		GameObject overlay = new GameObject(name);
		overlay.transform.SetParent(target, false);
		SpriteRenderer sr = overlay.AddComponent<SpriteRenderer>();
		// The overlay is already a child of target here, so comparing against sr stops it copying
		// from itself; if that is the only renderer found, the overlay keeps no sprite.
		SpriteRenderer source = target.GetComponentInChildren<SpriteRenderer>();
		if (source != null && source != sr)
		{
			sr.sprite = source.sprite;
			sr.sortingLayerID = source.sortingLayerID;
			sr.sortingOrder = source.sortingOrder + 1;
		}
		SpriteOutliner outliner = overlay.AddComponent<SpriteOutliner>();
		// Fill uses FILL_POWER and outline uses 1.
		outliner.SetPower(fill ? SpriteOutliner.FILL_POWER : 1f);
		return overlay;
	}

	public void FlashDamage(SpriteRenderer sr)
	{
		StartCoroutine(_flashDamage(sr));
	}

	private IEnumerator _flashDamage(SpriteRenderer sr)
	{
		Color original = sr.color;
		// Turns the sprite white but keeps its alpha for 0.1 seconds.
		sr.color = new Color(1f, 1f, 1f, original.a);
		yield return new WaitForSeconds(0.1f);
		// The renderer may be destroyed during the wait; in that case the colour is not restored.
		if (sr != null)
		{
			sr.color = original;
		}
	}
}
