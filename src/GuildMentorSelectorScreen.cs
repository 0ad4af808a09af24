/*
 * Lets the player pick a mentor for one roster character, or review and end that character's
 * existing mentorship. SetCurrentCharacter must be called after Awake has cached the roster; it
 * rebuilds the view and registers the inputs for whichever mode applies. SetCharacter fills the
 * detail panel and stores the character that Confirm or the end-mentorship popup acts on. Confirm
 * passes that selection to GuildManager as the current character's mentor and destroys the screen;
 * ending a mentorship does the same through a yes/no popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class GuildMentorSelectorScreen : InputHandlerBase
{
	[SerializeField]
	private GameObject ListItemPrefab;

	[SerializeField]
	private TioScrollRect ScrollRect;

	[SerializeField]
	private TextMeshProUGUI Header;

	[SerializeField]
	private TextMeshProUGUI CharacterNameText;

	[SerializeField]
	private TextMeshProUGUI ClassText;
    
    [SerializeField]
    private TextMeshProUGUI AgeInfoText;

    [SerializeField]
    private TextMeshProUGUI LoyaltyText;
    
    [SerializeField]
    private TioPortraits Portrait;

    [SerializeField]
    private TextMeshProUGUI DetailLabels;

    [SerializeField]
    private TextMeshProUGUI DetailValues;

    [SerializeField]
    private CharacterLevelObject Level;

    [SerializeField]
    private Image DescriptionFrame;

    [SerializeField]
    private Button EndMentorshipButton;
    
    private IList<BaseClass> Roster;

	private BaseClass CurrentCharacter;

	private BaseClass SelectedCharacter;

	private bool usingController;

	private GenPop EndMentorshipPop;

	public void Awake()
	{
		Header.SetText(ScriptLocalization.tio_MentorSelectionHeader);
		DetailLabels.SetText(ScriptLocalization.tio_MentorSelectionDetailLabel);
		Roster = GuildManager.Instance.GetRoster();
		Hints = new List<HintObject>();
		usingController = TioInputManager.UsingController;
	}

	/// <summary>
	/// Only keeps usingController in step with the input manager each frame; BuildLists reads that
	/// cached value when deciding whether to hide the end-mentorship button.
	/// </summary>
	public new void Update()
	{
		if (!TioInputManager.UsingController || usingController)
		{
			if (!TioInputManager.UsingController)
			{
				_ = usingController;
			}
		}
		usingController = TioInputManager.UsingController;
	}

	public void SetCurrentCharacter(BaseClass character)
	{
		CurrentCharacter = character;
		BuildLists();
	}

	/// <summary>
	/// Status precedence is deceased, then unavailable, then active, so a dead character never
	/// shows as unavailable; a living, available character aged 34 reads "Active, Age 34". Whatever
	/// this receives becomes SelectedCharacter, the mentor used by Confirm and EndMentorship.
	/// </summary>
	public void SetCharacter(BaseClass character)
	{
		SelectedCharacter = character;
		Level.SetLevel(character.CurrentCharacterLevel);
		string statusText = "";
		if (!character.IsAlive)
		{
			statusText = "Deceased, ";
		}
		else if (!character.IsAvailableForDuty())
		{
			statusText = "Unavailable, ";
		}
		else
		{
            statusText = "Active, ";
        }
		CharacterNameText.SetText(character.CharacterInfo.FirstLastName);
		ClassText.SetText(character.RankLabel + " " + character.ClassNameDisplay);
		AgeInfoText.SetText(statusText + "Age " + character.CharacterInfo.GetAge());
		LoyaltyText.SetText(character.Loyalty + " <sprite name=\"loyalty\">");
		Portrait.SetCharacter(character);
	}

	public override void OnEnable()
    {
        base.OnEnable();
        AddCloseOnCancel();
        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);
    }

	protected override void OnCloseButton()
	{
		base.OnCloseButton();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DestroyLists()
	{
		foreach (Transform row in ScrollRect.content)
		{
			UnityEngine.Object.Destroy(row.gameObject);
		}
	}

	private void BuildLists()
	{
		DestroyLists();
		Hints = new List<HintObject>();
		// With a mentor already assigned, the screen shows that mentor instead of a list. The
		// mentor is looked up by the student's UNIQUE_ID. The description frame's image is hidden,
		// and the frame is moved to x 40 and widened to 720. The header set in Awake is replaced.
		if (CurrentCharacter.HasMentor)
		{
			SetCharacter(GuildManager.Instance.ActiveMentorshipsStudent[CurrentCharacter.UNIQUE_ID].Mentor);
			RectTransform descriptionRect = DescriptionFrame.GetComponent<RectTransform>();
			DescriptionFrame.enabled = false;
			descriptionRect.anchoredPosition = new Vector2(40f, descriptionRect.anchoredPosition.y);
			descriptionRect.sizeDelta = new Vector2(720f, descriptionRect.sizeDelta.y);
			Header.SetText(ScriptLocalization.tio_CurrentMentor);
			Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", HandleInput, this));
			Hints.Add(new HintObject("Sort", "End Mentorship"));
			// Controller players end the mentorship through the Sort input, so the on-screen
			// button is hidden for them.
			if (usingController)
			{
				EndMentorshipButton.gameObject.SetActive(false);
			}
		}
		else
		{
			EndMentorshipButton.gameObject.SetActive(false);
			Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
			Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
			Hints.Add(new HintObject("Confirm", "Select"));
			Hints.Add(new HintObject("Move", "Navigate"));
			int rowsAdded = 0;
			// Skips the character being mentored so no one can be their own mentor; rowsAdded counts
			// only added rows so the background stripes alternate without gaps.
			foreach (BaseClass candidate in Roster)
			{
				if (candidate.AvailableToBeMentor && candidate != CurrentCharacter)
				{
					GuildMentorMemberListItem listItem = UnityEngine.Object.Instantiate(ListItemPrefab, ScrollRect.content).GetComponent<GuildMentorMemberListItem>();
					listItem.Screen = this;
					listItem.SetCharacter(candidate);
					listItem.SetBGVisibility(rowsAdded % 2 == 0);
					rowsAdded++;
				}
			}
			ScrollRect.SetCurSelection();
		}
		// Both modes end with the Cancel hint, added last so it follows the mode-specific hints.
		Hints.Add(new HintObject("Cancel", "Close"));
		UpdateHints();
	}

	protected override void OnDisable()
	{
		DestroyLists();
		base.OnDisable();
	}

	private void PopupYes()
	{
		EndMentorship();
		EndMentorshipPop.Shutdown();
	}

	private void PopupNo()
	{
		EndMentorshipPop.Shutdown();
	}

	public void OnEndMentorshipButton()
	{
		EndMentorshipPop = PopupManager.Instance.SpawnSimpleGenPop(ScriptLocalization.tio_Confirm, ScriptLocalization.tio_EndMentorshipConfirmation, clickOffToClose: true);
		EndMentorshipPop.AddButton(ScriptLocalization.tio_no, PopupNo);
		EndMentorshipPop.AddButton(ScriptLocalization.tio_yes, PopupYes);
		EndMentorshipPop.Show();
	}

	public void EndMentorship()
	{
		GuildManager.Instance.EndMentorship(SelectedCharacter, CurrentCharacter);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The scroll list gets first claim on every action; only actions it leaves unhandled reach the
	/// switch. MoveVert is marked handled even when the list did not use it.
	/// </summary>
	private bool HandleInput(string action, HandledInputObject inputValue)
	{
		bool handled = ScrollRect.HandleInput(action, inputValue);
		if (!handled)
		{
			switch (action)
			{
				case "Sort":
					if (inputValue.AsBool)
					{
						OnEndMentorshipButton();
						handled = true;
					}
					break;
				case "Confirm":
					if (inputValue.AsBool)
					{
						// Argument order is mentor first, then student, the same order
						// EndMentorship uses.
						GuildManager.Instance.AddMentorship(SelectedCharacter, CurrentCharacter);
						UnityEngine.Object.Destroy(base.gameObject);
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
