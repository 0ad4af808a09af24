/*
 * Runs the title screen. Awake prepares the buttons, the version text and the patch notes, then
 * starts a coroutine that waits for global loading before it plays music and fades in. Update
 * fades the disclaimer, drives a mouse parallax on the layered artwork and sets the camera size
 * every frame. Starting a game runs a chain of callbacks: StartGame fades out,
 * StartingNewGameDoneFadingOut swaps the menu for the intro text and fades in, and
 * ShowIntroAnimation has the intro call the loader's FinishedLoading when it ends. Without a
 * difficulty screen, the fade-out goes straight to FinishedLoading.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MainMenu : InputHandlerBase
{
	[SerializeField] public TextMeshProUGUI Text;
	[SerializeField] public Text Text2;
	[SerializeField] public TextMeshProUGUI PressAnyKeyText;
	[SerializeField] public TextMeshProUGUI VersionNumber;
	[SerializeField] public AudioSource Music;
	[SerializeField] public Button SkipPrologueBtn;
	[SerializeField] public Button ContinueBtn;
	[SerializeField] public Button NewBtn;
	[SerializeField] public Button LoadBtn;
	[SerializeField] public Button SettingsBtn;
	[SerializeField] public Button CreditsBtn;
	[SerializeField] public Button QuitBtn;
	[SerializeField] public Button RoadmapBtn;
	[SerializeField] public CanvasGroup DisclaimerBackground;
	[SerializeField] public CanvasGroup DisclaimerText;
	[SerializeField] public RectTransform BackgroundImageTransform;
	[SerializeField] public RectTransform ForegroundImageTransform1;
	[SerializeField] public RectTransform ForegroundImageTransform2;
	[SerializeField] public RectTransform ForegroundImageTransform3;
	[SerializeField] public RectTransform ForegroundImageTransform4;
	[SerializeField] public RectTransform ForegroundImageTransform5;
	[SerializeField] public RectTransform ForegroundImageTransform6;
	[SerializeField] public RectTransform LogoTransform;
	[SerializeField] public RectTransform Menu;
	[SerializeField] public StoryTextAnimation IntroScrollingText;
	[SerializeField] public GameObject CreditsContainer;
	[SerializeField] public GameObject PatchNotesContainer;
	[SerializeField] public TextMeshProUGUI PatchNotesText;
	[SerializeField] public GameObject RoadmapContainer;
	public GameObject OptionsScreenPrefab;
    public bool IsEarlyAccessBuild = true;

    public static bool FORCE_SKIP_DIALOGUE = false;
    GameObject DifficultyScreen;
    bool ShowingDisclaimer = true;
    public CanvasGroup[] CanvasGroupsToHideOnNewGame;
    public GameObject IntroParticles;

    /// <summary>
    /// Guards SkipPrologueButton so that repeated presses start the game only once.
    /// </summary>
    bool StopButtonPresses = false;

    public void Awake()
	{
		GlobalPrefabs.Instance.SceneInit("MainMenu");

		GameObject g = GameObject.FindGameObjectWithTag("Global");
		if (g != null)
		{
			Destroy(g);
		}

		// Both disclaimer groups start transparent, and the disclaimer branch in Update only runs
		// while the background alpha is above zero.
		DisclaimerBackground.alpha = 0;
		DisclaimerText.alpha = 0;
		SkipPrologueBtn.gameObject.SetActive(false);
		Menu.gameObject.SetActive(true);
		PressAnyKeyText.gameObject.SetActive(false);

		// Makes sure the save folder exists before the newest save is looked up.
		if (!ES2.Exists(SaveLoadManager.FILE_LOCATION + "/"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/" + SaveLoadManager.FILE_LOCATION);
		}

		// With no save there is nothing to continue or load, so both buttons are hidden.
		if (SaveLoadManager.Instance.GetNewestSave() == null)
		{
			ContinueBtn.gameObject.SetActive(false);
			LoadBtn.gameObject.SetActive(false);
		}

		if (Boot.DEMO_MODE)
		{
			VersionNumber.SetText("Prologue Chapter");
		}
		else
		{
			VersionNumber.SetText(Loader.Instance.GetVersionDisplay() ?? "");
		}

		CreditsContainer.SetActive(false);

		// The file is read synchronously; a missing file throws and ends Awake before the intro
		// coroutine starts.
		string patchNotesText = File.ReadAllText(GlobalPrefabs.Instance.DATA_FOLDER + "PatchNotes.txt");
		PatchNotesText.SetText(patchNotesText);

		StartCoroutine(_doIntroAnim());
		FontContainer.Instance.ForceUpdateFontAssets();

	}

	IEnumerator _doIntroAnim()
	{
		// Polls once per frame until the global prefabs report done, then starts the theme and a
		// 2.25 second fade-in.
		while (!GlobalPrefabs.Instance.DoneLoading)
		{
			yield return null;
		}

		FModSounds.Instance.PlayMusic(FModEvents.TheIronOathTheme);
		Loader.Instance.FadeIn(null, 2.25f);

	}

	IEnumerator HideDisclaimer()
	{
		TinyTween.FloatTween tween = new TinyTween.FloatTween();
		// Tweens from the current background alpha to zero over one second, and the text takes the
		// same value so both vanish together.
		tween.Start(DisclaimerBackground.alpha, 0f, 1f, TinyTween.ScaleFuncs.Linear);
		while (tween.State == TinyTween.TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			DisclaimerBackground.alpha = tween.CurrentValue;
			DisclaimerText.alpha = tween.CurrentValue;
			yield return null;
		}

	}

	void Update()
	{
		if (DisclaimerBackground != null)
		{
			// ShowingDisclaimer turns false on the first space or enter press, so only one hide
			// coroutine starts and the text fade-in below stops.
			if (DisclaimerBackground.alpha > 0f && ShowingDisclaimer)
			{
				if (Keyboard.current.spaceKey.isPressed || Keyboard.current.enterKey.isPressed)
				{
					ShowingDisclaimer = false;
					StartCoroutine(HideDisclaimer());
				}

				// The text gains 0.5 alpha per second, reaching full after two seconds, and is
				// capped at 1.
				DisclaimerText.alpha += Time.deltaTime * 0.5f;
				DisclaimerText.alpha = Mathf.Min(1f, DisclaimerText.alpha);
			}
		}

		if (Mouse.current != null && GlobalPrefabs.Instance.SystemOptions.MenuEffect)
		{
			// Each layer's target is the pointer's offset from a point at a quarter of the width
			// and a fifth of the height, taken as a fraction of the screen, times a layer factor,
			// then moved down 100. On 1920x1080 with the pointer at the center, that offset is
			// (0.25, 0.3), so layer five aims at (8.75, -89.5). Layer one measures height from a
			// quarter instead and gets (1.5, -98.5).
			Vector2 fivePos = new Vector2((Mouse.current.position.x.ReadValue() - Screen.width * 0.25f) / Screen.width,
				(Mouse.current.position.y.ReadValue() - Screen.height * 0.20f) / Screen.height) * 35f + new Vector2(0, -100);
			Vector2 fourPos = new Vector2((Mouse.current.position.x.ReadValue() - Screen.width * 0.25f) / Screen.width,
				(Mouse.current.position.y.ReadValue() - Screen.height * 0.20f) / Screen.height) * 25f + new Vector2(0, -100);
			Vector2 threePos = new Vector2((Mouse.current.position.x.ReadValue() - Screen.width * 0.25f) / Screen.width,
				(Mouse.current.position.y.ReadValue() - Screen.height * 0.20f) / Screen.height) * 18f + new Vector2(0, -100);
			Vector2 twoPos = new Vector2((Mouse.current.position.x.ReadValue() - Screen.width * 0.25f) / Screen.width,
				(Mouse.current.position.y.ReadValue() - Screen.height * 0.20f) / Screen.height) * 12f + new Vector2(0, -100);
			Vector2 onePos = new Vector2((Mouse.current.position.x.ReadValue() - Screen.width * 0.25f) / Screen.width,
				(Mouse.current.position.y.ReadValue() - Screen.height * 0.25f) / Screen.height) * 6f + new Vector2(0, -100);
			// BackgroundImageTransform is not moved here; this target, with the largest factor of
			// 40, drives ForegroundImageTransform6.
			Vector2 backgroundPos = new Vector2((Mouse.current.position.x.ReadValue() - Screen.width * 0.25f) / Screen.width,
			(Mouse.current.position.y.ReadValue() - Screen.height * 0.20f) / Screen.height) * 40f + new Vector2(0, -100);

			// Layers two to five move at 100 units per second and layers one and six at 80, so
			// they lag behind the pointer.
			ForegroundImageTransform5.anchoredPosition = Vector2.MoveTowards(ForegroundImageTransform5.anchoredPosition, fivePos, 5f * Time.deltaTime * 20f);
			ForegroundImageTransform4.anchoredPosition = Vector2.MoveTowards(ForegroundImageTransform4.anchoredPosition, fourPos, 5f * Time.deltaTime * 20f);
			ForegroundImageTransform3.anchoredPosition = Vector2.MoveTowards(ForegroundImageTransform3.anchoredPosition, threePos, 5f * Time.deltaTime * 20f);
			ForegroundImageTransform2.anchoredPosition = Vector2.MoveTowards(ForegroundImageTransform2.anchoredPosition, twoPos, 5f * Time.deltaTime * 20f);
			ForegroundImageTransform1.anchoredPosition = Vector2.MoveTowards(ForegroundImageTransform1.anchoredPosition, onePos, 4f * Time.deltaTime * 20f);
			ForegroundImageTransform6.anchoredPosition = Vector2.MoveTowards(ForegroundImageTransform6.anchoredPosition, backgroundPos, 4f * Time.deltaTime * 20f);

			// Caps each layer at 64 on x and -65 on y. An on-screen pointer gives at most
			// 0.75*40=30 on x and 0.8*40-100=-68 on y, so the caps only act on positions beyond
			// those.
			ForegroundImageTransform5.anchoredPosition = new Vector2(Mathf.Min(64f, ForegroundImageTransform5.anchoredPosition.x), Mathf.Min(-65, ForegroundImageTransform5.anchoredPosition.y));
			ForegroundImageTransform4.anchoredPosition = new Vector2(Mathf.Min(64f, ForegroundImageTransform4.anchoredPosition.x), Mathf.Min(-65, ForegroundImageTransform4.anchoredPosition.y));
			ForegroundImageTransform3.anchoredPosition = new Vector2(Mathf.Min(64f, ForegroundImageTransform3.anchoredPosition.x), Mathf.Min(-65, ForegroundImageTransform3.anchoredPosition.y));
			ForegroundImageTransform2.anchoredPosition = new Vector2(Mathf.Min(64f, ForegroundImageTransform2.anchoredPosition.x), Mathf.Min(-65, ForegroundImageTransform2.anchoredPosition.y));
			ForegroundImageTransform1.anchoredPosition = new Vector2(Mathf.Min(64f, ForegroundImageTransform1.anchoredPosition.x), Mathf.Min(-65, ForegroundImageTransform1.anchoredPosition.y));
			ForegroundImageTransform6.anchoredPosition = new Vector2(Mathf.Min(64f, ForegroundImageTransform6.anchoredPosition.x), Mathf.Min(-65, ForegroundImageTransform6.anchoredPosition.y));
		}

		if (GlobalPrefabs.Instance != null)
		{
			// Set every frame, so any change in the size the loader reports is picked up on the
			// next frame.
			Camera.main.orthographicSize = Loader.Instance.GetFullScreenOrthoSize();
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();

		HasSoloFocus = true;
		TioInputManager.Instance.SetReticleVisible(true);

		Inputs.Add(TioInputManager.Instance.RegisterInput("OpenMenu", new TioInputManager.InputHandler(HandleInput), this));
	}

	bool HandleInput(string action, HandledInputObject inputValue)
	{
		// Just here to catch so that there is no more passing through.

		return true;
	}

	public void StartNewGameFlow()
	{

		// Builds the difficulty screen from the prefab bundle under the Canvas-tagged object,
		// centers it and hands it this menu. StartGame later checks whether this screen exists to
		// pick the new-game path.
		DifficultyScreen = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Screens/DifficultyOptionsScreen.prefab", BundleEnum.Prefabs), Vector3.zero, Quaternion.identity);
		DifficultyScreen.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
		DifficultyScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		DifficultyScreen.GetComponent<DifficultyOptionsScreen>().Menu = this;
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);

	}

	public void StartGame()
	{
		Loader.Instance.IsNewGame = true;


		Loader.OnFadeComplete onComp = null;

		// With a difficulty screen, the chosen options are copied to the loader and the intro
		// sequence follows the fade. Without one, as when SkipPrologueButton is pressed before any
		// screen was opened, the fade ends straight in FinishedLoading.
		if (DifficultyScreen != null)
		{
			Loader.Instance.DifficultyOptionsSelected = DifficultyScreen.GetComponent<DifficultyOptionsScreen>().DifficultyOptions;
			onComp = StartingNewGameDoneFadingOut;
		}
		else
		{
			onComp = Loader.Instance.FinishedLoading;
		}
		PressAnyKeyText.gameObject.SetActive(false);

		Loader.Instance.IsFinishedLoading = false;

		Loader.Instance.FadeOut(onComp);

	}

	void StartingNewGameDoneFadingOut()
	{
		// Each listed group is hidden and stops catching clicks, so the menu beneath the intro
		// cannot be used.
		foreach (CanvasGroup cg in CanvasGroupsToHideOnNewGame)
		{
			cg.alpha = 0f;
			cg.blocksRaycasts = false;
		}
		IntroParticles.SetActive(true);
		// Reads the difficulty screen, so this callback depends on StartGame's non-null branch,
		// which is the only branch that schedules it.
		if (DifficultyScreen.GetComponent<DifficultyOptionsScreen>().DifficultyOptions.SkipPrologue)
		{
			IntroScrollingText.SkippingPrologue = true;
		}

		DifficultyScreen.gameObject.SetActive(false);
		IntroScrollingText.gameObject.SetActive(true);
		// The intro text is active before the fade-in, but its finish callback is only set once
		// the fade ends.
		Loader.Instance.FadeIn(ShowIntroAnimation);
	}

	void ShowIntroAnimation()
	{
		IntroScrollingText.SetFinishedCallback(Loader.Instance.FinishedLoading);

	}

	public void OnCloseLoadPopup()
	{
		// Rechecks saves when the load popup closes; the buttons are only hidden here and never
		// shown again.
		if (SaveLoadManager.Instance.GetNewestSave() == null)
		{
			ContinueBtn.gameObject.SetActive(false);
			LoadBtn.gameObject.SetActive(false);
		}

	}

	public void OnWishlist()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		Application.OpenURL("https://store.steampowered.com/app/699330/The_Iron_Oath/");
	}

	public void OnPatchNotes()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		// Toggles on activeInHierarchy, so a panel under an inactive parent is switched on rather
		// than off.
		PatchNotesContainer.SetActive(!PatchNotesContainer.activeInHierarchy);

	}

	public void OnRoadmap()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		RoadmapContainer.SetActive(!RoadmapContainer.activeInHierarchy);
	}

	public void OnDiscord()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		Application.OpenURL("https://discord.gg/theironoath");
	}

	public void OnFeatureRequest()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		Application.OpenURL("https://feedback.example/");
	}

	public void SkipPrologueButton()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);

		// The click sound plays on every press, but only the first press reaches StartGame.
		if (!StopButtonPresses)
		{
			StopButtonPresses = true;

			Loader.Instance.DebugSkipPrologue = true;
			StartGame();
			// StartGame sets IsNewGame to true; it is set back to false as soon as the call
			// returns, while DebugSkipPrologue stays set.
			Loader.Instance.IsNewGame = false;
		}
	}

	public void LoadFile()
	{
		// IsNewGame is cleared before the load flow, and OnCloseLoadPopup is passed as the close
		// callback to refresh the buttons.
		Loader.Instance.IsNewGame = false;
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		SaveLoadManager.Instance.StartLoadDataFlow(OnCloseLoadPopup);
	}

	public void OnContinue()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.StartGame);
		SaveLoadManager.Instance.StartContinueFlow();
	}

	public void OnSettings()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		// The parent is found by name here, whereas StartNewGameFlow finds its Canvas by tag; each
		// press adds a new options screen.
		Instantiate(OptionsScreenPrefab, Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform).GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}
	public void OnCredits()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		// Only shows the credits; nothing here hides them again.
		CreditsContainer.SetActive(true);
	}

	public void OnQuit()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}

}
