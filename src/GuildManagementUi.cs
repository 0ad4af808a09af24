/*
 * Hosts the guild menu. One screen at a time is instantiated from a prefab under Views and held in
 * CurrentScreen, and the CurrentSelection marker moves beside the matching tab button. Tab
 * methods, category steps and controller focus reach _ChangeTab, through SetScreen where only the
 * enum is known. CurScreen records the tab shown and CurFocusIndex the highlighted one. _ChangeTab
 * asks the current screen whether it may be left before replacing it, and Awake opens Roster.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildManagementUi : MonoBehaviour
{
	/// <summary>
	/// NextCategory and PrevCategory step by integer value, so the order matters, and Count, one
	/// past History, is where NextCategory stops.
	/// </summary>
	private enum GuildScreenEnum
	{
		Roster,
		Storage,
		Reputation,
		Council,
		Upgrades,
		History,
		Count
	}

	public RectTransform CurrentSelection;

	public GuildMenuButton RosterButton;

	public GuildMenuButton StorageButton;

	public GuildMenuButton ReputationButton;

	public GuildMenuButton CouncilButton;

	public GuildMenuButton UpgradesButton;

	public GuildMenuButton HistoryButton;

	private GuildScreenEnum CurScreen;

	[SerializeField]
	public Transform Views;

	[SerializeField]
	private GameObject GuildStorageScreenPrefab;

	[SerializeField]
	private GameObject GuildReputationScreenPrefab;

	[SerializeField]
	private GameObject RosterScreenPrefab;

	[SerializeField]
	private GameObject CouncilScreenPrefab;

	[SerializeField]
	private GameObject HistoryScreenPrefab;

	[SerializeField]
	private GameObject GuildPerkUpgradeScreenPrefab;

	public BaseGuildManagementScreen CurrentScreen;

	/// <summary>
	/// Starts at 0, matching the Roster screen Awake opens, so the first focus on tab 0 does not
	/// rebuild it.
	/// </summary>
	private int CurFocusIndex;

	public bool AreTabsInFocus { get; set; }

	public void Awake()
	{
		GetComponent<RectTransform>().anchoredPosition = new Vector2(
			0f,
			0f
		);
		OnRoster();
	}

	/// <summary>
	/// Views children are destroyed too, since screens are instantiated there. Clearing
	/// CurrentScreen lets _ChangeTab's guard pass on re-entry.
	/// </summary>
	private void HideScreens()
	{
		if (CurrentScreen != null)
		{
			Object.Destroy(CurrentScreen.gameObject);
			CurrentScreen = null;
		}
		foreach (Transform view in Views)
		{
			Object.Destroy(view.gameObject);
		}
	}

	/// <summary>
	/// From History (5), the next value is Count (6), which SetScreen ignores, so History stays
	/// open while CurScreen holds Count.
	/// </summary>
	public void NextCategory()
	{
		CurScreen = (GuildScreenEnum)Mathf.Min(
			(int)GuildScreenEnum.Count,
			(int)(CurScreen + 1)
		);
		SetScreen();
	}

	/// <summary>
	/// Clamped at Roster, so stepping back from Roster reopens Roster.
	/// </summary>
	public void PrevCategory()
	{
		CurScreen = (GuildScreenEnum)Mathf.Max(
			0,
			(int)(CurScreen - 1)
		);
		SetScreen();
	}

	/// <summary>
	/// Matches by component type, except Reputation, which is matched through CurScreen because its
	/// screen is fetched as BaseGuildManagementScreen. A screen that matches nothing falls back to
	/// 0.
	/// </summary>
	public void FocusOnTabs()
	{
		int index = 0;
		if (CurrentScreen is GuildManagementRoster)
		{
			index = 0;
		}
		else if (CurrentScreen is GuildManagementStorageScreen)
		{
			index = 1;
		}
		else if (CurrentScreen is GuildManagementCouncil)
		{
			index = 3;
		}
		else if (CurrentScreen is GuildPerkUpgradeScreen)
		{
			index = 4;
		}
		else if (CurScreen == GuildScreenEnum.Reputation)
		{
			index = 2;
		}
		else if (CurrentScreen is GuildHistoryScreen)
		{
			index = 5;
		}
		FocusOnTabByIndex(index);
	}

	public void ChangeToScreenFocus(int dir)
	{
		// Clamps to the six tabs: index 5 with dir +1 stays 5.
		int index = Mathf.Max(0, Mathf.Min(5, CurFocusIndex + dir));
		FocusOnTabByIndex(index);
	}

	public void ClearTabsFromFocus()
	{
		RosterButton.OnPointerExit(null);
		StorageButton.OnPointerExit(null);
		ReputationButton.OnPointerExit(null);
		CouncilButton.OnPointerExit(null);
		UpgradesButton.OnPointerExit(null);
		HistoryButton.OnPointerExit(null);
		AreTabsInFocus = false;
	}

	/// <summary>
	/// Clears all highlights, then fakes a pointer enter with a null event on one tab. SetScreen
	/// runs only when the index changes, so refocusing the current tab does not rebuild it.
	/// </summary>
	public void FocusOnTabByIndex(int index)
	{
		ClearTabsFromFocus();
		bool tabChanged = CurFocusIndex != index;
		CurFocusIndex = index;
		switch (index)
		{
			case 0:
				CurScreen = GuildScreenEnum.Roster;
				RosterButton.OnPointerEnter(null);
				break;
			case 1:
				CurScreen = GuildScreenEnum.Storage;
				StorageButton.OnPointerEnter(null);
				break;
			case 2:
				CurScreen = GuildScreenEnum.Reputation;
				ReputationButton.OnPointerEnter(null);
				break;
			case 3:
				CurScreen = GuildScreenEnum.Council;
				CouncilButton.OnPointerEnter(null);
				break;
			case 4:
				CurScreen = GuildScreenEnum.Upgrades;
				UpgradesButton.OnPointerEnter(null);
				break;
			case 5:
				CurScreen = GuildScreenEnum.History;
				HistoryButton.OnPointerEnter(null);
				break;
		}
		AreTabsInFocus = true;
		if (tabChanged)
		{
			SetScreen();
		}
	}

	private void SetScreen()
	{
		switch (CurScreen)
		{
		default:
			return;
		case GuildScreenEnum.History:
			OnHistory();
			return;
		case GuildScreenEnum.Council:
			OnCouncil();
			return;
		case GuildScreenEnum.Reputation:
			OnReputation();
			return;
		case GuildScreenEnum.Roster:
			OnRoster();
			return;
		case GuildScreenEnum.Storage:
			OnStorage();
			return;
		case GuildScreenEnum.Upgrades:
			OnUpgrades();
			return;
		}
	}

	public void OnClose()
	{
		TioInputManager.Instance.SetReticleVisible(isVisible: true);
		HideScreens();
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// If the current screen refuses to be left, only a GuildPerkUpgradeScreen gets a popup; any
	/// other refusing screen gets only the click sound. CurScreen is held at Upgrades to match the
	/// screen still shown while the popup is open.
	/// </summary>
	private void _ChangeTab(GuildScreenEnum screen)
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		if (
			!(CurrentScreen == null)
			&& !CurrentScreen.CanWeChangeScreens()
		)
		{
			if (CurrentScreen is GuildPerkUpgradeScreen)
			{
				CurScreen = GuildScreenEnum.Upgrades;
				GenPop pop = PopupManager.Instance.SpawnSimpleGenPop(
					"Confirm Upgrades",
					"Are you sure you want to apply your upgrades and change screens?"
				);
				pop.AddButton(
					"Apply Upgrades",
					delegate
					{
						// HideScreens clears CurrentScreen first, so the recursive call skips the
						// guard.
						HideScreens();
						_ChangeTab(screen);
						pop.Shutdown();
					}
				);
				pop.AddCancelButton(
					delegate
					{
						pop.Shutdown();
					}
				);
				pop.Show();
			}
		}
		else
		{
			HideScreens();
			// Council has no case, so asking for it only clears the views.
			switch (screen)
			{
				case GuildScreenEnum.Roster:
					CurrentScreen = Object.Instantiate(
						RosterScreenPrefab,
						Views
					)
						.GetComponent<GuildManagementRoster>();
					// The marker sits at x 507, 4 units above the tab button's anchored y; each
					// case repeats this.
					CurrentSelection.anchoredPosition = new Vector2(
						507f,
						RosterButton.GetComponent<RectTransform>()
							.anchoredPosition.y
							+ 4f
					);
					break;
				case GuildScreenEnum.Storage:
					CurrentScreen = Object.Instantiate(
						GuildStorageScreenPrefab,
						Views
					)
						.GetComponent<GuildManagementStorageScreen>();
					CurrentSelection.anchoredPosition = new Vector2(
						507f,
						StorageButton.GetComponent<RectTransform>()
							.anchoredPosition.y
							+ 4f
					);
					break;
				case GuildScreenEnum.Reputation:
					CurrentScreen = Object.Instantiate(
						GuildReputationScreenPrefab,
						Views
					)
						.GetComponent<BaseGuildManagementScreen>();
					CurrentSelection.anchoredPosition = new Vector2(
						507f,
						ReputationButton.GetComponent<RectTransform>()
							.anchoredPosition.y
							+ 4f
					);
					break;
				case GuildScreenEnum.Upgrades:
					CurrentScreen = Object.Instantiate(
						GuildPerkUpgradeScreenPrefab,
						Views
					)
						.GetComponent<GuildPerkUpgradeScreen>();
					CurrentSelection.anchoredPosition = new Vector2(
						507f,
						UpgradesButton.GetComponent<RectTransform>()
							.anchoredPosition.y
							+ 4f
					);
					break;
				case GuildScreenEnum.History:
					CurrentScreen = Object.Instantiate(
						HistoryScreenPrefab,
						Views
					)
						.GetComponent<GuildHistoryScreen>();
					CurrentSelection.anchoredPosition = new Vector2(
						507f,
						HistoryButton.GetComponent<RectTransform>()
							.anchoredPosition.y
							+ 4f
					);
					break;
			}
			// Records the chosen tab.
			CurScreen = screen;
		}
	}

	public void OnRoster()
	{
		_ChangeTab(GuildScreenEnum.Roster);
	}

	public void OnStorage()
	{
		_ChangeTab(GuildScreenEnum.Storage);
	}

	public void OnReputation()
	{
		_ChangeTab(GuildScreenEnum.Reputation);
	}

	/// <summary>
	/// Opens no screen and plays its own click since it skips _ChangeTab. It only shows a popup
	/// whose text depends on Boot.DEMO_MODE.
	/// </summary>
	public void OnCouncil()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
		if (Boot.DEMO_MODE)
		{
			GenPop genPop = PopupManager.Instance.SpawnGenPop(
				"Unavailable",
				"Not available in this build."
			);
			genPop.AddOkButton();
			genPop.Show();
		}
		else
		{
			GenPop genPop2 = PopupManager.Instance.SpawnGenPop(
				"Coming Soon",
				"Council will be added in a future early access update"
			);
			genPop2.AddOkButton();
			genPop2.Show();
		}
	}

	public void OnUpgrades()
	{
		_ChangeTab(GuildScreenEnum.Upgrades);
	}

	public void OnHistory()
	{
		_ChangeTab(GuildScreenEnum.History);
	}
}
