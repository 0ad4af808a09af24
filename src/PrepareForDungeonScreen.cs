/*
 * Runs the pre-dungeon flow: party selection, an optional provisions merchant step, then
 * committing the party and loading the mission. Static fields set before the screen opens carry
 * the quest node, event name and whether closing is allowed. Awake clears the party, shows
 * selection, blurs the camera and picks the standard or large roster container. Entering or
 * closing ends in SetVisibility(false), which returns control to the player and destroys this
 * object; OnDisable then clears the roster cards and the blur. OnEnterDungeonPressed charges for
 * provisions, moves coins and equipped items into the party inventory and starts the load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PrepareForDungeonScreen : MonoBehaviour
{
    /// <summary>
    /// Static and shared; a scene loads on entry only when this or EventToLoadName differs from the
    /// empty string.
    /// </summary>
    public static string QuestNodeName;
    public static string EventToLoadName;
    public static string ScoutingReportOverride="";
    public Button StartButton;
    public NewMissionPartySelectScreen SelectPartyScreen;
    public WanderingMerchantScreen MerchantScreen;
    /// <summary>
    /// Read in Awake to hide the close button and in OnClosePressed; nothing here resets it, so it
    /// stays as the caller left it.
    /// </summary>
    public static bool AllowExit = true;
    public GameObject CloseButton;

    public List<GuildMemberPartySelectCard> mPartyCards = new List<GuildMemberPartySelectCard>();

    [SerializeField] private TioScrollRect PartyScrollRectList;
    [SerializeField] private TioScrollRect LargePartyScrollRectList;
    [SerializeField] private GameObject LargePartyContainer;
    [SerializeField] private GameObject PartyContainer;
    /// <summary>
    /// A party limit override above 5 picks the large list, matching Awake's container choice; an
    /// override of 6 gives the large list, while the -1 set on close gives the standard one.
    /// </summary>
    public TioScrollRect GetParytScrollRect()
    {
        if (PartyManager.Instance.PartyLimitOverride > 5)
        {
            return LargePartyScrollRectList;
        }
        else
        {
            return PartyScrollRectList;
        }
      
    }

    /// <summary>
    /// Starter
    /// </summary>
    public void Awake()
    {
        // Empties the party before selection so earlier members don't carry into this mission.
        PartyManager.Instance.RemoveAllPartyMembers() ;
        mPartyCards = new List<GuildMemberPartySelectCard>(); 
        SetVisibility(true);
        CameraAnimManager.Instance.Effects.DoBlur();
        if (!AllowExit)
        {
            CloseButton.SetActive(false); 
        }
        if (PartyManager.Instance.PartyLimitOverride > 5)
        {
            LargePartyContainer.SetActive(true);
            PartyContainer.SetActive(false);
        }
        else
        {
            LargePartyContainer.SetActive(false);
            PartyContainer.SetActive(true);
        }
    }
    public void OnDisable()
    {
        // Both lists are cleared whichever one was shown.
        foreach (Transform child in PartyScrollRectList.content.transform)
        {
            Destroy(child.gameObject); 
        }  foreach (Transform child in LargePartyScrollRectList.content.transform)
        {
            Destroy(child.gameObject); 
        }
        CameraAnimManager.Instance.Effects.UnDoBlur();
    }

    void InitScreenForShow()
    {
    }
    /// <summary>
    /// Seats roster members in order, skipping any with special ids, until MAX_PARTY_MEMBERS are
    /// placed, then enters with forced true so the not-full prompt is skipped. With a max of 4 and
    /// only the second entry holding a special id, entries 1, 3, 4 and 5 are seated.
    /// </summary>
    public void SkipScreen()
    {
        IList<BaseClass> refToList = GuildManager.Instance.GetRoster(true);
        int numSeats = 0;
        for (int i = 0; i < refToList.Count; i++)
        {
            if (numSeats >= PartyManager.Instance.MAX_PARTY_MEMBERS)
            {
                break;
            }
            if (refToList[i].SpecialId.Count == 0)
            {
                numSeats++;
                SelectPartyScreen.AddPersonToFormation(refToList[i] , true);
            }

        }
        OnEnterDungeonPressed(true);
    }

    /// <summary>
    /// Hiding deactivates selection, hands control back and destroys this object, so it is the last
    /// call the screen handles. Showing clears the current party, starts on selection with the
    /// merchant hidden and switches the game state to preparing.
    /// </summary>
    public void SetVisibility(bool show)
    {
        if (!show)
        {
            SelectPartyScreen.gameObject.SetActive(false);
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.PlayerControl);
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(show); 
            MerchantScreen.gameObject.SetActive(false);
            SelectPartyScreen.gameObject.SetActive(true);
            PartyManager.Instance.ClearCurrentParty(); 
            SelectPartyScreen.Setup();
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.PreparingForDungeon);
            InitScreenForShow();
        }
     
    }

    public void OnPartySelectedContinue()
    {
        // Blocks with an alert until every team has at least one member.
        if (!PartyManager.Instance.DoWeHaveAtLeast1InAllTeams())
        {
            string message = SelectPartyScreen.UsingMultipleTeams ? "You need at least 1 person per team to continue." : "You need at least 1 person in your party to continue.";
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", message, true);
            pop.AddOkButton();
            pop.Show(true);
        }
        else
        {
            // The merchant step is skipped only for a forced 1x1 dungeon without the overworld
            // provisions perk.
            if (!TIO.Quests.QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon|| 
                GuildManager.Instance.Upgrades.HasPerkById("overworldProvisions1"))
            {
                SelectPartyScreen.OnAdvance();
                MerchantScreen.gameObject.SetActive(true);
                SelectPartyScreen.gameObject.SetActive(false);
            }
            else
            {
                OnEnterDungeonPressed();
            }
          
        }
    }


    public void OnReturnToPartySelect()
    {
        SelectPartyScreen.ReturnToScreen();
        MerchantScreen.RefundAllItems(); 
        MerchantScreen.gameObject.SetActive(false);
        SelectPartyScreen.gameObject.SetActive(true);
    }

    public void OnVentureForthPressed()
    {
        OnEnterDungeonPressed();
    }

    /// <summary>
    /// Without forced, a party that isn't full prompts first, and Yes calls back with forced true,
    /// so the prompt shows at most once per press. The commit steps then run only if every team
    /// still has a member.
    /// </summary>
    public void OnEnterDungeonPressed(bool forced=false)
    {
        if (!PartyManager.Instance.AreOurTeamsFull()&&!forced)
        {
            string message = SelectPartyScreen.UsingMultipleTeams ? "One of your teams isn't full. Continue anyway?" : "Your team isn't full. Continue anyway?";
            GenPop pop = PopupManager.Instance.SpawnGenPop("Team Not Full", message);
            pop.AddYesButton(() => { OnEnterDungeonPressed(true);
                pop.Shutdown();
            });
            pop.AddNoButton(() => {
                pop.Shutdown();
            });
            pop.Show(true);
        }
        else
        {
            IList<BaseClass> party = PartyManager.Instance.GetEveryParty();
            if (PartyManager.Instance.DoWeHaveAtLeast1InAllTeams()) 
            {
                // Switches to team 0 before the party inventory and scouting are set.
                PartyManager.Instance.ChangeTeam(0);
                FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);

                // Quest mods are copied into a new list; a forced 1x1 dungeon or no current quest
                // gives none.
                if (PartyManager.Instance.CurrentCachedQuest != null && !TIO.Quests.QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
                {
                    PartyManager.Instance.DungeonMods = new List<DungeonModsEnum>(PartyManager.Instance.CurrentCachedQuest.DungeonMods);

                }
                else
                {
                    PartyManager.Instance.DungeonMods = new List<DungeonModsEnum>();

                }
                foreach (Item i in MerchantScreen.ProvisionsForMission)
                {

                    // Each provision's gold is taken at entry at its rounded cost, then the item
                    // goes into the party inventory.
                    int cost = i.GetCost(false, true);
                    cost = Utility.RoundToInt(cost);
                    GuildManager.Instance.ModifyGold(-cost, GuildManager.GoldOriginType.ItemsPurchased, false);
                    PartyManager.Instance.AddItemToInventory(i, false);
                }
                //Bring coins on mission.
                GuildManager.Instance.ModifyGold(-PartyManager.Instance.CoinOnHand, GuildManager.GoldOriginType.BroughtToDungeon,false);  
                // Scouting starts at 3, plus the Tracker job's value when someone holds that job;
                // a value of 2 gives 5.
                PartyManager.Instance.SetScoutingAmount(3 + (PartyManager.Instance.HasJob(CharacterJobEnum.Tracker) ? (int)DynamicDataManager.Instance.CharacterJobs[CharacterJobEnum.Tracker].Value : 0)); 
                //Bring each guild member's equipped items, except the default weapon, into the dungeon.
                for (int i = 0; i < party.Count; i++)
                { 
                    foreach(Item item in party[i].GetEquippedItems())
                    {
                        // Items are matched to the default weapon by unique id, so only that one
                        // item stays behind.
                        if (party[i].DefaultWeapon != item.uniqueID)
                        {
                            PartyManager.Instance.AddItemToInventory(item, false); 
                        }
                    }
                }

                if (QuestNodeName != "" || EventToLoadName != "")
                {
                    foreach (BaseClass c in party)
                    {
                        // Every member gains a mission; any fatigue or treated or active injury
                        // time costs 5 loyalty once, so 2 fatigue days and 3 injury days still
                        // give -5.
                        c.NumMissions++;
                        int totalInjuryDays = c.GetTotalInjuryRecoveryTime(InjuryStatus.IS_BEING_TREATED);
                        int otherInjuryDays = c.GetTotalInjuryRecoveryTime(InjuryStatus.ACTIVE);
                        if (c.FatigueDays > 0 || totalInjuryDays > 0 || otherInjuryDays > 0)
                        {
                            c.AdjustLoyalty(LoyaltyEvents.Fatigued, -5f); 
                        } 
                    }
                    // A set event name loads the dungeon with the quest node.
                    if (EventToLoadName!="")
                    {
                        GameSceneManager.Instance.LoadDungeon(QuestNodeName, EventToLoadName);
                    }
                    else
                    {
                        GameSceneManager.Instance.LoadRegionalSpecificOutdoorTileset(EventToLoadName);
                    }
                   
                }
                // Runs even when nothing was loaded, closing the screen.
                SetVisibility(false);
            }
        }
    }

    public void OnClosePressed()
    {
        if (AllowExit)
        {
            // Clears forced team assignments and resets the party limit override to -1, so the
            // next screen opens with the standard roster.
            GuildManager.Instance.ForcedToTeamList = new List<GuildManager.ForcedToTeamClass>();
            PartyManager.Instance.PartyLimitOverride = -1;
            SetVisibility(false);
        }
        else
        {
            Debug.LogWarning("For this quest we can't leave this screen until it's done. TODO, add popup here or remove X or something"); 
        }
     
    }
}
