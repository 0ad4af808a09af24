/*
 * Shows the guild perks of one category and lets the player spend perk points on them, holding
 * each purchase as provisional until it is applied. BuildLists rebuilds the perk list from
 * GuildManager's upgrade data whenever points or the category change. Hovering a perk fills a
 * separate tier list in a details panel. Purchases spend points at once and are recorded in
 * JustUpgraded; undoing removes each recorded perk's current tier, while applying only clears the
 * record. A non-empty record blocks screen changes and makes tab changes and closing ask for
 * confirmation first.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using I2.Loc;

public class GuildPerkUpgradeScreen : BaseGuildManagementScreen
{
    [SerializeField]
    private GameObject TierInfoPrefab;

    [SerializeField]
    private GameObject PerkPrefab;

    [SerializeField]
    private GameObject BlankPerkPrefab;

    [SerializeField]
    private GameObject DividerPrefab;

    [SerializeField]
    private GameObject DetailsFrame;

    [SerializeField]
    private GameObject ApplyButton;

    [SerializeField]
    private GameObject UndoButton;

    [SerializeField]
    private TioScrollRect PerkScrollList;

    [SerializeField]
    private TioScrollRect TierScrollList;

    [SerializeField]
    private TextMeshProUGUI Header;

    [SerializeField]
    private TextMeshProUGUI NumperksAvailableText;

    [SerializeField]
    private TextMeshProUGUI RenownLevelText;

    [SerializeField]
    private TextMeshProUGUI TierHeaderText;

    /// <summary>
    /// Category whose perks BuildLists shows; it holds the enum's default value until a tab is
    /// chosen.
    /// </summary>
    private PerkCategory Filter;

    /// <summary>
    /// Perks bought since the last apply, undo or tab change, with one entry per purchase; a perk
    /// bought twice appears twice, so undo removes two tiers from it.
    /// </summary>
    private List<GuildPerkData> JustUpgraded = new List<GuildPerkData>();

    private bool usingController;

    public void Awake()
    {
        Header.SetText(ScriptLocalization.tio_PerkUpgradesHeader);
        RenownLevelText.SetText(Utility.RenownIcon + LocalizationManager.GetTranslation("tio_RenownLevel_X", GuildManager.Instance.Upgrades.RenownLevel.ToString()));
        TierHeaderText.SetText("");
        DoHints();
        usingController = TioInputManager.UsingController;
        ApplyButton.SetActive(false);
        UndoButton.SetActive(false);
    }

    /// <summary>
    /// Returns false while any purchase is still provisional.
    /// </summary>
    public override bool CanWeChangeScreens()
    {
        return JustUpgraded.Count == 0;
    }
    
    private void DoHints()
    {
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Purchase Upgrade"));
        // The undo hint appears only while there is something to undo.
        if (JustUpgraded.Count > 0)
        {
            Hints.Add(new HintObject("Confirm Action", "Undo Upgrades"));
        }
        Hints.Add(new HintObject("Cancel", "Close"));

        UpdateHints();
    }

    /// <summary>
    /// On a switch to controller the perk list is focused at its origin; on a switch back to mouse
    /// its highlight is cleared. usingController holds last frame's state, so each switch is acted
    /// on once.
    /// </summary>
    public new void Update()
    {
        if (TioInputManager.UsingController && !usingController)
        {
            PerkScrollList.FocusOnPosition(Vector2.zero);
        }
        else if (!TioInputManager.UsingController && usingController)
        {
            PerkScrollList.SetCurHighlight(null);
        }
        usingController = TioInputManager.UsingController;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevTab", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("NextTab", HandleInput, this));

        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm Action", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Open Upgrades", HandleInput, this));


        HasSoloFocus = true;
        UpdateHints();
        DetailsFrame.SetActive(false);
        TioInputManager.Instance.SetReticleVisible(true);
        
        // Lists are built on every enable, and OnDisable destroys them again.
        BuildLists();
    }

    private void DestroyLists()
    {
        foreach (Transform t in PerkScrollList.content)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in TierScrollList.content)
        {
            Destroy(t.gameObject);
        }
    }

    private void BuildLists()
    {
        DestroyLists();

        if (TioInputManager.UsingController)
        {
            PerkScrollList.SetCurSelection();
        }

        NumperksAvailableText.SetText(Utility.CompanyPerksIcon + LocalizationManager.GetTranslation("tio_PerkPointsAvailable_X", GuildManager.Instance.Upgrades.PerkPoints.ToString()));
        
        List<GuildPerkData> Tier0 = new List<GuildPerkData>();
        List<GuildPerkData> Tier1 = new List<GuildPerkData>();
        List<GuildPerkData> Tier2 = new List<GuildPerkData>();
        // Only perks whose first upgrade is Active are listed, bucketed by that upgrade's Tier;
        // any tier other than 0 or 1 goes into the third bucket.
        foreach (GuildPerkData perk in GuildManager.Instance.Upgrades.PerksByCategory[Filter])
        {
            if (perk.Upgrades[0].Active)
            {
                if (perk.Upgrades[0].Tier == 0)
                    Tier0.Add(perk);
                else if (perk.Upgrades[0].Tier == 1)
                    Tier1.Add(perk);
                else
                    Tier2.Add(perk);
            }
        }

        // Emits perks round-robin over tiers 0, 1 and 2, taking the next perk from each bucket and
        // placing a blank item where a bucket has run out, so each run of three items holds one
        // slot per tier. With two tier-0 perks A and C, one tier-1 perk B and none of tier 2, the
        // order is A, B, blank, C. The loop stops once every bucket is empty, so the last run may
        // be short.
        int tier = 0;
        while (Tier0.Count > 0 || Tier1.Count > 0 || Tier2.Count > 0)
        {
            GuildPerkData perk = null;
            if (tier == 0 && Tier0.Count > 0)
            {
                perk = Tier0[0];
                Tier0.RemoveAt(0);
            }
            else if (tier == 1 && Tier1.Count > 0)
            {
                perk = Tier1[0];
                Tier1.RemoveAt(0);
            }
            else if (tier == 2 && Tier2.Count > 0)
            {
                perk = Tier2[0];
                Tier2.RemoveAt(0);
            }

            if (perk == null)
            {
                GameObject blankItem = Instantiate(BlankPerkPrefab, PerkScrollList.content);
                blankItem.SetActive(true);
            }
            else
            {
                PerkScreenItem listItem = Instantiate(PerkPrefab, PerkScrollList.content).GetComponent<PerkScreenItem>();
                listItem.Screen = this;
                listItem.SetPerk(perk);
            }

            tier++;
            if (tier >= 3)
                tier = 0;
        }
        // Refreshes the world info display and forces a canvas layout so the new items are sized
        // within this frame.
        WorldInfo.Instance.RefreshUiInfo();
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Spending is done by SpendPerkPoints, and nothing changes when it returns false. On success
    /// the purchase is recorded and the list is rebuilt so the point total and perk items update.
    /// </summary>
    public void AttemptPurchaseUpgrade(GuildPerkData perk)
    {
        if (GuildManager.Instance.Upgrades.SpendPerkPoints(perk))
        {
            JustUpgraded.Add(perk);
            DoHints();
            BuildLists();
            ApplyButton.SetActive(true);
            UndoButton.SetActive(true);
        }
    }

    /// <summary>
    /// Reverses provisional purchases by removing each recorded perk's current tier, then clears
    /// the record and rebuilds the list.
    /// </summary>
    private void _UndoUpgrades()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        foreach (GuildPerkData perk in JustUpgraded)
        {
            perk.RemoveCurrentTier();
        }
        JustUpgraded = new List<GuildPerkData>();
        DoHints();
        BuildLists();
        ApplyButton.SetActive(false);
        UndoButton.SetActive(false);
    }

    private void _ChangeTab(PerkCategory cat)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        // Choosing the tab that is already active does nothing beyond the click sound.
        if (cat != Filter)
        {
            // With purchases pending, the tab change waits for the popup. Its apply button
            // switches tabs, which clears the record and so keeps the purchases; cancel leaves
            // both tab and record as they were.
            if (JustUpgraded.Count > 0)
            {
                GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Confirm Upgrades", "Are you sure you want to apply your upgrades?", clickOffToClose: true);
                pop.AddButton("Apply Upgrades", delegate
                {
                    _DoTabChange(cat);
                    pop.Shutdown();
                });
                pop.AddCancelButton(delegate
                {
                    pop.Shutdown();
                });
                pop.Show(suppressAudio: true);
            }
            else
            {
                _DoTabChange(cat);
            }
        }
    }

    /// <summary>
    /// Applying only forgets the record: the points were spent at purchase, so afterwards undo has
    /// nothing to reverse.
    /// </summary>
    public void ApplyUpgrades()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        JustUpgraded = new List<GuildPerkData>();
        ApplyButton.SetActive(false);
        UndoButton.SetActive(false);
        DoHints();
    }

    public void UndoUpgrades()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        _UndoUpgrades();
    }

    /// <summary>
    /// Clears the provisional record before switching, so purchases made in the old category stay
    /// applied.
    /// </summary>
    private void _DoTabChange(PerkCategory cat)
    {
        JustUpgraded = new List<GuildPerkData>();
        Filter = cat;
        DoHints();
        BuildLists();
        ApplyButton.SetActive(false);
        UndoButton.SetActive(false);
    }

    public void OnGeneralTab()
    {
        _ChangeTab(PerkCategory.General);
    }

    public void OnExpeditionsTab()
    {
        _ChangeTab(PerkCategory.Expeditions);
    }

    public void OnTrainingTab()
    {
        _ChangeTab(PerkCategory.Training);
    }

    public void OnCouncilTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "Only the general tab is available in this build", clickOffToClose: true);
        pop.AddCloseButton();
        pop.Show(suppressAudio: true);
    }

    public void OnAlchemyTab()
    {
        _ChangeTab(PerkCategory.Alchemy);
    }


    public void OnPointerExitPerk(GuildPerkData perk)
    {
        DetailsFrame.SetActive(false);
    }
    
    /// <summary>
    /// Rebuilds the tier list for the hovered perk with one entry per Active upgrade and a divider
    /// before every entry after the first. The header takes the label of CurUpgradeMin0.
    /// </summary>
    public void OnHoverPerk(GuildPerkData perk)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.MouseOver);
        foreach (Transform t in TierScrollList.content)
        {
            Destroy(t.gameObject);
        }

        TierHeaderText.SetText(perk.CurUpgradeMin0.Label);
        var curRenown = GuildManager.Instance.Upgrades.RenownLevel;

        var i = 1;
        foreach (GuildPerkUpgrade t in perk.Upgrades)
        {
            if (t.Active)
            {
                if (i > 1 && i <= perk.Upgrades.Count)
                {
                    GameObject dividerItem = Instantiate(DividerPrefab, TierScrollList.content.transform);
                    dividerItem.GetComponent<RectTransform>().sizeDelta = new Vector2(385, 6);
                }
                
                var t2 = "(";
                for (var j = 0; j < i; j++)
                {
                    t2 += "I";
                }

                t2 += ") ";

                // Status checks run in the order renown, prerequisite, unlocked, so only the first
                // unmet requirement is shown. At renown 2, the first entry needing level 3 reads
                // "<color=red>(I)  Requires Renown Level 3".
                if (t.RequiredRenownLevel > curRenown)
                {
                    t2 = "<color=red>" + t2 + " Requires Renown Level " + t.RequiredRenownLevel;
                }
                else if (!GuildManager.Instance.Upgrades.HasPerkById(t.PrerequisiteId))
                {
                    // The prerequisite's display label comes from PerksById, keyed by
                    // PrerequisiteId.
                    t2 = "<color=red>" + t2 + " Requires " + GuildManager.Instance.Upgrades.PerksById[t.PrerequisiteId].Label;
                }
                else if (!t.IsUnlocked)
                {
                    t2 = t2 + "Available";
                }
                else
                {
                    t2 = t2 + "Complete";
                }

                
                // The tier prefab's first child receives the status text and its second child the
                // description.
                GameObject newItem = Instantiate(TierInfoPrefab, TierScrollList.content.transform);
                newItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(t2);
                newItem.transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(t.Description);

                i++;
            }
        }
        // Forces layout before showing the panel so its size reflects the new entries.
        Canvas.ForceUpdateCanvases();
        DetailsFrame.SetActive(true);

        // Positioning is left to _delayHover so the panel is placed only after layout has settled.
        StartCoroutine(_delayHover());
    }

    private IEnumerator _delayHover()
    {
        // never show the hover box in default position in case it sizes off screen
        (DetailsFrame.transform as RectTransform).anchoredPosition = new Vector2(9999, 999); // hide it though it still has size
        // Waits past the end of this frame and one more frame before moving the panel to its fixed
        // position at (860, -47).
        yield return new WaitForEndOfFrame();
        yield return null;
        (DetailsFrame.transform as RectTransform).anchoredPosition = new Vector2(860, -47);
    }

    protected override void OnDisable()
    {
        DestroyLists();
        base.OnDisable();
    }

    /// <summary>
    /// Closing with pending purchases asks first. Confirming destroys the screen and keeps the
    /// purchases, since their points were already spent, while cancel leaves the screen open.
    /// </summary>
    protected override void OnCloseButton()
    {
        if (JustUpgraded.Count > 0)
        {
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Confirm Upgrades", "Are you sure you want to apply your upgrades and close the screen?", clickOffToClose: true);
            pop.AddButton("Apply Upgrades", delegate
            {
                Destroy(gameObject);
                pop.Shutdown();
            });
            pop.AddCancelButton(delegate
            {
                pop.Shutdown();
            });
            pop.Show(suppressAudio: true);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The perk list gets first claim on each action. Confirm selects the list's current item.
    /// Confirm Action undoes pending purchases only when there are any. Open Upgrades and Cancel
    /// both go through CloseButtonCallback without marking the action handled.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool handled = PerkScrollList.HandleInput(action, inputValue);
        if (!handled)
        {
            switch (action)
            {
                case "NextTab":
                {
                    break;
                }
                case "PrevTab" :
                {
                    break;
                }

                case "Confirm":
                {
                    if (inputValue.AsBool)
                    {
                        PerkScrollList.SelectItem();
                        handled = true;
                    }
                    break;
                }
                
                case "Confirm Action":
                {
                    if (inputValue.AsBool && JustUpgraded.Count > 0)
                    {
                        _UndoUpgrades();
                    }
                    break;
                }

                case "Open Upgrades":
                case "Cancel":
                {
                    if (inputValue.AsBool)
                    {
                        CloseButtonCallback();
                    }
                    break;
                }
            }
        }
        return handled;
    }
}
