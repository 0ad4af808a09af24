/*
 * Shows a paged tutorial popup with optional still or video media for each page. DisplayTutorial,
 * started through CreateTutorialTooltip, waits until no object tagged Tutorial exists and, in
 * dungeon combat, for an ally or deployment turn. It then destroys an older tooltip, instantiates
 * the prefab, calls SetTutorial and parents the result under a new UI blocker. SetTutorial splits
 * text and header on '|' into pages, and _init, two frames later, picks media and buttons.
 * OnEnable enters ScriptedEvent, registers Cancel and, in dungeons, blocks end of round; OnDisable
 * undoes these. Page changes go through UpdateCurrentImage, which calls UpdateText.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialTooltip : InputHandlerBase
{
	/// <summary>
	/// Handle from AddEndOfRoundBlock, set in OnEnable only in dungeons and passed back to
	/// RemoveEndOfRoundBlock in OnDisable.
	/// </summary>
	private ShortGuid CombatBlocker = ShortGuid.Empty;

	private RectTransform RT;

	public TextMeshProUGUI mText;

	public TextMeshProUGUI mHeader;

	[SerializeField]
	private CanvasGroup CanvasGroup;

	[SerializeField]
	private RectTransform ContentRect;

	private DynamicDialogueObjectPrepared DialogueObject;

	/// <summary>
	/// Captured in OnEnable; OnDisable restores it only if the state is still ScriptedEvent, so a
	/// state change made while the popup was open is kept.
	/// </summary>
	private GameState PrevGameState;

	/// <summary>
	/// Media for the current tutorial, shown one at a time by page index; stays empty when no name
	/// or special id matches, and then the media container is hidden.
	/// </summary>
	private List<GameObject> TutorialImagesBeingUsed = new List<GameObject>();

	/// <summary>
	/// One entry per page; CurrentIndex indexes this list, HeaderText and the NavNotchContainer
	/// children, so the header needs at least as many '|' segments and the container at least as
	/// many notches.
	/// </summary>
	private List<string> TutorialText = new List<string>();

	private List<string> HeaderText = new List<string>();

	[Header("Media")]
	[SerializeField]
	private RectTransform TutorialImageContainer;

	[SerializeField]
	private GameObject[] TutorialMove;

	[SerializeField]
	private GameObject[] TutorialAbilities;

	[SerializeField]
	private GameObject[] TutorialLevelUp;

	[SerializeField]
	private GameObject[] TutorialLineOfSight;

	[SerializeField]
	private GameObject[] TutorialAwareness;

	[SerializeField]
	private GameObject[] TutorialAoO;

	[SerializeField]
	private GameObject[] TutorialBasicAttacks;

	[SerializeField]
	private GameObject[] TutorialAllyKnockedOut;

	[SerializeField]
	private GameObject[] TutorialCamping;

	[SerializeField]
	private GameObject[] TutorialCampingPt2;

	[SerializeField]
	private GameObject[] TutorialHazards;

	[SerializeField]
	private GameObject[] TutorialDeployment;

	[SerializeField]
	private GameObject[] TutorialCombatOver;

	[SerializeField]
	private GameObject[] TutorialEnemyPassives;

	[SerializeField]
	private GameObject[] TutorialFlanking;

	[SerializeField]
	private GameObject[] TutorialLowHealth;

	[SerializeField]
	private GameObject[] TutorialInjuries;

	[SerializeField]
	private GameObject[] TutorialEndTurn;

	[SerializeField]
	private GameObject[] TutorialoverworldNavigation;

	[SerializeField]
	private GameObject[] TutorialScout;

	[SerializeField]
	private GameObject[] TutorialTimeModifiers;

	[SerializeField]
	private GameObject[] TutorialUsingProvisions;

	[SerializeField]
	private GameObject[] TutorialContracts;

	[SerializeField]
	private GameObject[] TutorialSidePaths;

	[SerializeField]
	private GameObject[] TutorialDebuff;

	[SerializeField]
	private GameObject[] TutorialEquipment;

	[SerializeField]
	private GameObject[] TutorialFlankReminder;

	[SerializeField]
	private GameObject[] TutorialRangedHelp;

	[SerializeField]
	private GameObject[] TutorialBossFightTraits;

	[SerializeField]
	private GameObject[] TutorialEnchantments;

	[SerializeField]
	private GameObject[] TutorialJob;

	[Header("Nav Buttons")]
	[SerializeField]
	private RectTransform NavNotchContainer;

	[SerializeField]
	private RectTransform PrevButton;

	[SerializeField]
	private RectTransform NextButton;

	[SerializeField]
	private RectTransform CloseButton;

	[Header("Video Components")]
	[SerializeField]
	private RawImage VideoImage;

	/// <summary>
	/// Polled by DisplayTutorial so a new tutorial waits; true while any object tagged Tutorial
	/// exists.
	/// </summary>
	public static bool IsShown => GameObject.FindGameObjectsWithTag("Tutorial").Length != 0;

	private int CurrentIndex { get; set; }

	public void Awake()
	{
		RT = GetComponent<RectTransform>();
	}

	public override void OnEnable()
	{
		Debug.Log("TutorialToolTip OnEnable");
		base.OnEnable();
		PrevGameState = SystemsManager.Instance.StateManager.CurrentGameState;
		SystemsManager.Instance.StateManager.ChangeGameState(GameState.ScriptedEvent);
		Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
		if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
		{
			CombatBlocker = CombatEngineTIO.Instance.AddEndOfRoundBlock("tutorial pop");
		}
		// Alpha stays at 0 until delayedSetup has sized the panel and raises it to 1.
		CanvasGroup.alpha = 0f;
		EventManager.Instance.TriggerMakePrimaryPopupFocus(this);
	}

	private bool HandleInput(string action, HandledInputObject inputValue)
	{
		// Consumes only a pressed Cancel and closes the popup; any other action returns false and
		// is left to other handlers.
		if (action == "Cancel" && inputValue.AsBool)
		{
			CloseTutorial();
			return true;
		}
		return false;
	}

	protected override void OnDisable()
	{
		if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
		{
			SystemsManager.Instance.StateManager.ChangeGameState(PrevGameState);
		}
		if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
		{
			CombatEngineTIO.Instance.RemoveEndOfRoundBlock(CombatBlocker);
		}
		EventManager.Instance.TriggerClosePrimaryPopup(this);
		base.OnDisable();
	}

	public void OnNext()
	{
		// Clamped to the page range: with 3 pages, Next on index 2 gives min(2, 3) = 2, and Prev
		// on index 0 gives max(0, -1) = 0.
		CurrentIndex = Mathf.Min(TutorialText.Count - 1, Mathf.Max(0, CurrentIndex + 1));
		UpdateCurrentImage(CurrentIndex);
	}

	public void OnPrev()
	{
		CurrentIndex = Mathf.Min(TutorialText.Count - 1, Mathf.Max(0, CurrentIndex - 1));
		UpdateCurrentImage(CurrentIndex);
	}

	public void SetTutorial(string text, string header, DynamicDialogueObjectPrepared obj, string specialId = "")
	{
		// A literal backslash-n becomes a newline and any other backslash is dropped, so
		// Move\\nhere|Attack yields the pages Move, newline, here and Attack.
		text = text.Replace("\\n", "\n");
		text = text.Replace("\\", "");
		TutorialText = new List<string>(text.Split('|'));
		HeaderText = new List<string>(header.Split('|'));
		DialogueObject = obj;
		int longestLength = 0;
		int longestPageIndex = 0;
		// Finds the longest page, with the first of equal lengths winning because the test is
		// strict, and renders it first through UpdateText; _init later resets to page 0.
		for (int i = 0; i < TutorialText.Count; i++)
		{
			if (TutorialText[i].Length > longestLength)
			{
				longestLength = TutorialText[i].Length;
				longestPageIndex = i;
			}
		}
		CurrentIndex = longestPageIndex;
		UpdateText();
		StartCoroutine(_init(specialId));
	}

	private IEnumerator _init(string specialId)
	{
		// Waits two frames before resetting to page 0 and choosing media and buttons.
		yield return null;
		yield return null;
		CurrentIndex = 0;
		// Every child of the media container is hidden before the chosen list is shown.
		foreach (Transform child in TutorialImageContainer.transform)
		{
			child.gameObject.SetActive(value: false);
		}
		if (DialogueObject != null)
		{
			// Maps the dialogue's unique name to a serialized media array; an unmatched name
			// leaves the list unchanged, which is empty on a fresh instance.
			switch (DialogueObject.UniqueName)
			{
			case "TutorialMove":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialMove);
				break;
			case "TutorialAbilities":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialAbilities);
				break;
			case "TutorialLevelUp":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialLevelUp);
				break;
			case "TutorialLineOfSight":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialLineOfSight);
				break;
			case "TutorialAwareness":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialAwareness);
				break;
			case "TutorialAoO":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialAoO);
				break;
			case "TutorialBasicAttack":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialBasicAttacks);
				break;
			case "TutorialAllyKnockedOut":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialAllyKnockedOut);
				break;
			case "TutorialCamping":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialCamping);
				break;
			case "TutorialCampingPt2":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialCampingPt2);
				break;
			case "TutorialHazards":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialHazards);
				break;
			case "TutorialDeploymentPhase":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialDeployment);
				break;
			case "CombatOverTutorial":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialCombatOver);
				break;
			case "TutorialEnemyPassives":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialEnemyPassives);
				break;
			case "TutorialFlanking":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialFlanking);
				break;
			case "TutorialAllyLowHealth":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialLowHealth);
				break;
			case "TutorialMinorInjury":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialInjuries);
				break;
			case "TutorialEndTurn":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialEndTurn);
				break;
			case "TutorialOverworldNavigation":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialoverworldNavigation);
				break;
			case "TutorialSidePaths":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialSidePaths);
				break;
			case "TutorialScout":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialScout);
				break;
			case "TutorialTimeModifiers":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialTimeModifiers);
				break;
			case "TutorialUsingProvisions":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialUsingProvisions);
				break;
			case "TutorialBossFightTraits":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialBossFightTraits);
				break;
			case "TutorialFlankReminder":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialFlankReminder);
				break;
			case "TutorialRangedHelp":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialRangedHelp);
				break;
			case "TutorialDebuff":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialDebuff);
				break;
			case "TutorialJobs":
				TutorialImagesBeingUsed = new List<GameObject>(TutorialJob);
				break;
			}
		}
		else if (specialId != "")
		{
			// specialId is read only when no dialogue object was passed; ContractTutorial also
			// calls ForceEndToFatigue on every roster member before taking its media.
			if (specialId == "ContractTutorial")
			{
				foreach (BaseClass member in GuildManager.Instance.GetRoster())
				{
					member.ForceEndToFatigue();
				}
				TutorialImagesBeingUsed = new List<GameObject>(TutorialContracts);
			}
			else if (specialId == "TutorialEnchantment")
			{
				TutorialImagesBeingUsed = new List<GameObject>(TutorialEnchantments);
			}
		}
		if (TutorialImagesBeingUsed.Count == 0)
		{
			TutorialImageContainer.gameObject.SetActive(value: false);
		}
		// A single page hides Prev, Next and the notches. With several pages, notches past the
		// page count are hidden, e.g. 3 pages and 5 notches hide children 3 and 4, and Close stays
		// hidden until UpdateText reaches the last page.
		if (TutorialText.Count == 1)
		{
			PrevButton.gameObject.SetActive(value: false);
			NextButton.gameObject.SetActive(value: false);
			NavNotchContainer.gameObject.SetActive(value: false);
		}
		else
		{
			for (int i = TutorialText.Count; i < NavNotchContainer.childCount; i++)
			{
				NavNotchContainer.GetChild(i).gameObject.SetActive(value: false);
			}
			CloseButton.gameObject.SetActive(value: false);
		}
		UpdateCurrentImage(CurrentIndex);
	}

	private void UpdateText()
	{
		// A page may hold two variants split by '^': part 0 is used unless a controller is in use,
		// then part 1, so Press E^Press A shows Press A on a controller. Further parts are
		// ignored.
		string text = TutorialText[CurrentIndex];
		string[] parts = text.Split('^');
		if (parts.Length > 1)
		{
			text = parts[TioInputManager.UsingController ? 1 : 0];
		}
		text = ScriptedSceneUiPanel.ParseText(text);
		text = Utility.ReplaceTagsInStringForDialogue(text);
		mHeader.SetText(HeaderText[CurrentIndex]);
		// The current page's notch gets one color and every other notch the other.
		for (int i = 0; i < TutorialText.Count; i++)
		{
			if (i == CurrentIndex)
			{
				NavNotchContainer.GetChild(i).GetComponent<Image>().color = Utility.HexToColor(14736330u);
			}
			else
			{
				NavNotchContainer.GetChild(i).GetComponent<Image>().color = Utility.HexToColor(4995385u);
			}
		}
		// Next shows on every page but the last, where Close replaces it.
		if (CurrentIndex < TutorialText.Count - 1)
		{
			NextButton.gameObject.SetActive(value: true);
			CloseButton.gameObject.SetActive(value: false);
		}
		else
		{
			NextButton.gameObject.SetActive(value: false);
			CloseButton.gameObject.SetActive(value: true);
		}
		mText.SetText(text);
		// Mesh and layout are rebuilt at once so ContentRect has the new height when delayedSetup
		// reads it; each call starts another delayedSetup.
		mText.ForceMeshUpdate(ignoreActiveState: true);
		LayoutRebuilder.ForceRebuildLayoutImmediate(ContentRect);
		StartCoroutine(delayedSetup());
	}

	private void UpdateCurrentImage(int index)
	{
		UpdateText();
		// All media are hidden first, then only this page's media and its parent are shown.
		foreach (GameObject media in TutorialImagesBeingUsed)
		{
			media.gameObject.SetActive(value: false);
		}
		if (TutorialImagesBeingUsed != null && TutorialImagesBeingUsed.Count > 0)
		{
			// With 4 pages and 2 media, pages 1 to 3 all show media 1.
			index = Mathf.Min(TutorialImagesBeingUsed.Count - 1, Mathf.Max(0, index));
			TutorialImagesBeingUsed[index].SetActive(value: true);
			TutorialImagesBeingUsed[index].transform.parent.gameObject.SetActive(value: true);
			// Media with an Image is a still: VideoImage is disabled and, when it is the only
			// media, its size is copied to itself, its parent and VideoImage. Anything else counts
			// as video: VideoImage is enabled and all three get a fixed 560 by 315 size, a 16:9
			// ratio.
			if (TutorialImagesBeingUsed[index].TryGetComponent<Image>(out var stillImage))
			{
				if (TutorialImagesBeingUsed.Count == 1)
				{
					TutorialImagesBeingUsed[index].GetComponent<RectTransform>().sizeDelta = stillImage.rectTransform.sizeDelta;
					TutorialImagesBeingUsed[index].transform.parent.GetComponent<RectTransform>().sizeDelta = stillImage.rectTransform.sizeDelta;
					VideoImage.GetComponent<RectTransform>().sizeDelta = stillImage.rectTransform.sizeDelta;
				}
				VideoImage.enabled = false;
			}
			else
			{
				VideoImage.enabled = true;
				TutorialImagesBeingUsed[index].GetComponent<RectTransform>().sizeDelta = new Vector2(560f, 315f);
				TutorialImagesBeingUsed[index].transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(560f, 315f);
				VideoImage.GetComponent<RectTransform>().sizeDelta = new Vector2(560f, 315f);
			}
		}
	}

	private IEnumerator delayedSetup()
	{
		// After the frame's layout, the panel is recentred and its height set to content height
		// plus 140, e.g. 300 gives 440; this repeats after 0.1 s before the fade-in.
		yield return new WaitForEndOfFrame();
		RT.anchoredPosition = Vector2.zero;
		RT.sizeDelta = new Vector2(RT.sizeDelta.x, ContentRect.sizeDelta.y + 140f);
		yield return new WaitForSeconds(0.1f);
		RT.sizeDelta = new Vector2(RT.sizeDelta.x, ContentRect.sizeDelta.y + 140f);
		CanvasGroup.alpha = 1f;
	}

	public void CloseTutorial()
	{
		CloseTutorial(playSfx: true);
	}

	public void CloseTutorial(bool playSfx)
	{
		// DialogueObject is null for specialId tutorials.
		EventManager.Instance.TriggerAdviserPopClose(DialogueObject);
		if (playSfx)
		{
			FModSounds.Instance.PlayOneShot(FModEvents.ClickButton);
		}
		// Destroying the parent blocker also destroys the tooltip, which runs OnDisable's cleanup.
		Object.Destroy(base.transform.parent.gameObject);
	}

	public static void CreateTutorialTooltip(string txt, string header, DynamicDialogueObjectPrepared obj, bool overrideIsTutorial = false, string specialId = "")
	{
		// Runs on SystemsManager so the waiting coroutine does not depend on any tooltip object.
		SystemsManager.Instance.StartCoroutine(DisplayTutorial(txt, header, obj, overrideIsTutorial, specialId));
	}

	public static IEnumerator DisplayTutorial(string txt, string header, DynamicDialogueObjectPrepared obj, bool overrideIsTutorial = false, string specialId = "")
	{
		Debug.Log("Waiting to show a tutorial with text = " + txt);
		while (IsShown)
		{
			yield return null;
		}
		Debug.Log("Waiting to show a tutorial while its the enemies turn with text = " + txt);
		// In dungeon combat, waits while it is not an ally turn unless the grid is in deployment
		// phase.
		while (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance.IsCombatActive && !CombatEngineTIO.Instance.IsCurrentTurnAlly && !(CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateDeploymentPhase))
		{
			yield return null;
		}
		Debug.Log("tutorials showing now");
		bool skipTheRest = false;
		// With tutorial messages off, a dialogue whose unique name contains tutorial in any case,
		// or any call with overrideIsTutorial, is still built but closed at once without sound, so
		// StopSim, the shown event, the state switch and the close event still happen.
		if ((!GlobalPrefabs.Instance.SystemOptions.TutorialMessages && obj != null && obj.UniqueName.ToLowerInvariant().Contains("tutorial")) || (!GlobalPrefabs.Instance.SystemOptions.TutorialMessages && overrideIsTutorial))
		{
			skipTheRest = true;
		}
		WorldInfo.Instance.StopSim();
		EventManager.Instance.TriggerOnTutorialTooltipShown();
		GameObject oldTutorial = null;
		Transform tooltipRoot = GameObject.FindGameObjectWithTag("UiTooltip").transform;
		// If several children carry a TutorialTooltip, only the last one found is destroyed.
		foreach (Transform child in tooltipRoot)
		{
			if (child.GetComponent<TutorialTooltip>() != null)
			{
				oldTutorial = child.gameObject;
			}
		}
		if (oldTutorial != null)
		{
			Object.Destroy(oldTutorial);
		}
		GameObject tutorialObject = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/TutorialTooltip.prefab"));
		TutorialTooltip tutorial = tutorialObject.GetComponent<TutorialTooltip>();
		tutorial.SetTutorial(txt, header, obj, specialId);
		// The tooltip goes under a fresh UI blocker after SetTutorial; CloseTutorial later
		// destroys that blocker.
		tutorialObject.transform.SetParent(GlobalPrefabs.Instance.CreateUiBlocker(false), worldPositionStays: false);
		if (tutorialObject.transform.parent.TryGetComponent<ForceToLastSiblingIndex>(out var forceToLast))
		{
			forceToLast.PushToLastIndex = true;
		}
		float yOffset = 0f;
		tutorialObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, yOffset);
		if (skipTheRest)
		{
			tutorial.CloseTutorial(playSfx: false);
		}
	}
}
