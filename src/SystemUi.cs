/*
 * Sets up the system HUD. In Start, a copy that is not the town version destroys itself while the
 * player is in a city. Otherwise Start gathers the assigned buttons into Buttons for controller
 * selection. It then writes each assigned element's tooltip, prefixing a key hint only when no
 * controller is in use. While enabled, the HUD fades out when combat starts and back in when it
 * ends. It also shows the job-change notice on entering a city if any job is unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SystemUi : InputHandlerBase
{
    [SerializeField]
    private SystemHudButton Storage = null;
    [SerializeField]
    private SystemHudButton GuildUpgrades = null;
    [SerializeField]
    private SystemHudButton Inventory = null;
    [SerializeField]
    private SystemHudButton CharacterSheet = null;
    [SerializeField]
    private SystemHudButton Journal = null;
    [SerializeField]
    private SystemHudButton OptionsMenu = null;
    [SerializeField]
    private SystemHudButton ExitDungeon = null;
    [SerializeField]
    private SystemHudButton Codex = null;
    [SerializeField]
    private SystemHudButton Reputation = null;
    [SerializeField]
    private TextMeshProUGUI JobChangeAvailability = null;
    /// <summary>
    /// Marks the copy that stays while in a city; other copies remove themselves there.
    /// </summary>
    public bool IsInTownVersion = false;

    List<SystemHudButton> Buttons = new List<SystemHudButton>();
    /// <summary>
    /// Index into Buttons of the selected button. -1 means none, and Confirm then does nothing.
    /// </summary>
    int CurButton = -1;

    // Start is called before the first frame update
    void Start()
    {
        NeedsHintBar = false;

		// Destroy is deferred to the end of the frame, so the tooltip setup below still runs on a
		// copy being removed.
		if(IsInTownVersion == false && CityViewerController.Instance.IsInCity == true)
		{
			// Destroy if not in town version and in a city.
			Destroy(this.gameObject);
		}
		else
		{
            // The order of the adds fixes what each CurButton index selects: character sheet,
            // inventory, journal, exit, then options. Unassigned buttons are skipped.
            if (CharacterSheet != null) 
            { 
                Buttons.Add(CharacterSheet);
            }

            if(Inventory != null)
            {
                Buttons.Add(Inventory);
            }

            if(Journal != null)
            {
                Buttons.Add(Journal);
            }

            if(ExitDungeon != null)
            {
                // The exit button is shown and selectable only when the party can run away;
                // otherwise it is hidden and left out of Buttons.
                if(PartyManager.Instance.CanWeRunAway() == true)
                {
                    Buttons.Add(ExitDungeon);
                }
                else
                {
                    ExitDungeon.gameObject.SetActive(false);
                }
            }

            Buttons.Add(OptionsMenu);
		}

        if (Inventory != null)
        {
            // The inventory tooltip depends on the world state: consumables in a dungeon, company
            // history elsewhere.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                // Controller users get an empty prefix, since the bracketed key is a keyboard
                // shortcut.
                string preamble = TioInputManager.UsingController ? "" : "[I] ";
                Inventory.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Use consumables or healing abilities");
            }
            else
            {
                string preamble = TioInputManager.UsingController ? "" : "[H] ";
                Inventory.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Company history");
            }
        }
        if (CharacterSheet != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[G] ";
			CharacterSheet.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Check your character's stats, gear, and abilities");
        }
        if (GuildUpgrades != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[U] ";
			GuildUpgrades.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Company Upgrades");
        }
        if (Storage != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[I] ";
			Storage.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Company storage");
        }
        if (Journal != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[J] ";
			Journal.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "View your current contracts");
        }
        if (OptionsMenu != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[ESC] ";
			OptionsMenu.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "View settings");
		}
        if (ExitDungeon != null)
        {
            ExitDungeon.GetComponent<UiElementWithTooltip>().SetTooltip("Abandon the current mission");
        }
        if(Codex != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[O] ";
			Codex.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Codex");
        }
        if(Reputation != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[R] ";
			Reputation.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Company Reputation");
        }
        if(JobChangeAvailability != null)
        {
			string preamble = TioInputManager.UsingController ? "" : "[G] ";
			JobChangeAvailability.GetComponent<UiElementWithTooltip>().SetTooltip(preamble + "Change jobs from the Roster Management screen");
		}
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each subscription here is matched by a removal in OnDisable, so a disabled HUD gets no
        // more events.
        EventManager.Instance.OnCombatStart += OnCombatStart;
        EventManager.Instance.OnCombatEnd += OnCombatEnd;

		EventManager.Instance.OnEnterCity += Instance_OnEnterCity;
		EventManager.Instance.OnExitCity += Instance_OnExitCity;
    }

	private void Instance_OnExitCity(CityDetails city)
	{
        JobChangeAvailability.gameObject.SetActive(false);
	}

	private void Instance_OnEnterCity(CityDetails city)
	{
        // Entering a city shows the notice only when at least one job is unlocked; leaving always
        // hides it.
        JobChangeAvailability.gameObject.SetActive(GuildManager.Instance.UnlockedJobs.Count > 0);
	}

    protected override void OnDisable()
    {
        EventManager.Instance.OnCombatStart -= OnCombatStart;
        EventManager.Instance.OnCombatEnd -= OnCombatEnd;

		EventManager.Instance.OnEnterCity -= Instance_OnEnterCity;
		EventManager.Instance.OnExitCity -= Instance_OnExitCity;

		base.OnDisable();
    }

    private void OnCombatStart()
    {
        StartCoroutine(Fader(false));
    }

    private void OnCombatEnd(EndOfCombatReason reason)
    {
        StartCoroutine(Fader(true));
    }

    /// <summary>
    /// Waits half a second, blocks interaction, then moves alpha by 3 per second, so a full fade
    /// takes about a third of a second. Interaction returns only at the end of a fade-in. After a
    /// fade-out the HUD stays invisible and unclickable until the next fade-in.
    /// </summary>
    IEnumerator Fader(bool fadeIn)
    {
        yield return new WaitForSeconds(0.5f);
        var canvas = GetComponent<CanvasGroup>();
        canvas.interactable = false;
        canvas.blocksRaycasts = false;

        if (fadeIn)
        {
            while (canvas.alpha < 1)
            {
                canvas.alpha += 3 * Time.deltaTime;
                yield return null;
            }

            canvas.alpha = 1f;
            canvas.interactable = true;
            canvas.blocksRaycasts = true;
        }
        else
        {
            while (canvas.alpha > 0)
            {
                canvas.alpha -= 3 * Time.deltaTime;
                yield return null;
            }
            canvas.alpha = 0f;
        }
    }

    /// <summary>
    /// Confirm clicks the selected button only while the reticle is visible, on a press, and with a
    /// selection. The method always returns false.
    /// </summary>
    bool HandleInput(string action, HandledInputObject inputValue)
    {
        switch (action)
        {
            case "Confirm":
            {
				if(TioInputManager.Instance.ReticleVisible == true && inputValue.AsBool == true && CurButton != -1)
				{
					Buttons[CurButton].OnPointerClick(null);
				}
            }
            break;
        }
        return false;
    }
}
