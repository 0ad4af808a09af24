/*
 * Shows every past and present guild member as a scrolling list, with a detail panel for one
 * member: status, age, loyalty, portrait, service statistics and joined backstory text. Awake
 * fills the static labels and hints, caches the roster from GuildManager and builds one list item
 * per member, giving each item a reference back to this screen. Public SetCharacter fills the
 * detail panel for a single member. OnEnable registers input so that the member scroll list
 * handles actions first, and OnDisable destroys every spawned child. The screen leaves either
 * through the close path, which destroys this object, or through PrevTab, which spawns the history
 * screen prefab in its place.
 */
using UnityEngine;

public class GuildMemberHistoryScreen : BaseGuildManagementScreen
{
	[SerializeField]
	private GameObject ListItemPrefab;

	[SerializeField]
	private GameObject HistoryDetailItemPrefab;

	[SerializeField]
	private TioScrollRect ScrollRect;

	[SerializeField]
	private TioScrollRect HistoryRect;

	[SerializeField]
	private TMPro.TextMeshProUGUI Header;

	[SerializeField]
	private TMPro.TextMeshProUGUI DescriptionHeader;

	[SerializeField]
	private TMPro.TextMeshProUGUI CharacterNameText;

	[SerializeField]
	private TMPro.TextMeshProUGUI ClassText;

	[SerializeField]
	private TMPro.TextMeshProUGUI AgeInfoText;

	[SerializeField]
	private TMPro.TextMeshProUGUI LoyaltyText;

	[SerializeField]
	private TioPortraits Portrait;

	[SerializeField]
	private TMPro.TextMeshProUGUI DetailLabels;

	[SerializeField]
	private TMPro.TextMeshProUGUI DetailValues;

	[SerializeField]
	private UiHintObject SortHint;

	/// <summary>
	/// Cached in Awake from GuildManager. BuildLists walks it in order, so its order is the
	/// on-screen row order.
	/// </summary>
	private System.Collections.Generic.IList<BaseClass> Roster;

	[SerializeField]
	private GameObject HistoryScreenObject;

	/// <summary>
	/// Mirrors TioInputManager.UsingController and is re-read every frame in Update.
	/// </summary>
	private bool usingController;

	public void Awake()
	{
		Header.SetText(I2.Loc.ScriptLocalization.tio_GuildHistoryHeader);
		DescriptionHeader.SetText(I2.Loc.ScriptLocalization.tio_GuildHistoryDesc);
		DetailLabels.SetText(I2.Loc.ScriptLocalization.tio_GuildHistoryDetailsLabel);
		SortHint.SetHint("Sort", "Sort");
		Roster = GuildManager.Instance.AllPastAndPresentGuildMembers;
		// Hints is replaced with a fresh list holding these three action/label pairs.
		base.Hints = new System.Collections.Generic.List<HintObject>();
		base.Hints.Add(new HintObject("MoveAlt", "Navigate"));
		base.Hints.Add(new HintObject("Confirm", "Select"));
		base.Hints.Add(new HintObject("Cancel", "Close"));
		usingController = TioInputManager.UsingController;
		// Runs after Roster is cached, because BuildLists reads it.
		BuildLists();
		// Marks tab index 1 as selected in the inherited tab bar.
		Tabs.SetTabSelected(1);
	}

