/*
 * Drives the party-selection screen shown before a mission: it lists guild members who are not yet
 * in any party, lets the player move them into the current team's party, and fills in the quest,
 * ally and scouting-report panels. Picking a roster card calls AddPersonToFormation, which adds
 * the character to the PartyManager party, swaps the roster card for a party card on
 * PrepareForDungeonScreen and claims a slot in a 3x3 grid of positions. RemovePersonFromFormation
 * reverses those steps, and BuildList redraws the roster after each membership change. OnEnable
 * resets the cards and grid, while Setup runs once to configure teams and place forced members.
 * Team swapping only clears and redraws the cards and grid; it does not change who is in each
 * party.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using UnityEngine;
using UnityEngine.UI;

public class NewMissionPartySelectScreen : InputHandlerBase
{

    [SerializeField]
    private TioScrollRect Tsr;

    [SerializeField]
    private GameObject RosterCardPrefab;

    [SerializeField]
    private GameObject PartyCardPrefab;

    [SerializeField]
    private TMPro.TextMeshProUGUI Header;

    [SerializeField]
    private UiHintObject TopHint;

    [SerializeField]
    private TMPro.TextMeshProUGUI QuestNameText;

    [SerializeField]
    private TextWithTooltip QuestDescriptionText;


    [SerializeField]
    private TMPro.TextMeshProUGUI AdvanceButtonText;

    [SerializeField]
    private TMPro.TextMeshProUGUI ObjectiveHeader;

    [SerializeField]
    private TMPro.TextMeshProUGUI ObjectiveText;

    [SerializeField]
    private TMPro.TextMeshProUGUI RewardHeader;

    [SerializeField]
    private TMPro.TextMeshProUGUI RewardText;

    [SerializeField]
    private UnityEngine.UI.VerticalLayoutGroup AdditionalQuestDetailsLayoutGroup;

    [SerializeField]
    private TMPro.TextMeshProUGUI Mod1Text;

    [SerializeField]
    private TMPro.TextMeshProUGUI Mod2Text;

    [SerializeField]
    private TMPro.TextMeshProUGUI AllyText;

    [SerializeField]
    private UnityEngine.UI.Image AllyImage0;

    [SerializeField]
    private UnityEngine.UI.Image AllyImage1;

    [SerializeField]
    private UnityEngine.UI.Image AllyImage2;

    [SerializeField]
    private UnityEngine.UI.Image AllyImage3;

    [SerializeField]
    private UnityEngine.UI.Image AllyImage4;

    [SerializeField]
    private GameObject ScoutingReport;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage0;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage1;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage2;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage3;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage4;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage5;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage6;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage7;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage8;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage9;

    [SerializeField]
    private UnityEngine.UI.Image ScoutingReportImage10;

    [SerializeField]
    private Button SwapViewTeamButton;

    /// <summary>
    /// Roster cards currently shown under Tsr.content; AddPersonToFormation looks characters up
    /// here to remove their card and choose the next highlight.
    /// </summary>
    List<PartySelectCompactListItem> mRosterCards = new List<PartySelectCompactListItem>();

    /// <summary>
    /// Subset of Roster that may join a party: GetRoster(true), minus temporarily benched
    /// characters (filtered in OnEnable). AddPersonToFormation rejects anyone missing from it.
    /// </summary>
    private IList<BaseClass> RosterAvailable;
    private IList<BaseClass> Roster;

    [SerializeField]
    private PrepareForDungeonScreen PrepareForDungeonScreen;

    /// <summary>
    /// Indexed [column, row] by casting the combat position enums, so both casts must land in 0..2.
    /// A cell holds the occupant's UNIQUE_ID, and ShortGuid.Empty marks it as free.
    /// </summary>
    private ShortGuid[,] GridPositions =
    {
        {ShortGuid.Empty, ShortGuid.Empty, ShortGuid.Empty},
        {ShortGuid.Empty, ShortGuid.Empty, ShortGuid.Empty},
        {ShortGuid.Empty, ShortGuid.Empty, ShortGuid.Empty}
    };


    private RosterSortEnum CurSort = RosterSortEnum.Available;
    public void Awake()
    {
        Header.SetText(ScriptLocalization.tio_PartySelectHeader);
        ObjectiveHeader.SetText("Objectives");
        RewardHeader.SetText("Rewards");


        // The label reads "Venture Forth" only for forced 1x1 dungeons when the guild lacks the
        // overworldProvisions1 perk; every other case reads "Select Provisions".
        AdvanceButtonText.SetText(QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon && !GuildManager.Instance.Upgrades.HasPerkById("overworldProvisions1") ? "Venture Forth" : "Select Provisions");
    }

    private bool IsSetup = false;
    public bool UsingMultipleTeams = false;
    public void Setup()
    {
        // IsSetup is never reset here, so this block runs once for the lifetime of the component,
        // unlike OnEnable.
        if(!IsSetup)
        {
            UsingMultipleTeams = TIO.Quests.QuestAndDialogueLoader.Instance.NextDungeonAllowMultipleTeams;
            // The loader's multiple-teams flag is consumed: it is copied here, then cleared on the
            // loader.
            TIO.Quests.QuestAndDialogueLoader.Instance.NextDungeonAllowMultipleTeams = false;
            PartyManager.Instance.ConfigureNumberOfTeams(UsingMultipleTeams == true ? 2 : 1);
            SwapViewTeamButton.gameObject.SetActive(UsingMultipleTeams);
            IsSetup = true;

            // Each forced member joins the party of its assigned team. For teams other than 0, the
            // card and grid slot created by AddPersonToFormation are removed again
            // (removeFromParty false keeps membership), so only team 0 appears when the screen
            // opens.
            foreach (GuildManager.ForcedToTeamClass forcedMember in GuildManager.Instance.ForcedToTeamList)
            {
                PartyManager.Instance.ChangeTeam(forcedMember.Team);
                AddPersonToFormation(forcedMember.Bc, true);
                if(forcedMember.Team != 0)
                {
                    RemovePersonFromFormation(forcedMember.Bc, false);
                }
            }
            // The view starts on team 0 to match ShowingTeam1 below.
            PartyManager.Instance.ChangeTeam(0);

            ShowingTeam1 = true;
            BuildList();
        }
    }

    public void OnSwapTeamClicked()
    {
        ShowingTeam1 = !ShowingTeam1;

        // Clears the outgoing team's cards and grid slots without touching party membership, so
        // both teams keep their members while only one is drawn at a time.
        foreach (BaseClass chara in PartyManager.Instance.GetCurrentParty())
        {
            RemovePersonFromFormation(chara, false);
        }



        if (ShowingTeam1)
        {
            SwapViewTeamButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText("Team 1");
            PartyManager.Instance.ChangeTeam(0);
        }
        else
        {
            SwapViewTeamButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText("Team 2");
            PartyManager.Instance.ChangeTeam(1);
        }

        // Redraws the incoming team with addToParty false, which skips the party-size check and
        // the AddPartyMember call.
        foreach (BaseClass chara in PartyManager.Instance.GetCurrentParty())
        {
            AddPersonToFormation(chara, false);
        }

        BuildList();
    }


    public override void OnEnable()
    {
        base.OnEnable();

        // Each enable starts from an empty card list and an empty grid. Forced members are placed
        // only by Setup, so cards for the current party are rebuilt elsewhere (for example by the
        // team swap).
        mRosterCards = new List<PartySelectCompactListItem>();

        GridPositions = new ShortGuid[,]
        {
                {ShortGuid.Empty, ShortGuid.Empty, ShortGuid.Empty},
                {ShortGuid.Empty, ShortGuid.Empty, ShortGuid.Empty },
                {ShortGuid.Empty, ShortGuid.Empty, ShortGuid.Empty }
        };

        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm Action", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("ScrollWheel", HandleInput, this));

        // Takes exclusive focus so other input handlers do not also react while this screen is
        // open.
        HasSoloFocus = true;

        TioInputManager.Instance.SetReticleVisible(true);

        Roster = GuildManager.Instance.GetRoster();
        RosterAvailable = GuildManager.Instance.GetRoster(true);
        // Benched characters are dropped here, so the "available/total" count in the top hint
        // excludes them as well.
        RosterAvailable = RosterAvailable.Where(d => !GuildManager.Instance.TempBenchedCharacters.Contains(d)).ToList();
        BuildList();

        Hints = new List<HintObject>();

        // Navigation, select and sort hints appear only if someone can be picked. The Start hint
        // is always added.
        if (RosterAvailable.Count > 0)
        {
            Hints.Add(new HintObject("MoveAlt", "Navigate"));
            Hints.Add(new HintObject("Confirm", "Select Character"));
            Hints.Add(new HintObject("Sort", "Sort"));
        }

        if (PrepareForDungeonScreen.AllowExit)
        {
            Hints.Add(new HintObject("Cancel", "Close"));
        }

        Hints.Add(new HintObject("Confirm Action", "Start"));

        UpdateHints();

        // The -1 difficulty is what the no-quest branch below passes to the skull text and
        // tooltip.
        PartyManager.Instance.CurrentDungeonDifficulty = -1;

        Mod1Text.SetText("");
        Mod2Text.SetText("");

        CachedQuest cq = GuildManager.Instance.GetActiveQuestByNodeName(PartyManager.Instance.CurrentlActiveQuestBeingRun);
        Image[] allyImages = new Image[]
        {
            AllyImage0, AllyImage1, AllyImage2, AllyImage3, AllyImage4
        };

        // If no quest is tied to the running quest node, it falls back to the quest named by the
        // destination node, but only when that destination is a dungeon node equal to the last
        // world-map node.
        if(cq == null && GuildManager.Instance.DestinationNode is DungeonTravelDestinationObj && GuildManager.Instance.DestinationNode == GuildManager.Instance.LastWorldMapNode)
        {
            cq = GuildManager.Instance.GetActiveQuestByNodeName((GuildManager.Instance.DestinationNode as DungeonTravelDestinationObj).QuestNodeName);
        }

        if (cq == null)
        {
            SetScoutingReport(PrepareForDungeonScreen.ScoutingReportOverride);

            QuestNameText.SetText(ScriptLocalization.tio_PartySelectNoQuestName);
            QuestDescriptionText.SetText(Utility.GetDifficultySkulls(PartyManager.Instance.CurrentDungeonDifficulty, true) + ScriptLocalization.tio_PartySelectNoQuestNameDesc, Utility.GetDifficultySkullTooltip(PartyManager.Instance.CurrentDungeonDifficulty));
            if (!PrepareForDungeonScreen.AllowExit)
            {
                ObjectiveText.SetText("Survive <color=red>(Cannot retreat)</color>");
            }
            else
            {
                ObjectiveText.SetText("Survive");
            }
            RewardText.SetText("---");
            PartyManager.Instance.InitTempMembers();
        }
        else
        {
            // Any failure while looking up the two dungeon mods is swallowed, leaving both mod
            // texts at the empty string set above.
            try
            {
                if (!QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
                {
                    Mod1Text.SetText(DynamicDataManager.Instance.DungeonMods[cq.DungeonMods[0]].Name);
                    Mod1Text.GetComponent<UiElementWithTooltip>().SetTooltip(DynamicDataManager.Instance.DungeonMods[cq.DungeonMods[0]].Description);

                    Mod2Text.SetText(DynamicDataManager.Instance.DungeonMods[cq.DungeonMods[1]].Name);
                    Mod2Text.GetComponent<UiElementWithTooltip>().SetTooltip(DynamicDataManager.Instance.DungeonMods[cq.DungeonMods[1]].Description);
                }
            }
            catch (System.Exception)
            { }
            

            QuestNameText.SetText(ScriptedSceneUiPanel.ParseText(cq.Name, cq));
            if(QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
            {
                QuestDescriptionText.SetText(Utility.GetDifficultySkulls(cq.Difficulty, true), Utility.GetDifficultySkullTooltip(PartyManager.Instance.CurrentDungeonDifficulty));
            }
            else
            {
                QuestDescriptionText.SetText(Utility.GetDifficultySkulls(cq.Difficulty, true) + "  Mission Length: " + cq.GetDungeonLengthString()  + "  Location: " + TileEngineHelper.Instance.GetTilesetDetails(cq.TileSet).Name, Utility.GetDifficultySkullTooltip(PartyManager.Instance.CurrentDungeonDifficulty));
            }

            string objective = "";
            // Joins objectives as bullet lines with a newline only between entries: two objectives
            // A and B give "• A\n• B" with no trailing newline.
            for (int i = 0; i < cq.Objectives.Count; i++)
            {
                objective += Utility.BulletPointIcon + " " + cq.Objectives[i].ShortDescription;
                if (i != cq.Objectives.Count - 1)
                {
                    objective += "\n";
                }
            }

            if (!PrepareForDungeonScreen.AllowExit)
            {
                objective += "\n\n<color=red>Unable to retreat.</color>";
            }

            ObjectiveText.SetText(Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(objective, cq)));
            // Forces TextMeshPro to rebuild the mesh now, so the text's new size is in place
            // before the layout reset queued below.
            ObjectiveText.ForceMeshUpdate();
            ObjectiveText.UpdateVertexData();


            RewardText.SetText(Utility.CoinAbbrev + cq.Rewards.goldReward + "  " + Utility.RenownIcon + cq.Rewards.xpReward);


            // The layout group's size is reset one frame later (see _frameDelay), after the new
            // text has been laid out.
            StartCoroutine(_frameDelay());

            // A non-empty override from PrepareForDungeonScreen takes priority over the quest's
            // own enemy category group.
            SetScoutingReport((PrepareForDungeonScreen.ScoutingReportOverride == null || PrepareForDungeonScreen.ScoutingReportOverride == "") ? cq.EnemyCategoryGroup : PrepareForDungeonScreen.ScoutingReportOverride);
        }


        IList<TempPartyMember> tempMembers = GuildManager.Instance.GetTempPartyMembers();
        int count = 0;

        // Temp members are reset before this loop re-adds them, so allies from a previous opening
        // are not carried over.
        PartyManager.Instance.InitTempMembers();

        foreach (var tempMember in tempMembers)
        {
            if (tempMember.CharacterClass.IsAlive)
            {
                // An ally qualifies when there is no quest, when its quest node matches the
                // running quest, or when it has no quest node at all.
                if (cq == null || cq.Quest.NodeName == tempMember.QuestNodeId || tempMember.QuestNodeId == null || tempMember.QuestNodeId == "")
                {
                    // Only as many allies as there are portrait slots (five) join the party.
                    // Further qualifying allies are skipped and are not added.
                    if (count < allyImages.Length)
                    {
                        PartyManager.Instance.AddTempCharacter(tempMember.CharacterClass);
                        allyImages[count].overrideSprite = tempMember.CharacterClass.PortraitImage;
                        allyImages[count].sprite.texture.filterMode = FilterMode.Point;
                        allyImages[count++].gameObject.SetActive(true);
                    }
                }
            }
        }

        // Unused portrait slots are hidden. The "Allies" label appears only when at least one ally
        // was placed.
        for (int i = count; i < allyImages.Length; i++)
        {
            allyImages[i].gameObject.SetActive(false);
        }
        if(count == 0)
        {
            AllyText.SetText("");
        }
        else
        {
            AllyText.SetText("Allies");
        }
    }
    private void SetScoutingReport(string enemyCategoryGroup)
    {
        // A null or empty group hides the whole report.
        if(string.IsNullOrEmpty(enemyCategoryGroup))
        {
            ScoutingReport.SetActive(false);
            return;
        }


        // Portraits fill these slots in order, and the loop below stops once all nine are used.
        Image[] reportImages = new Image[]
        {
            ScoutingReportImage0, ScoutingReportImage1, ScoutingReportImage2, ScoutingReportImage3,
            ScoutingReportImage4, ScoutingReportImage5, ScoutingReportImage6, ScoutingReportImage7,
            ScoutingReportImage8
        };
        List<GroupingScoutingReport> sRep = CombatEncounterManager.Instance.GetScoutingReport(enemyCategoryGroup);
        // When the combat manager has no report for the group, the string itself is parsed as
        // comma-separated "Name:Portrait" pairs. For example, "Rats:rat,Bats:bat" gives two
        // entries. A string with no comma gives an empty list, which hides the report.
        if(sRep == null || sRep.Count == 0)
        {
            sRep = new List<GroupingScoutingReport>();
            if (enemyCategoryGroup.Contains(","))
            {
                string[] entries = enemyCategoryGroup.Split(new char[] { ',' });
                foreach (string s in entries)
                {
                    string[] nameAndPortrait = s.Split(':');
                    sRep.Add(new GroupingScoutingReport()
                    {
                        Name = nameAndPortrait[0],
                        Portrait = nameAndPortrait[1],
                    });
                }
            }
        }

        int count = 0;

        // An entry is shown only if its PNG exists in the portraits folder. Missing files are
        // skipped silently, and exceptions are logged per entry so the remaining entries are still
        // tried.
        for (int i = 0; i < sRep.Count; i++)
        {
            try
            {
                string ImagePath = null;
                ImagePath = SystemsManager.Instance.DATA_COMBATGROUPINGS_PORTRAITS_FOLDER + sRep[i].Portrait;
                if (System.IO.File.Exists(ImagePath + ".png"))
                {
                    var fileData = System.IO.File.ReadAllBytes(ImagePath + ".png");
                    // The 2x2 size is only a placeholder; LoadImage resizes the texture to the
                    // PNG's real dimensions.
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(fileData);
                    if (tex != null)
                    {
                        tex.filterMode = FilterMode.Point;
                        // The sprite covers the whole texture with its pivot at the bottom-left
                        // corner (Vector2.zero).
                        Sprite sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
                        reportImages[count].GetComponent<UiElementWithTooltip>().SetTooltip( sRep[i].Name);
                        reportImages[count].gameObject.SetActive(true);
                        reportImages[count++].overrideSprite = sprite;
                        if (count >= reportImages.Length)
                        {
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("ScoutingReport Error " + e.Message);
            }
        }
        // An empty result hides the whole report. Slots past the last filled one are hidden either
        // way.
        if(count == 0)
        {
            ScoutingReport.SetActive(false);
        }
        for(int i = count;i< reportImages.Length;i++)
        {
            reportImages[i].gameObject.SetActive(false);
        }
    }

    IEnumerator _frameDelay()
    {

        // Waits one frame so the text updates made in OnEnable have been laid out before the size
        // reset.
        yield return null;
        AdditionalQuestDetailsLayoutGroup.GetComponent<RectTransform>().sizeDelta = Vector2.zero;


    }

    /// <summary>
    /// Shows the remove buttons on every party card again; OnAdvance hides them.
    /// </summary>
    public void ReturnToScreen()
    {
        foreach (var item in this.PrepareForDungeonScreen.mPartyCards)
        {
            item.RemoveButton.SetActive(true);
        }
    }

    public void OnAdvance()
    {
        foreach (var item in this.PrepareForDungeonScreen.mPartyCards)
        {
            item.RemoveButton.SetActive(false);
        }
    }

    /// <summary>
    /// Roster cards add their character, as long as the party card count is below the maximum and
    /// the character is not already in the current party. Any other item is treated as a party card
    /// to remove.
    /// </summary>
    public override void SelectItem(GridListItem item)
    {
        if (item is PartySelectCompactListItem)
        {
            if (this.PrepareForDungeonScreen.mPartyCards.Count < PartyManager.Instance.MAX_PARTY_MEMBERS)
            {
                PartySelectCompactListItem rosterItem = item as PartySelectCompactListItem;
                if (!PartyManager.Instance.GetCurrentParty().Contains(rosterItem.Character))
                {
                    AddPersonToFormation(rosterItem.Character, true);
                }
            }
        }
        else
        {
            GuildMemberPartySelectCard partyCard = item as GuildMemberPartySelectCard;
            // Forced team members cannot be removed; a popup explains why and the card stays.
            foreach(GuildManager.ForcedToTeamClass forcedMember in GuildManager.Instance.ForcedToTeamList)
            {
                if(partyCard.Character == forcedMember.Bc)
                {
                    GenPop ggp = PopupManager.Instance.SpawnGenPop("Cannot Remove From Team", forcedMember.Bc.CharacterInfo.FirstName + " is required to be on this team.");
                    ggp.AddOkButton();
                    ggp.Show();
                    return;
                }
            }
            RemovePersonFromFormation(partyCard.Character, true);
            Destroy(partyCard.gameObject);
        }
    }

    /// <summary>
    /// Clears and rebuilds the roster list from Roster using the current sort. Characters who
    /// belong to any team's party are left out.
    /// </summary>
    void BuildList()
    {
        string sortText = "";
        List<BaseClass> sortedRoster;
        var cardsParent = Tsr.content.transform;
        foreach (Transform child in cardsParent)
        {
            // Unity destroys these objects at the end of the frame; the new list is held in
            // mRosterCards, not read back from the children.
            Destroy(child.gameObject);
        }

        mRosterCards = new List<PartySelectCompactListItem>();


        sortedRoster = new List<BaseClass>();


        switch (CurSort)
        {
            case RosterSortEnum.Available:
                sortText = ScriptLocalization.tio_Available;
                // OrderBy is stable, so the second sort puts available characters first (false
                // sorts before true) and keeps fatigue order within each group. For example,
                // fatigue 3 available, 1 unavailable and 0 available end up as 0, 3, 1.
                sortedRoster = Roster.OrderBy(d => d.FatigueDays).ToList();
                sortedRoster = sortedRoster.OrderBy(d => !d.IsAvailableForDuty()).ToList();
                break;
            case RosterSortEnum.CostHigh:
                sortText = ScriptLocalization.tio_CostHigh;
                sortedRoster = Roster.OrderByDescending(d => d.Contract.YearlySalaryBase).ToList();
                break;
            case RosterSortEnum.CostLow:
                sortText = ScriptLocalization.tio_CostLow;
                sortedRoster = Roster.OrderBy(d => d.Contract.YearlySalaryBase).ToList();
                break;
            case RosterSortEnum.Age:
                sortText = ScriptLocalization.tio_Age;
                sortedRoster = Roster.OrderByDescending(d => d.CharacterInfo.GetAge()).ToList();
                break;
            case RosterSortEnum.Level:
                sortText = ScriptLocalization.tio_Level;
                sortedRoster = Roster.OrderByDescending(d => d.XP).ToList();
                break;
            case RosterSortEnum.Loyalty:
                sortText = ScriptLocalization.tio_Loyalty;
                sortedRoster = Roster.OrderBy(d => d.Loyalty).ToList();
                break;
        }
        // Party members are removed from sortedRoster as they are found; j-- keeps the index on
        // the element that shifts into the removed slot.
        for(int j=0;j< sortedRoster.Count;j++)
        {
            bool inNoParty = true;
            foreach (BaseClass p in PartyManager.Instance.GetEveryParty())
            {
                if(p == sortedRoster[j])
                {
                    inNoParty = false;
                    break;
                }
            }
            if(inNoParty)
            {
                var rosterCard = Instantiate(RosterCardPrefab, Tsr.content).GetComponent<PartySelectCompactListItem>();
                rosterCard.SetCharacter(sortedRoster[j], this);
                mRosterCards.Add(rosterCard);
            }
            else
            {
                sortedRoster.RemoveAt(j--);
            }
        }

        // Restores the saved focus position. Sorting resets it to (0,0); Confirm saves it before
        // selecting.
        Tsr.FocusBasedOnPosition(CurFocusPosition);

        // The count shows available characters (after benching) over the whole roster.
        TopHint.SetHint("Sort", "  Sort: " + sortText + " <sprite name=\"rosterSize\"> " + RosterAvailable.Count + "/" + Roster.Count, TextAlignment.Left);
    }

    protected override void OnDisable()
    {
        foreach (Transform child in Tsr.content.transform)
        {
            Destroy(child.gameObject);
        }
        base.OnDisable();
    }
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        // The scroll rect gets first chance at every action. If it consumes one, the switch below
        // is skipped.
        if (Tsr.HandleInput(action, inputValue))
        {
            return true;
        }

        switch (action)
        {
            case "Confirm Action":
                if (inputValue.AsBool)
                {
                    PrepareForDungeonScreen.OnPartySelectedContinue();
                    return true;
                }
                break;
            case "MoveAlt":
                // Only the sign of the vertical axis matters, so focus moves one row per event.
                // Clearing the party list's highlight leaves only one list highlighted.
                if (inputValue.AsVector2.y != 0)
                {
                    Tsr.ChangeGridFocus(new Vector2(0f, (inputValue.AsVector2.y > 0 ? 1 : -1)));
                    PrepareForDungeonScreen.GetParytScrollRect().SetCurHighlight(null);
                }
                break;
            case "Sort":
                if (inputValue.AsBool)
                {
                    // Steps through the sort enum by integer value and wraps back to Available
                    // once the value goes past Loyalty.
                    CurSort = (RosterSortEnum)((int)(CurSort + 1));
                    if ((int)CurSort >= (int)(RosterSortEnum.Loyalty + 1))
                    {
                        CurSort = RosterSortEnum.Available;
                    }
                    CurFocusPosition = new Vector2(0, 0);
                    BuildList();
                    return true;
                }
                break;

            case "Confirm":
                if (inputValue.AsBool)
                {
                    // Saves the focus before selecting, because selection rebuilds the roster list
                    // and BuildList refocuses at CurFocusPosition.
                    CurFocusPosition = Tsr.GetFocusPosition();
                    Tsr.SelectItem();
                    return true;
                }
                break;
            case "Cancel":
                if (inputValue.AsBool)
                {
                    PrepareForDungeonScreen.OnClosePressed();
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Records the character in the cell without checking whether it is already occupied; callers
    /// check with IsCombatPosTaken first.
    /// </summary>
    public void SetCombatPosition(BaseClass character, CombatPositionCol col, CombatPositionRow row)
    {
        GridPositions[(int)col, (int)row] = character.UNIQUE_ID;
    }


    public bool IsCombatPosTaken(CombatPositionCol c, CombatPositionRow r)
    {
        return GridPositions[(int)c, (int)r] != ShortGuid.Empty;
    }

    /// <summary>
    /// Destroys and unlinks the first party card for the character. When removeFromParty is true,
    /// it also drops the character from the party and rebuilds the roster so the card reappears. It
    /// then frees the first grid cell holding the character's ID and stops.
    /// </summary>
    public void RemovePersonFromFormation(BaseClass character, bool removeFromParty)
    {
        if(removeFromParty)
        {
            PartyManager.Instance.RemovePartyMember(character);
        }

        for (int j = 0; j < PrepareForDungeonScreen.mPartyCards.Count; j++)
        {
            if (PrepareForDungeonScreen.mPartyCards[j].Character == character)
            {
                Destroy(PrepareForDungeonScreen.mPartyCards[j].gameObject);
                PrepareForDungeonScreen.mPartyCards.RemoveAt(j);
                break;
            }
        }
        if (removeFromParty)
        {
            BuildList();
        }

        for (int i = 0; i < GridPositions.GetLength(0); i++)
        {
            for (int j = 0; j < GridPositions.GetLength(1); j++)
            {
                if (GridPositions[i, j] == character.UNIQUE_ID)
                {
                    GridPositions[i, j] = ShortGuid.Empty;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The checks run in order (benched, then unavailable, then full party), and the first failure
    /// returns false with no state changed. The party-size limit applies only when addToParty is
    /// true, which lets existing members be redrawn.
    /// </summary>
    public bool AddPersonToFormation(BaseClass character, bool addToParty)
    {
        if(GuildManager.Instance.TempBenchedCharacters.Contains(character))
        {
            GenPop ggp = PopupManager.Instance.SpawnSimpleGenPop("Warning", character.CharacterInfo.LastName + " is unavailable for this encounter.");
            ggp.AddOkButton();
            ggp.Show();
            return false;
        }
        if (!RosterAvailable.Contains(character))
        {
            GenPop ggp = PopupManager.Instance.SpawnSimpleGenPop("Warning", character.CharacterInfo.LastName + " is still recovering from " + character.CharacterInfo.pronounPossessive + " injuries.");
            ggp.AddOkButton();
            ggp.Show();
            return false;
        }

        if (PartyManager.Instance.GetCurrentParty().Count >= PartyManager.Instance.MAX_PARTY_MEMBERS && addToParty)
        {
            Debug.Log("Please remove a party member first before adding anymore");
            return false;
        }

        if(addToParty)
        {
            PartyManager.Instance.AddPartyMember(character);
        }

        IList<BaseClass> party = PartyManager.Instance.GetCurrentParty();

        int index = 0;
        // Remembers where the removed roster card was so the highlight can move to a neighbour. A
        // character with no roster card leaves index at 0, which highlights the first card.
        for (int j = 0; j < mRosterCards.Count; j++)
        {
            if (mRosterCards[j].Character == character)
            {
                index = j;
                Destroy(mRosterCards[j].gameObject);
                mRosterCards.RemoveAt(j);
                break;
            }
        }
        // Removing the last card moves the highlight up one: with three cards, removing index 2
        // leaves two, so index 2 becomes 1. If no cards remain, nothing is highlighted.
        if (index >= mRosterCards.Count)
        {
            index--;
        }
        if (index >= 0 && index < mRosterCards.Count)
        {
            Tsr.SetCurHighlight(mRosterCards[index]);
        }

        var partyCard = Instantiate(PartyCardPrefab, PrepareForDungeonScreen.GetParytScrollRect().content).GetComponent<GuildMemberPartySelectCard>();
        partyCard.SetCharacter(character, this);
        PrepareForDungeonScreen.mPartyCards.Add(partyCard);

        // The TOTAL/TOTAL value is only a starting point; the loop overwrites it before use.
        BaseClass.DesiredCombatPos desiredPos = new BaseClass.DesiredCombatPos(CombatPositionCol.TOTAL, CombatPositionRow.TOTAL);

        // Tries the character's preferred positions in order (0 up to MAX_PARTY_MEMBERS - 1) and
        // takes the first free cell. If every preference is taken, the character gets a party card
        // but no grid cell.
        for (int i = 0; i < PartyManager.Instance.MAX_PARTY_MEMBERS; i++)
        {
            desiredPos = character.GetDesiredCombatPos(i);
            if (!IsCombatPosTaken(desiredPos.Col, desiredPos.Row))
            {
                SetCombatPosition(character, desiredPos.Col, desiredPos.Row);
                break;
            }
        }
        return true;
    }
    public void OnPartySelectedContinue()
    {

    }

    /// <summary>
    /// Roster focus position that BuildList restores; Sort resets it to (0,0) and Confirm updates
    /// it.
    /// </summary>
    private Vector2 CurFocusPosition = new Vector2(0, 0);

    /// <summary>
    /// True while team 0 is shown. OnSwapTeamClicked flips it and sets the swap button's label.
    /// </summary>
    private bool ShowingTeam1 = true;
}
