/*
 * Shows text from a codex entry or readable item as paper pages, one page at a time, with previous
 * and next buttons. While enabled it takes solo input focus, registers Move, Confirm and Cancel,
 * shows accept and close hints, pauses the dialogue script and hides its window; disabling lifts
 * the pause and shows the window again. SetText or SetItem fills Description and calls SetupPages,
 * which draws the page at CurPage. OnNextPage and OnPrevPage step CurPage and redraw, and Cancel
 * destroys the screen.
 */
using System.Collections.Generic;
using TIO;
using TIO.Quests;
using UnityEngine;
using TMPro;

public class ReadableScreen : InputHandlerBase
{
    [SerializeField]
    private TextMeshProUGUI PagesText;
    [SerializeField]
    private TextMeshProUGUI HeaderText;
    [SerializeField]
    private TextMeshProUGUI PaperPageText;
    [SerializeField]
    private GameObject Paper;
    [SerializeField]
    private GameObject PageNumberBg;
    public GameObject PrevButton;
    public GameObject NextButton;

    private int CurPage = 0;
    private List<string> Description = new List<string>();

    public override void OnEnable()
    {
        base.OnEnable();

        PageNumberBg.SetActive(false);

        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);

        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));

        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Confirm", I2.Loc.ScriptLocalization.tio_Accept));
        Hints.Add(new HintObject("Cancel", I2.Loc.ScriptLocalization.tio_Close));

        UpdateHints();

        // pause dialogue
        QuestAndDialogueLoader.Instance.ForceScriptToPause = true;
        QuestAndDialogueLoader.Instance.HideWindow();

        // Added at runtime to move this screen to the last sibling index once, so it is drawn
        // after its siblings.
        ForceToLastSiblingIndex force = this.gameObject.AddComponent<ForceToLastSiblingIndex>();
        force.PushToLastIndex = true;
        force.OnlyDoItOnce = true;
    }

    protected override void OnDisable()
    {
        // unpause dialogue
        QuestAndDialogueLoader.Instance.ForceScriptToPause = false;
        QuestAndDialogueLoader.Instance.ShowWindow();
        base.OnDisable();
    }

    /// <summary>
    /// Sets the text from the codex
    /// </summary>
    /// <param name="entry"></param>
    public void SetText(CodexEntry entry)
    {
        // apply parsing to the header and description texts
        string title = entry.Name;
        string description = entry.Description;
        title = Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(title));
        // Splitting on the marker gives one page per piece, e.g. "A|NEXTPAGE|B" yields two pages,
        // and text without a marker yields one.
        var pagesFull = new List<string>(Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(description)).Split(new string[] {"|NEXTPAGE|"}, System.StringSplitOptions.None));

        HeaderText.SetText(title);

        // parse the description to split the pages where we find a |NEXTPAGE| marker and create a chunk on each split
        Description = pagesFull;

        SetupPages();
    }

    public void SetItem(ReadableItem item)
    {
        HeaderText.SetText(item.itemName);
        // Appends to Description, so any pages already there are kept ahead of the item's text.
        Description.AddRange(item.LongFormText); // currently only have one description per item.
        SetupPages();
    }

    public void OnNextPage()
    {
        // Both paging methods keep CurPage between 0 and Description.Count - 1 and do nothing at
        // either end.
        if (CurPage + 1 < Description.Count)
        {
            CurPage++;
            SetupPages();
        }
    }

    public void OnPrevPage()
    {
        if (CurPage - 1 >= 0)
        {
            CurPage--;
            SetupPages();
        }
    }

    private void SetupPages()
    {
        // With more than one page the counter is filled from CurPage + 1 and the count, e.g.
        // CurPage 1 of 3 passes "2" and "3"; a single page hides both buttons and clears the
        // counter.
        if (Description.Count > 1)
        {
            PageNumberBg.SetActive(true);
            PaperPageText.SetText(Description[CurPage]);
            PrevButton.SetActive(CurPage >= 1);
            NextButton.SetActive(CurPage + 1 < Description.Count);
            PagesText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_PageNum", (CurPage + 1).ToString(), Description.Count.ToString()));
        }
        else
        {
            // Reads page 0 unconditionally, so Description must hold at least one page before
            // SetupPages runs.
            PaperPageText.SetText(Description[0]);
            PagesText.SetText("");
            PrevButton.SetActive(false);
            NextButton.SetActive(false);

        }
    }

    public void OnClose()
    {
        Destroy(this.gameObject);
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        // Only Cancel acts, and only when its value reads as pressed; Move and Confirm are
        // registered but fall through.
        switch (action)
        {
            case "Cancel":
                if (inputValue.AsBool)
                {
                    OnClose();
                }
                break;
        }

        return false;
    }
}