	protected override void OnCloseButton()
	{
		base.OnCloseButton();
		// After the base close logic runs, the whole screen object is destroyed rather than
		// hidden.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Public entry point for a UI button, since OnCloseButton is protected.
	/// </summary>
	public void CloseButton()
	{
		OnCloseButton();
	}

	public void Update()
	{
		// Re-reading the flag each frame lets it follow input-device changes during play.
		usingController = TioInputManager.UsingController;
	}

	public void SetCharacter(BaseClass character)
	{
		string statusPrefix = "";
		// Status is chosen in order. A member who is not alive gives "Deceased", one who is alive
		// but not available for duty gives "Unavailable", and anyone else gives "Active". For
		// example, a living member who is off duty at age 34 reads "Unavailable, Age 34".
		statusPrefix = ((!character.IsAlive) ? "Deceased, " : ((!character.IsAvailableForDuty()) ? "Unavailable, " : "Active, "));
		CharacterNameText.SetText(character.CharacterInfo.FirstLastName);
		ClassText.SetText(character.RankLabel + " " + character.ClassNameDisplay);
		AgeInfoText.SetText(statusPrefix + "Age " + character.CharacterInfo.GetAge());
		LoyaltyText.SetText(character.Loyalty + " <sprite name=\"loyalty\">");
		Portrait.SetCharacter(character);
		// Builds one value per line, in order: time in the guild, mission count, kills and total
		// damage. These fill DetailValues, which sits beside the DetailLabels text.
		string values = Utility.GetDateDifferenceString(WorldInfo.Instance.CurrentDaySinceStartOfTime, character.DayJoinedGuild) + "\n";
		values = values + character.NumMissions + "\n";
		values = values + character.TotalKills + "\n";
		values += character.TotalDamageDealt;
		DetailValues.SetText(values);
		// Old detail entries are cleared before a single new one is added. Destroy only takes
		// effect at the end of the frame, so the old children still exist while the new item is
		// instantiated.
		foreach (UnityEngine.Transform child in HistoryRect.content.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		GuildMemberHistoryListItem detailItem = UnityEngine.Object.Instantiate(HistoryDetailItemPrefab, HistoryRect.content).GetComponent<GuildMemberHistoryListItem>();
		string backstory = "";
		// Backstory elements are joined, each followed by a space, into one paragraph. With no
		// elements, the detail body is empty.
		foreach (BackstoryForPerson backstoryElement in character.CharacterInfo.BackstoryElements)
		{
			backstory = backstory + BackstoryForPerson.GetDisplayText(character.CharacterInfo, backstoryElement.Text) + " ";
		}
		// The first argument to SetDetails is left empty; only the backstory text is filled.
		detailItem.SetDetails("", backstory);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Each registration is added to the inherited Inputs collection, and all four actions go
		// to HandleInput.
		Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("PrevTab", HandleInput, this));
		Inputs.Add(TioInputManager.Instance.RegisterInput("NextTab", HandleInput, this));
		HasSoloFocus = true;
		UpdateHints();
		TioInputManager.Instance.SetReticleVisible(isVisible: true);
	}

	private void DestroyLists()
	{
		// Clears both the member list and the detail panel. It runs before every rebuild and again
		// on disable.
		foreach (UnityEngine.Transform child in ScrollRect.content.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		foreach (UnityEngine.Transform child in HistoryRect.content.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	private void BuildLists()
	{
		// Clearing first stops repeated builds from stacking duplicate rows.
		DestroyLists();
		int row = 0;
		foreach (BaseClass member in Roster)
		{
			GuildHistoryMemberListItem listItem = UnityEngine.Object.Instantiate(ListItemPrefab, ScrollRect.content).GetComponent<GuildHistoryMemberListItem>();
			listItem.Screen = this;
			listItem.SetCharacter(member);
			// Alternates row backgrounds: rows 0, 2 and 4 show the background, while rows 1 and 3
			// do not.
			listItem.SetBGVisibility(row % 2 == 0);
			row++;
		}
		// With a controller, the scroll rect is given an initial selection so navigation has a
		// starting row.
		if (TioInputManager.UsingController)
		{
			ScrollRect.SetCurSelection();
		}
	}

	public void GoToHistory()
	{
		// The history screen is spawned under this screen's own parent, and then this screen is
		// destroyed.
		UnityEngine.Object.Instantiate(HistoryScreenObject, base.transform.parent);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected override void OnDisable()
	{
		DestroyLists();
		base.OnDisable();
	}

	private bool HandleInput(string action, HandledInputObject inputValue)
	{
		// The member scroll list handles each action first, and only actions it leaves unhandled
		// reach the switch. A PrevTab press opens the history screen but still reports the action
		// as unhandled. A Confirm press and any MoveVert are reported as handled.
		bool handled = ScrollRect.HandleInput(action, inputValue);
		if (!handled)
		{
			switch (action)
			{
			case "PrevTab":
				if (inputValue.AsBool)
				{
					GoToHistory();
				}
				break;
			case "Confirm":
				if (inputValue.AsBool)
				{
					handled = true;
				}
				break;
			case "MoveVert":
				handled = true;
				break;
			}
		}
		return handled;
	}
}
