/*
 * Shows a Unity popup that lists every job except Herbalist as rows in a scroll view, shows the
 * picked job's stat and two bonus texts, and assigns that job to one character. The caller must
 * call SetCurrentJob before anything else, because SelectJob and ApplyJob both read the stored
 * character. OnEnable registers Confirm and Cancel input and builds the rows, and OnDisable
 * removes them. ApplyJob charges the retraining cost only when the character already has a job. It
 * then closes the popup and refreshes whichever linked roster card is set.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class AssignJobPopup : InputHandlerBase
{
    [SerializeField]
    private GameObject ListItemPrefab;
    [SerializeField]
    private TioScrollRect ScrollRect;
    [SerializeField]
    private TextMeshProUGUI Header;
    [SerializeField]
    private TextMeshProUGUI CurrentJobText;
    [SerializeField]
    private TextMeshProUGUI TrackerBonusesText;
    [SerializeField]
    private TextMeshProUGUI StatBonusText;
    [SerializeField]
    private TextMeshProUGUI Bonus1Text;
    [SerializeField]
    private TextMeshProUGUI Bonus2Text;
    [SerializeField]
    private TextMeshProUGUI CostText;
    [SerializeField]
    private RectTransform DescriptionFrame;
    [SerializeField]
    private Button AssignJobButton;

    /// <summary>
    /// This is the job highlighted in the list, not the character's own job. It is null until a job
    /// is selected, and it is cleared again when SetCurrentJob gets None. ApplyJob does nothing
    /// while it is null.
    /// </summary>
    private CharacterJobs CurrentJob;
    /// <summary>
    /// Set only by SetCurrentJob. SelectJob reads Character.Job, so calling SelectJob first would
    /// dereference null.
    /// </summary>
    private BaseClass Character;

    /// <summary>
    /// Both cards are optional. OnCloseSelected refreshes each one that is non-null, so the roster
    /// shows the new job.
    /// </summary>
    public GuildMemberRosterCard RosterCard;
    public PartySelectCompactListItem SlimRosterCard;

    private bool usingController;

    public void Awake()
    {
        Header.SetText(ScriptLocalization.tio_ChooseIncense);
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Select"));
        Hints.Add(new HintObject("Cancel", "Close"));

        usingController = TioInputManager.UsingController;

        // Outside a place that allows training, the assign button is disabled and its tooltip
        // gives the reason.
        if (!GuildManager.Instance.CanWeTrainInJobs())
        {
            AssignJobButton.interactable = false;
            AssignJobButton.GetComponent<UiElementWithTooltip>().SetTooltip("<color=red>Must be in a city to change jobs</color>");
        }

        CostText.SetText("");
        // The base price of 500 is scaled by the upgrade multiplier and then rounded for display.
        // For example, a multiplier of 0.8 shows 400.
        float cost = 500 * GuildManager.Instance.Upgrades.GetRetrainingCostMultiplier();
        CostText.GetComponent<UiElementWithTooltip>().SetTooltip($"Assigning your first job is free, however, retraining to a new job will cost {Mathf.RoundToInt(cost)}{Utility.CoinAbbrev}.");

    }

    public void Update()
    {
        usingController = TioInputManager.UsingController;
    }

    /// <summary>
    /// Destroying the popup's object also triggers OnDisable, which clears the list rows.
    /// </summary>
    public void OnCloseSelected()
    {
        if (RosterCard != null)
        {
            RosterCard.UpdateClassAndJob();
        }

        if (SlimRosterCard != null)
        {
            SlimRosterCard.UpdateClassAndJob();
        }

        Destroy(gameObject);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Both actions go to HandleInput, which gives the scroll rect first chance at the input.
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));

        HasSoloFocus = true;

        UpdateHints();

        TioInputManager.Instance.SetReticleVisible(true);

        // The rows are rebuilt on every enable, and SetCurrentJob rebuilds them again.
        BuildLists();
    }

    private void DestroyLists()
    {
        // Unity's Destroy takes effect at the end of the frame. Old rows therefore remain under
        // content for the rest of the frame in which BuildLists adds new ones.
        foreach (Transform child in ScrollRect.content)
        {
            Destroy(child.gameObject);
        }
    }

    public void SetCurrentJob(CharacterJobEnum job, BaseClass bc)
    {
        Character = bc;
        // With no job, CurrentJob is cleared and the bonus texts show N/A, so ApplyJob has nothing
        // to apply.
        if (job == CharacterJobEnum.None)
        {
            CurrentJobText.SetText($"{Utility.JobIcon}Current Job: None");
            CurrentJob = null;
            StatBonusText.SetText("N/A");
            Bonus1Text.SetText("N/A");
            Bonus2Text.SetText("N/A");
        }
        else
        {
            CharacterJobs current = DynamicDataManager.Instance.CharacterJobs[job];
            CurrentJobText.SetText($"{Utility.JobIcon}Current Job: {current.Name}");
            SelectJob(current);
        }

        // Turns on the selection frame only on the row whose job equals the passed job. With None,
        // every frame is turned off.
        foreach (RectTransform child in ScrollRect.content)
        {
            if (child.GetComponent<JobListItem>().Job.JobEnum == job)
            {
                child.GetComponent<JobListItem>().SelectedObjectFrame.SetActive(true);
            }
            else
            {
                child.GetComponent<JobListItem>().SelectedObjectFrame.SetActive(false);
            }
        }

        Header.SetText("Assign a Job to: " + bc.CharacterInfo.FirstName);

        BuildLists();
    }

    public void SelectJob(CharacterJobs job)
    {
        CurrentJob = job;

        StatBonusText.SetText(job.Stat);
        // The job must have at least two bonus descriptions, or these indexes throw.
        Bonus1Text.SetText(job.BonusDescriptions[0]);
        Bonus2Text.SetText(job.BonusDescriptions[1]);

        StartCoroutine(_updateFrame());

        foreach (RectTransform child in ScrollRect.content)
        {
            if (child.GetComponent<JobListItem>().Job.JobEnum == job.JobEnum)
            {
                child.GetComponent<JobListItem>().SelectedObjectFrame.SetActive(true);
            }
            else
            {
                child.GetComponent<JobListItem>().SelectedObjectFrame.SetActive(false);
            }
        }

        // The first job is free, so the label shows 0 while the character has no job. Otherwise it
        // shows the rounded retraining cost.
        if (Character.Job == CharacterJobEnum.None)
        {
            CostText.SetText("Cost To Change Job : " + 0 + Utility.CoinAbbrev);
        }
        else
        {
            float cost = 500 * GuildManager.Instance.Upgrades.GetRetrainingCostMultiplier();
            CostText.SetText("Cost To Change Job : " + Mathf.RoundToInt(cost) + Utility.CoinAbbrev);
        }
    }

    /// <summary>
    /// Forces a canvas rebuild and hides the description frame. It then waits for the end of the
    /// frame plus 0.01 seconds, rebuilds again, and toggles the frame on, off and on. This lets the
    /// layout recompute around the changed bonus texts.
    /// </summary>
    private IEnumerator _updateFrame()
    {
        Canvas.ForceUpdateCanvases();
        DescriptionFrame.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.01f);
        Canvas.ForceUpdateCanvases();
        DescriptionFrame.gameObject.SetActive(true);
        DescriptionFrame.gameObject.SetActive(false);
        DescriptionFrame.gameObject.SetActive(true);
    }

    public void ApplyJob()
    {
        if (CurrentJob != null)
        {
            // A job that is not yet unlocked only opens an informational popup and nothing
            // changes.
            if (GuildManager.Instance.IsJobUnlocked(CurrentJob.JobEnum))
            {
                float cost = 500 * GuildManager.Instance.Upgrades.GetRetrainingCostMultiplier();

                // A character without a job passes regardless of gold. A character with a job
                // needs at least the cost truncated to int.
                if (Character.Job == CharacterJobEnum.None || GuildManager.Instance.Gold >= (int)cost)
                {
                    // If we already had a job, we need to pay to switch to retrain with a new job
                    if (Character.Job != CharacterJobEnum.None)
                    {
                        FModSounds.Instance.PlayOneShot(FModEvents.Coins);
                        GuildManager.Instance.ModifyGold(-(int)cost, GuildManager.GoldOriginType.MiscExpenses, false);
                    }

                    // Stores the new job, then refreshes the texts and rows through SetCurrentJob
                    // before closing.
                    Character.Job = CurrentJob.JobEnum;
                    SetCurrentJob(CurrentJob.JobEnum, Character);
                    OnCloseSelected();
                }
                else
                {
                    GenPop temp = PopupManager.Instance.SpawnGenPop("Not Enough Coin", $"You need {(int)cost}{Utility.CoinAbbrev} in order to retrain with this job.");
                    temp.AddOkButton();
                    temp.Show(true);
                }
            }
            else
            {
                GenPop temp = PopupManager.Instance.SpawnGenPop(CurrentJob.Name, "Continue exploring the world to find the knowledge to use this job.");
                temp.AddOkButton();
                temp.Show(true);
            }
        }
    }

    public void BuildLists()
    {
        DestroyLists();

        int bgToggle = 0;

        foreach (CharacterJobs job in DynamicDataManager.Instance.CharacterJobs.Values)
        {
            // Herbalist is skipped, so it never appears as a row.
            if (job.JobEnum != CharacterJobEnum.Herbalist)
            {
                JobListItem listItem = Instantiate(ListItemPrefab, ScrollRect.content).GetComponent<JobListItem>();
                listItem.Screen = this;
                listItem.SetJob(job);

                // bgToggle counts only the rows actually created. The first, third and fifth rows
                // get a background, which keeps the alternation unbroken around the skipped job.
                listItem.SetBGVisibility(bgToggle % 2 == 0);

                if (!GuildManager.Instance.IsJobUnlocked(job.JobEnum))
                {
                    listItem.SetLocked();
                }

                bgToggle++;
            }
        }

        // With a controller, an initial selection is made so navigation has a starting row.
        if (TioInputManager.UsingController)
        {
            ScrollRect.SetCurSelection();
        }

        StartCoroutine(_updateFrame());
    }

    protected override void OnDisable()
    {
        DestroyLists();

        base.OnDisable();
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        // The scroll rect handles navigation first. Confirm and MoveVert presses it leaves
        // unhandled are still reported as handled without any action. Cancel closes the popup but
        // returns the scroll rect's result.
        bool selectionHandled = ScrollRect.HandleInput(action, inputValue);
        if (!selectionHandled)
        {
            switch (action)
            {
                case "Confirm":
                    if (inputValue.AsBool)
                    {
                        selectionHandled = true;
                    }
                    break;
                case "MoveVert":
                    if (inputValue.AsBool)
                    {
                        selectionHandled = true;
                    }
                    break;
                case "Cancel":
                    if (inputValue.AsBool)
                    {
                        OnCloseSelected();
                    }
                    break;
                default:
                    break;
            }
        }
        return selectionHandled;
    }
}
