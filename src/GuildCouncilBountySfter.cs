/*
 * Lists the bounties held against the player as selectable rows and lets the player bribe one
 * away. BuildList clears the scroll content and creates a GuildCouncilBountRowItem for each bounty
 * in the realm's BountiesManager, wiring each row to SelectCallback. A confirmed payoff calls
 * PayOffBounty and rebuilds the list. Each row decides in SetBounty how it reads: bounties under
 * 30 days old show as under investigation, and those above the guild's payoff level as unbribable.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class GuildCouncilBountRowItem : GridListItem
{
    public BountyAgainstPlayer Bounty;
    [SerializeField]
    private TextMeshProUGUI CreatorText;

    [SerializeField]
    private TextMeshProUGUI AmountText;

    /// <summary>
    /// Cleared only when severity exceeds the guild's payoff level. Rows under 30 days old keep it
    /// true, and SelectCallback blocks them with its own age check instead.
    /// </summary>
    public bool CanPayOff = true;

    public void SetBounty(BountyAgainstPlayer bounty)
    {
        Bounty = bounty;
        CreatorText.SetText(bounty.BountyCreator + " " + $"{Bounty.Severity}");
        // Age in days since creation: a bounty created on day 100 reads as under investigation on
        // day 120 (age 20). On day 130 its age is 30, and it shows an amount.
        if (WorldInfo.Instance.CurrentDaySinceStartOfTime - bounty.CreationDate < 30)
        {
            AmountText.SetText("Emissary is looking into details");
        }
        else if (Bounty.Severity <= GuildManager.Instance.Upgrades.GetBountyPayoffLevel())
        {
            // The row shows twice the bribe amount, followed by the coin abbreviation.
            AmountText.SetText(Bounty.GetBribeAmount() * 2 + Utility.CoinAbbrev);
        }
        else
        {
            CanPayOff = false;
            AmountText.SetText("Unable to bribe.");
        }
    }
}
public class GuildCouncilBountyScreen : InputHandlerBase
{
    [SerializeField]
    private TioScrollRect Tsr;

    [SerializeField]
    private GameObject ListItemPrefab;

    [SerializeField]
    private TextMeshProUGUI Header;

    [SerializeField]
    private TextMeshProUGUI Description;

    public GuildManagementCouncil Screen;

    private FactionRowItem CurItem;

    public void Awake()
    {
        Header.SetText(I2.Loc.ScriptLocalization.tio_GuildReputationHeader);
        // The scroll rect calls UpdateDescription whenever focus moves; it writes fixed text.
        Tsr.FocusChangeCallback = UpdateDescription;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);
        // The list is rebuilt each time the screen is enabled, and OnDisable destroys the rows.
        BuildList();
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("MoveAlt", "Navigate"));
        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();
    }

    /// <summary>
    /// The popup names GetPayoffAmount, which is not the amount the row displays. Rows that cannot be
    /// paid off, or are still under investigation, open no popup.
    /// </summary>
    public void SelectCallback(GridListItem item, PointerEventData eventData)
    {
        GuildCouncilBountRowItem row = item as GuildCouncilBountRowItem;
        if (!row.CanPayOff || WorldInfo.Instance.CurrentDaySinceStartOfTime - row.Bounty.CreationDate < 30)
        {
            return;
        }
        GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("PLACEHOLDER",$"PLACEHOLDER : {row.Bounty.BountyDescription}" +
            $"\n\nDo you want to bribe {row.Bounty.BountyCreator} to remove the bounty for {row.Bounty.GetPayoffAmount()}");
        genPop.AddButton(I2.Loc.ScriptLocalization.tio_Confirm, delegate
        {
            RealmSimManager.Instance.BountiesManager.PayOffBounty(row.Bounty);
            BuildList();
            genPop.Shutdown();
        });
        genPop.AddCancelButton();
        genPop.Show();
    }

    public void UpdateDescription(GridListItem listItem)
    {
        string info = "Placeholder text for this.";
        Description.SetText(info);
    }

    private void BuildList()
    {
        // Resets the scroll to the top (1 is the top of a Unity vertical scrollbar). Unity defers
        // Destroy to the end of the frame, so old rows are still present while the new ones are
        // added.
        Tsr.verticalScrollbar.value = 1f;
        foreach (Transform child in Tsr.content.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }

        int i = 0;
        foreach (BountyAgainstPlayer bounty in RealmSimManager.Instance.BountiesManager.Bounties)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(ListItemPrefab, Tsr.content);
            // The row's first child is shown only on even indices (0, 2, 4…), alternating the
            // rows.
            gameObject.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
            gameObject.GetComponent<GuildCouncilBountRowItem>().SetBounty(bounty);
            gameObject.GetComponent<GuildCouncilBountRowItem>().SelectedCallback = SelectCallback;
            i++;
        }

        if (i == 0)
        {
            Description.SetText("Placeholder text, there are currently no bounties on your head so that's good.");
        }
        else
        {
            Description.SetText("Placeholder text, select a bounty to pay off.");
        }
    }

    protected override void OnDisable()
    {
        foreach (Transform child in Tsr.content.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
        base.OnDisable();
    }

    /// <summary>
    /// The scroll rect gets the input first. This handler always returns false, and Cancel asks the
    /// owning council screen to close this one.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        if (!Tsr.HandleInput(action, inputValue))
        {
            switch (action)
            {
                case "Confirm":
                    if (inputValue.AsBool)
                    {
                        Tsr.SelectItem();
                    }
                    break;
                case "Cancel":
                    if (inputValue.AsBool)
                    {
                        Screen.ForceCloseBountyScreen();
                    }
                    return false;
            }
        }
        return false;
    }
}
