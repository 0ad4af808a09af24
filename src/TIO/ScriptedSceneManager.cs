/*
 * Builds the clickable choice rows of a scripted scene. ScriptedEventTextBase finds an enclosing
 * TioScrollRect and caches its RectTransform. ScriptedEventTextChoice adds a numbered row: SetText
 * parses one bracketed tag list into item and gold requirements, trait tags, a time cost, a
 * portrait and extra action buttons. Hovering shows party reactions through the stats UI, and
 * SelectOption applies loyalty, relationships, Yarn variables and item use before reporting the
 * chosen index. Reaction panels are kept in reactionObjects; Update removes them once they can
 * proceed, and DestroyReactionObjects clears them on selection, re-highlight or disable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TIO;
using TIO.Quests;
using UnityEngine;
using UnityEngine.Events;

namespace TIO
{
    /// <summary>
    /// Base for scripted-event text rows; derived rows override Awake and call base.Awake so RT and
    /// TioSR are filled before any sizing.
    /// </summary>
    public class ScriptedEventTextBase : MonoBehaviour
    {
        /// <summary>
        /// Cached in Awake; GetHeight and the derived SetText read and write its sizeDelta, so it
        /// is null until Awake has run.
        /// </summary>
        public RectTransform RT;
        /// <summary>
        /// Stays null when no TioScrollRect is found among the first five ancestors.
        /// </summary>
        public TioScrollRect TioSR = null;
        [SerializeField]
        protected TMPro.TextMeshProUGUI Text;

        // def animation
        public virtual bool IsAnimating { get; set; }
        /// <summary>
        /// Marks the row as not animating, then walks up the hierarchy for the scroll rect before
        /// caching the RectTransform.
        /// </summary>
        virtual public void Awake()
        {
            IsAnimating = false;
            // Look up to five parents for the scroll rect that holds this text
            var ancestor = this.transform.parent;
            if (ancestor != null)
            {
                // Checks the parent first, then up to four more ancestors. The loop stops at the
                // first hit or at the root; for example, a hit on the grandparent stops it at i =
                // 1.
                for (int i = 0; i < 5; i++)
                {
                    TioSR = ancestor.GetComponent<TioScrollRect>();
                    if (TioSR != null || ancestor.parent == null)
                    {
                        break;
                    }
                    ancestor = ancestor.parent;
                }
            }

            RT = GetComponent<RectTransform>();
        }
        /// <summary>
        /// The height is whatever sizeDelta.y currently holds; for a choice row this is the value
        /// SetText last wrote.
        /// </summary>
        public virtual float GetHeight()
        {
            return RT.sizeDelta.y;
        }
    }
    /// <summary>
    /// One numbered dialogue choice that can be hovered, clicked through LinkText, or dropped onto
    /// after a drag, with optional tools, time, key, miner and blast buttons for trap-style
    /// choices.
    /// </summary>
    public class ScriptedEventTextChoice : ScriptedEventTextBase, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler, UnityEngine.EventSystems.IDropHandler, UnityEngine.EventSystems.IDragHandler
    {
        #region References
        /// <summary>
        /// Set by SetText and passed to SelectOverideCallback when the row is picked.
        /// </summary>
        public int Index;
        /// <summary>
        /// Holds the text after tag and bribe replacement but before colour markup and the
        /// bracketed option list are processed.
        /// </summary>
        public string DisplayText { get; protected set; }

        [SerializeField]
        protected TMPro.TextMeshProUGUI mIndexText;
        [SerializeField]
        protected TMPro.TextMeshProUGUI mText;
        [SerializeField]
        private UnityEngine.UI.Image Outline;
        [SerializeField]
        private LinkText LinkText;
        [SerializeField]
        private UnityEngine.UI.Button ToolsButton;
        [SerializeField]
        private UnityEngine.UI.Button SpendTimeButton;
        [SerializeField]
        private UnityEngine.UI.Button KeyButton;
        [SerializeField]
        private UnityEngine.UI.Button MinerButton;
        [SerializeField]
        private UnityEngine.UI.Button BlastButton;

        [SerializeField]
        private RectTransform ButtonContainer;

        [SerializeField]
        private TioPortraits Portrait;
        #endregion

        #region Callbacks
        /// <summary>
        /// Signature for a handler that receives the chosen Index instead of the loader's
        /// SetOption.
        /// </summary>
        public delegate void OnSelectOveride(int index);
        /// <summary>
        /// When assigned, SelectOption calls it and skips the name-based option lookup.
        /// </summary>
        public OnSelectOveride SelectOverideCallback;
        #endregion
        /// <summary>
        /// Set by a "Time:" entry in SetText; a non-zero value advances dungeon time when the row
        /// is selected.
        /// </summary>
        private int mTimeCost = 0;
        /// <summary>
        /// Set once the row is chosen; it blocks further highlighting and keeps SetAsDisabled from
        /// dimming the text.
        /// </summary>
        private bool Selected = false;
        private Color mDefaultColor = new Color(0.0f, 0.0f, 0.0f);
        private Color mHighlightColor = new Color(78f / 255f, 150f / 255f, 192f / 255f);

        // Are we able to show reactions about this choice?
        public bool ShowReactions = true;
        /// <summary>
        /// IsSelectable and IsEnabled must both be true for SelectOption to act. SetAsDisabled
        /// clears both, and SetAsActive sets both.
        /// </summary>
        public bool IsSelectable = true;
        // Variables for temporary setting disabled state regardless of the IsSelectable
        bool IsEnabled = true;

        /// <summary>
        /// Fetched from the loader in Awake; used for highlighting and for scripted-event tag
        /// replacement in SetText.
        /// </summary>
        ScriptedSceneUiPanel UiPanel;
        // These are created when the text is highlighted and the stats ui then gives stat reactions
        private List<DynamicDialogueUiPanel> reactionObjects = new List<DynamicDialogueUiPanel>();
        // Copy of reactions for use in the next prefab, this ensures that each prefab uses it's own cached reactions
        private List<string> cachedReactions = new List<string>();
        // Trait tags that this option has when selected
        private List<CharacterTrait> TraitTags = new List<CharacterTrait>();

        /// <summary>
        /// Item name taken from a "RemoveRequiredItem:" entry; it is removed from the guild
        /// inventory when the row is selected.
        /// </summary>
        private string RemoveIfSelected = "";
        [SerializeField]
        private RectTransform TextContainer;

        /// <summary>
        /// Set only by drags delivered to this row through OnDrag, and cleared on every drop.
        /// </summary>
        bool IsDragging = false;
        #region Main Methods
        /// <summary>
        /// Runs base.Awake first so RT exists, then applies the font settings. It takes the
        /// prefab's text colour as the default and also applies it to the index text.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            UpdateFontSize();
            // SetText uses this panel only when it is non-null.
            UiPanel = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
            // set color on index text as it gets overwritten in prefabs by player
            mDefaultColor = mText.color;
            mIndexText.color = mDefaultColor;
            // LinkText reports clicks through this callback. OnClicked selects the row only when
            // the link did not consume the click.
            LinkText.ClickCallback = OnClicked;
            ToolsButton.GetComponent<UiElementWithTooltip>().SetTooltip("Use tools for a better chance at success");
            SpendTimeButton.GetComponent<UiElementWithTooltip>().SetTooltip("Spend time to increase your chance of success");
            KeyButton.GetComponent<UiElementWithTooltip>().SetTooltip("Open with a key");
            MinerButton.GetComponent<UiElementWithTooltip>().SetTooltip("Have your Miner take action");
            BlastButton.GetComponent<UiElementWithTooltip>().SetTooltip("Use magic to blast it");
            // Hidden until a "RuneCharacter:" entry in SetText shows it.
            Portrait.gameObject.SetActive(false);
        }
        #endregion

        #region Portrait


        public void SetPortrait(BaseClass bc, string text)
        {
        }
        #endregion
        #region Extra Options Like Tools, Key, Time
        /// <summary>
        /// Each flag shows its button. Tools also needs "tio_tools" in the guild inventory to be
        /// clickable, and miner needs a Miner in the party. The key button's clickability checks
        /// only for "tio_DungeonKey", but the button is hidden when key is false.
        /// </summary>
        public void SetExtraOptions(bool time, bool tools, bool key, bool blast, bool miner)
        {
            ToolsButton.gameObject.SetActive(tools);
            ToolsButton.interactable = tools && GuildManager.Instance.GetItemFromGuildInventory("tio_tools") != null;

            BlastButton.gameObject.SetActive(blast);

            SpendTimeButton.gameObject.SetActive(time);

            KeyButton.gameObject.SetActive(key);
            KeyButton.interactable = GuildManager.Instance.GetItemFromGuildInventory("tio_DungeonKey") != null;

            MinerButton.gameObject.SetActive(miner);
            MinerButton.interactable = miner && PartyManager.Instance.HasJob(CharacterJobEnum.Miner);

            // When any extra option is on, the row itself is disabled, so the choice can only be
            // made through one of these buttons.
            if (time || tools || key || blast || miner)
            {
                SetAsDisabled();
            }
        }

        /// <summary>
        /// Sets the trap flag first so SelectOption passes its blank-text check and writes the
        /// matching Yarn variable. It then opens the row just long enough to select it and closes
        /// it again, so it cannot be picked a second time.
        /// </summary>
        public void OnTimeButton()
        {
            QuestAndDialogueLoader.Instance.TrapManager.UsingTime = true;
            IsSelectable = IsEnabled = true;
            SelectOption();
            IsSelectable = IsEnabled = false;
        }
        /// <summary>
        /// Same sequence as OnTimeButton, but with the tools flag; SelectOption later removes
        /// "tio_tools" from the inventory.
        /// </summary>
        public void OnToolsButton()
        {
            QuestAndDialogueLoader.Instance.TrapManager.UsingTools = true;
            IsSelectable = IsEnabled = true;
            SelectOption();
            IsSelectable = IsEnabled = false;
        }
        /// <summary>
        /// Same sequence as OnTimeButton, using the key flag.
        /// </summary>
        public void OnKeyButton()
        {
            QuestAndDialogueLoader.Instance.TrapManager.UsingKey = true;
            IsSelectable = IsEnabled = true;
            SelectOption();
            IsSelectable = IsEnabled = false;
        }
        /// <summary>
        /// Same sequence as OnTimeButton, using the miner flag.
        /// </summary>
        public void OnMinerButton()
        {
            QuestAndDialogueLoader.Instance.TrapManager.UsingMiner = true;
            IsSelectable = IsEnabled = true;
            SelectOption();
            IsSelectable = IsEnabled = false;
        }
        /// <summary>
        /// Same sequence as OnTimeButton, using the blast flag.
        /// </summary>
        public void OnBlastButton()
        {
            QuestAndDialogueLoader.Instance.TrapManager.UsingBlast = true;
            IsSelectable = IsEnabled = true;
            SelectOption();
            IsSelectable = IsEnabled = false;
        }
        #endregion

        #region Fonts
        /// <summary>
        /// A UseLargeFonts value of 1 selects size 32 with the index text at x = 22; any other
        /// value selects size 18 with x = 28. Only x changes, and y is kept.
        /// </summary>
        public void UpdateFontSize()
        {
            if (GlobalPrefabs.Instance.SystemOptions.UseLargeFonts == 1)
            {
                mText.fontSize = 32f;
                mText.font = TMPro.FontContainer.Instance.LargeFont;
                mIndexText.fontSize = 32f;
                mIndexText.font = TMPro.FontContainer.Instance.LargeFont;
                mIndexText.rectTransform.anchoredPosition = new Vector2(22f,
                    mIndexText.rectTransform.anchoredPosition.y);
            }
            else
            {
                mText.fontSize = 18f;
                mText.font = TMPro.FontContainer.Instance.SmallFont;
                mIndexText.fontSize = 18f;
                mIndexText.font = TMPro.FontContainer.Instance.SmallFont;
                mIndexText.rectTransform.anchoredPosition = new Vector2(28f,
                    mIndexText.rectTransform.anchoredPosition.y);
            }
        }
        #endregion

        #region Pooling Callbacks
        public void Shutdown()
        {

        }
        /// <summary>
        /// Disabling the row, for example when it is pooled, removes its reaction panels and resets
        /// the stats UI reactions.
        /// </summary>
        public void OnDisable()
        {
            DestroyReactionObjects();
        }
        #endregion

        /// <summary>
        /// Applies every consequence of picking this row, then tells the dialogue system which
        /// option was chosen.
        /// </summary>
        public virtual void SelectOption()
        {
            // A row with blank text is ignored unless one of the trap flags has been set by an
            // extra-option button.
            if (Text.text.Trim() == "" && !QuestAndDialogueLoader.Instance.TrapManager.UsingBlast &&
                !QuestAndDialogueLoader.Instance.TrapManager.UsingKey && !QuestAndDialogueLoader.Instance.TrapManager.UsingMiner
                && !QuestAndDialogueLoader.Instance.TrapManager.UsingTools && !QuestAndDialogueLoader.Instance.TrapManager.UsingTime)
            {
                return;
            }
            if (IsSelectable && IsEnabled)
            {
                if (RemoveIfSelected != "")
                {
                    GuildManager.Instance.RemoveItemFromGuildInventory(RemoveIfSelected);
                }

                // All extra buttons are locked once a choice is made, so the row cannot be chosen
                // again through another button.
                KeyButton.interactable = false;
                SpendTimeButton.interactable = false;
                ToolsButton.interactable = false;
                BlastButton.interactable = false;
                MinerButton.interactable = false;
                FModSounds.Instance.PlayOneShot(FModEvents.ChooseOptionEvent);
                Selected = true;
                DestroyReactionObjects();
                // If this is in the party it gives them loyalty based on their reaction
                List<BaseClass> AgreeCharacters = new List<BaseClass>();
                List<BaseClass> DisagreeCharacters = new List<BaseClass>();
                // Each alive party member is judged against TraitTags. Positive gives +2 loyalty
                // and Negative gives -2, each with a line added to the scene. Other reaction types
                // change nothing, and that member joins neither list.
                foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(true, false))
                {
                    var reactionType = ScriptedDialogueSceneManager.Instance.GetReactionType(TraitTags, bc, out List<CharacterTrait> reactionTags);
                    switch (reactionType)
                    {
                        case DialogueReactionType.Positive:
                            AgreeCharacters.Add(bc);
                            bc.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, 2);
                            QuestAndDialogueLoader.Instance
                                .InsertTextIntoScriptedEvent(bc.CharacterInfo.FirstName
                                + " " + Utility.LoyaltyIcon + " " + Utility.PositiveOrNegativeArrowsWithText(2));
                            break;
                        case DialogueReactionType.Negative:
                            DisagreeCharacters.Add(bc);
                            bc.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, -2);
                            QuestAndDialogueLoader.Instance
                                .InsertTextIntoScriptedEvent(bc.CharacterInfo.FirstName
                                + " " + Utility.LoyaltyIcon + " " + Utility.PositiveOrNegativeArrowsWithText(-2));
                            break;
                    }
                    // Show dialogue for loyalty and also show this in the GUI (We also get the box here)
                    if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP)
                    {
                        string text = ScriptedDialogueSceneManager.Instance.GetReaction(TraitTags, bc);
                        if (text != "" && CombatEngineTIO.Instance.GetPlayerStatsUI(bc) != null)
                        {
                            GameObject go = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab"),
                                Vector3.zero, Quaternion.identity);

                            go.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
                            DynamicDialogueUiPanel panel = go.GetComponent<DynamicDialogueUiPanel>();
                            panel.DisableSound();
                            PlayerStatsUI ui = CombatEngineTIO.Instance.GetPlayerStatsUI(bc);
                            panel.ForceCharacterTalking(ui.transform);
                            panel.SetText(text, 999f);
                            reactionObjects.Add(panel);
                        }
                    }
                }
                // Update time on selection if applicable
                if (mTimeCost != 0)
                {
                    TioDungeons.Instance.MapManager.DungeonTime.AdvanceTimeByAmount(mTimeCost);
                }
                // All five trap flags are written as the strings "true" or "false", not as Yarn
                // booleans.
                QuestAndDialogueLoader.Instance.SetVariable("$UsedTools", new Yarn.Value(QuestAndDialogueLoader.Instance.TrapManager.UsingTools ? "true" : "false"));
                QuestAndDialogueLoader.Instance.SetVariable("$UsedKey", new Yarn.Value(QuestAndDialogueLoader.Instance.TrapManager.UsingKey ? "true" : "false"));
                QuestAndDialogueLoader.Instance.SetVariable("$UsingMiner", new Yarn.Value(QuestAndDialogueLoader.Instance.TrapManager.UsingMiner ? "true" : "false"));
                QuestAndDialogueLoader.Instance.SetVariable("$UsedBlast", new Yarn.Value(QuestAndDialogueLoader.Instance.TrapManager.UsingBlast ? "true" : "false"));
                QuestAndDialogueLoader.Instance.SetVariable("$UsedTime", new Yarn.Value(QuestAndDialogueLoader.Instance.TrapManager.UsingTime ? "true" : "false"));
                // Send signal to Yarn to move on
                if (SelectOverideCallback != null)
                {
                    SelectOverideCallback(Index);
                }
                else if (name.Contains("TextChoice"))
                {
                    QuestAndDialogueLoader.Instance.SetOption(int.Parse(name.Replace("TextChoice", "")));
                }
                else
                {
                    QuestAndDialogueLoader.Instance.SetOption(0);
                }
                // Alter all in party's relationship with this choice
                foreach (BaseClass bc in AgreeCharacters)
                {
                    foreach (BaseClass diff in AgreeCharacters)
                    {
                        if (diff.UNIQUE_ID != bc.UNIQUE_ID)
                        {
                            bc.AlterRelationship(diff.UNIQUE_ID, RelationshipAlteringEvent.AGREE_WITH);
                        }
                    }
                    foreach (BaseClass diff in DisagreeCharacters)
                    {
                        if (diff.UNIQUE_ID != bc.UNIQUE_ID)
                        {
                            bc.AlterRelationship(diff.UNIQUE_ID, RelationshipAlteringEvent.DISAGREE_WITH);
                        }
                    }
                }
                foreach (BaseClass bc in DisagreeCharacters)
                {
                    foreach (BaseClass diff in AgreeCharacters)
                    {
                        if (diff.UNIQUE_ID != bc.UNIQUE_ID)
                        {
                            bc.AlterRelationship(diff.UNIQUE_ID, RelationshipAlteringEvent.DISAGREE_WITH);
                        }
                    }
                    foreach (BaseClass diff in DisagreeCharacters)
                    {
                        if (diff.UNIQUE_ID != bc.UNIQUE_ID)
                        {
                            bc.AlterRelationship(diff.UNIQUE_ID, RelationshipAlteringEvent.AGREE_WITH);
                        }
                    }
                }
                // Consume if item required
                if (QuestAndDialogueLoader.Instance.TrapManager.UsingTools)
                {
                    GuildManager.Instance.RemoveItemFromGuildInventory("tio_tools");
                }
                if (QuestAndDialogueLoader.Instance.TrapManager.UsingTime)
                {
                    TioDungeons.Instance.MapManager.DungeonTime.AdvanceTime(TimeActionEnum.Dodge, 5);
                }

            }
        }

        /// <summary>
        /// A value of true means the link text handled the click itself, so the row is not
        /// selected.
        /// </summary>
        public virtual void OnClicked(bool used)
        {
            if (!used)
            {
                SelectOption();
            }
        }

        /// <summary>
        /// Resets each alive member's stats box to a neutral reaction, but only in a dungeon. It
        /// then destroys every tracked panel and starts a fresh list.
        /// </summary>
        protected void DestroyReactionObjects()
        {
            // Handle masks if in-game
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance != null)
            {
                foreach (BaseClass bc in PartyManager.Instance.GetCurrentAliveParty(false, true))
                {
                    // Members without a stats UI are skipped.
                    if (CombatEngineTIO.Instance?.GetPlayerStatsUI(bc) == null)
                    {
                        continue;
                    }
                    CombatEngineTIO.Instance.GetPlayerStatsUI(bc).ShowReaction(
                            DialogueReactionType.Neutral, new List<CharacterTrait>());
                }
            }
            // Clean the boxes
            for (int i = 0; i < reactionObjects.Count; i++)
            {
                Destroy(reactionObjects[i].gameObject);
                reactionObjects[i] = null;
            }
            reactionObjects = new List<DynamicDialogueUiPanel>();
        }

        /// <summary>
        /// Turning the highlight on shows the outline and plays a sound. In a dungeon, if reactions
        /// are allowed and the row is enabled, it also rebuilds the party's reaction display.
        /// </summary>
        public void SetHighlighted(bool isHighlighted)
        {
            if (isHighlighted == true)
            {
                Outline.gameObject.SetActive(true);
                FModSounds.Instance.PlayOneShot(FModEvents.MouseOverButton);
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && ShowReactions && IsEnabled)
                {
                    DestroyReactionObjects();
                    // The stats panel is looked up by a fixed hierarchy path each time the row is
                    // highlighted.
                    PlayerTeamStatsUI ptsui = GameObject.Find("Canvas/CombatUIOther/PlayerTeamStats").GetComponent<PlayerTeamStatsUI>();
                    // Show reactions from everyone here.
                    BaseClass DisarmCharacter = QuestAndDialogueLoader.Instance.TrapManager.GetCharacterBestChanceToDisarmCurTrap();
                    IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, false);
                    // Highlighting in a dungeon makes the row selectable again, even if it was set
                    // unselectable earlier.
                    IsSelectable = true;
                    for (int i = 0; i < party.Count; i++)
                    {
                        string text = "";
                        // Reactions are looked up only while the cache does not match the party
                        // size. When a disarm character exists, only that member gets text (the
                        // trap's disarm reaction), and nothing is cached. Without one, each
                        // member's reaction is cached in party order for later highlights.
                        if (cachedReactions.Count != party.Count)
                        {
                            if (DisarmCharacter != null)
                            {
                                if (party[i] == DisarmCharacter)
                                {
                                    text = QuestAndDialogueLoader.Instance.TrapManager.GetDisarmReactionCurrentTrap();
                                }
                            }
                            else
                            {
                                text = ScriptedDialogueSceneManager.Instance.GetReaction(TraitTags, party[i]);
                                cachedReactions.Add(text);
                            }

                        }
                        else
                        {
                            text = cachedReactions[i];
                        }

                        // Speech panels are made only while a disarm character exists and the
                        // member has a stats UI. Otherwise the text is only cached, and the stats
                        // box shows just the reaction type.
                        if (text != "" && DisarmCharacter != null && ptsui.GetPlayerStatsUI(party[i]) != null)
                        {
                            // Create box with dialogue and then put on that box before exiting this block, needs to be here for now until stat reactions are figured out
                            GameObject go = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab"),
                                                Vector3.zero, Quaternion.identity);
                            go.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
                            DynamicDialogueUiPanel panel = go.GetComponent<DynamicDialogueUiPanel>();
                            panel.DisableSound();

                            PlayerStatsUI ui = ptsui.GetPlayerStatsUI(party[i]);
                            panel.ForceCharacterTalking(ui.transform);
                            panel.SetText(text, 999f);
                            reactionObjects.Add(panel);
                        }

                        // Set the player's stats box to reaction mode with the same tags as reactions of the choice
                        DialogueReactionType reactionType = ScriptedDialogueSceneManager.Instance.GetReactionType(TraitTags, party[i], out List<CharacterTrait> reactionTags);
                        ptsui.GetPlayerStatsUI(party[i])?.ShowReaction(reactionType, reactionTags);
                    }
                }
            }
            else
            {
                // When the highlight is off, the outline is hidden. The text colour is reset only
                // for enabled rows, so a dimmed row keeps its 0.4 alpha.
                Outline.gameObject.SetActive(false);
                if (IsEnabled) mText.color = mDefaultColor;
            }
        }

        /// <summary>
        /// Link hover always gets the event. Rows that are selected, disabled or unselectable are
        /// not highlighted.
        /// </summary>
        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            LinkText.OnPointerEnter(eventData);
            if (Selected || !IsEnabled || !IsSelectable)
            {
                return;
            }
            // Highlight through the contract negotiations screen if we're inside one, otherwise through the scene panel
            if (GetComponentInParent<ContractNegotiationsScreen>() != null)
            {
                GetComponentInParent<ContractNegotiationsScreen>().SetHighlightedObject(this);
            }
            else
            {
                UiPanel.SetHighlightedObject(this);
            }
        }

        /// <summary>
        /// Runs every frame. It drops panels whose CanProceed is true, and the i-- keeps the loop
        /// from skipping the element that shifts into the removed slot.
        /// </summary>
        public void Update()
        {
            // Close the dialoue boxes automatically after a bit
            for (int i = 0; i < reactionObjects.Count; i++)
            {
                if (reactionObjects[i].CanProceed)
                {
                    Destroy(reactionObjects[i].gameObject);
                    reactionObjects.RemoveAt(i--);
                }
            }
            // Figure out our size
            Text.rectTransform.anchoredPosition = new Vector2(42f + ButtonContainer.sizeDelta.x,
                Text.rectTransform.anchoredPosition.y);
        }

        /// <summary>
        /// Leaving the row also forwards the event to the link text and removes the highlight.
        /// </summary>
        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            LinkText.OnPointerExit(eventData);
            SetHighlighted(false);
        }

        /// <summary>
        /// Uses the taller of the index and main text's preferred heights.
        /// </summary>
        public float GetTextHeight()
        {
            return Mathf.Max(mIndexText.GetPreferredValues().y, mText.GetPreferredValues().y);
        }

        /// <summary>
        /// Removes the highlight first. Rows not yet selected are then dimmed to alpha 0.4, with
        /// both texts taking the index text's RGB. Finally both selection flags are cleared.
        /// </summary>
        public void SetAsDisabled()
        {
            SetHighlighted(false);
            if (!Selected)
            {
                mIndexText.color = new Color(mIndexText.color.r, mIndexText.color.g, mIndexText.color.b, 0.4f);
                mText.color = new Color(mIndexText.color.r, mIndexText.color.g, mIndexText.color.b, 0.4f);
            }
            IsEnabled = false;
            IsSelectable = false;
        }
        /// <summary>
        /// Restores full alpha on both texts, using the index text's RGB, and makes the row
        /// selectable.
        /// </summary>
        public void SetAsActive()
        {
            mIndexText.color = new Color(mIndexText.color.r, mIndexText.color.g, mIndexText.color.b, 1f);
            mText.color = new Color(mIndexText.color.r, mIndexText.color.g, mIndexText.color.b, 1f);
            IsEnabled = true;
            IsSelectable = true;
        }
        /// <summary>
        /// Prepares the row's text and state from one scripted line. Only the first '[' and the
        /// first ']' are read as an option list, for example "Pay [CheckGold:50,Time:30]".
        /// </summary>
        public void SetText(string text, int index)
        {
            // Reset flags
            SetExtraOptions(false, false, false, false, false);

            text = Utility.ReplaceTags(text);
            int verticalSizeIncrease = 0;

            // "[bribeAmount]" is replaced only when a bounty event exists. Otherwise it stays in
            // the text and is then read as the option list.
            if (text.Contains("[bribeAmount]"))
            {
                BountyTile bt = TioDungeons.Instance.MapManager.BountyEvent;
                if (bt != null)
                {
                    text = text.Replace("[bribeAmount]", bt.Event.Bounty.GetBribeAmount().ToString());
                }
            }
            DisplayText = text;
            text = ScriptedSceneUiPanel.UpdateTextColors(text);
            // replace <random option> with each option.
            if (UiPanel != null && UiPanel.ScriptedEventObject != null)
            {
                text = Utility.ReplaceTagsInStringForScriptedEvents(text, UiPanel.ScriptedEventObject);
            }
            int start = text.IndexOf('[');
            int end = text.IndexOf(']');
            // The bracketed part is removed from the shown text, and each comma-separated entry is
            // matched with StartsWith without trimming. For example, "[Time:30,Brave]" gives the
            // entries "Time:30" and "Brave".
            if (start != -1 && end != -1)
            {
                string[] optionsList = text.Substring(start + 1, end - start - 1).Split(',');
                text = text.Remove(start, end - start + 1);
                for (int j = 0; j < optionsList.Length; j++)
                {
                    string val = "0";
                    // Set requirements for this option via item (hardcoded.)
                    if (optionsList[j].StartsWith("CheckGold"))
                    {
                        int gold = 0;
                        if (optionsList[j].StartsWith("CheckGoldItem"))
                        {
                            // "CheckGoldItem:name" uses the item's cost as the gold requirement.
                            string itemName = optionsList[j].Split(':')[1].Trim();
                            Item item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(itemName);
                            gold = item.GetCost(false, false);
                        }
                        else
                        {
                            string Gold = optionsList[j].Split(':')[1].Trim();
                            // Only digits are kept, so "CheckGold: 50g" gives 50.
                            val = new string(Gold.ToCharArray().Where(c => Char.IsDigit(c)).ToArray<char>());
                            // The special value "CoinOfferingValue" reads the Yarn variable. A
                            // value of -1 is first replaced with 160.
                            if (Gold == "CoinOfferingValue")
                            {
                                val = QuestAndDialogueLoader.Instance.GetVariable("$CoinOfferingValue").ToString();
                                if (val == "-1")
                                {
                                    QuestAndDialogueLoader.Instance.SetVariable("$CoinOfferingValue", new Yarn.Value(160));
                                }
                                val = QuestAndDialogueLoader.Instance.GetVariable("$CoinOfferingValue").ToString();
                            }
                            gold = Int32.Parse(val);
                        }
                        Debug.Log("Option requirement CheckGold " + gold);
                        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                        {
                            if (PartyManager.Instance.CoinOnHand < gold)
                            {
                                SetAsDisabled();
                            }
                        }
                        else if (GuildManager.Instance.Gold < gold)
                        {
                            SetAsDisabled();
                        }
                    }
                    else if (optionsList[j].StartsWith("RemoveRequiredItem"))
                    {
                        string itemToCheck = optionsList[j].Split(':')[1].Trim();
                        Item b = GuildManager.Instance.GetItemFromGuildInventory(itemToCheck);
                        if (b == null)
                        {
                            this.SetAsDisabled();
                        }
                        else
                        {
                            RemoveIfSelected = itemToCheck;
                        }
                    }
                    else if (optionsList[j].StartsWith("RequireItem"))
                    {
                        string itemToCheck = optionsList[j].Split(':')[1].Trim();
                        Item b = GuildManager.Instance.GetItemFromGuildInventory(itemToCheck);

                        if (b == null)
                        {
                            this.SetAsDisabled();
                        }
                    }
                    else if (optionsList[j].StartsWith("!Var_"))
                    {
                        string varName = optionsList[j].Split('_')[1];
                        string varValue = QuestAndDialogueLoader.Instance.GetVariable("$" + varName).ToLowerInvariant();
                        if (varValue == "true")
                        {
                            SetAsDisabled();
                        }
                    }
                    else if (optionsList[j].StartsWith("RuneCharacter"))
                    {
                        string runeCharacterId = optionsList[j].Split(':')[1].Trim();
                        BaseClass b = GuildManager.Instance.GetCharacterById(new ShortGuid(runeCharacterId));
                        Portrait.gameObject.SetActive(true);
                        Portrait.SetCharacter(b);
                        verticalSizeIncrease += 8;
                    }
                    else if (optionsList[j].StartsWith("Locked"))
                    {
                        string[] set = optionsList[j].Split(':');
                        if (set.Length != 2)
                        {
                            continue;
                        }
                        bool time = set[1].ToLowerInvariant().Contains("time");
                        bool tools = set[1].ToLowerInvariant().Contains("tools");
                        bool key = set[1].ToLowerInvariant().Contains("key");
                        bool miner = set[1].ToLowerInvariant().Contains("miner");
                        bool blast = set[1].ToLowerInvariant().Contains("blast");
                        SetExtraOptions(time, tools, key, blast, miner);
                    }
                    else if (optionsList[j].StartsWith("Mining"))
                    {
                        string[] set = optionsList[j].Split(':');
                        if (set.Length != 2)
                        {
                            continue;
                        }
                        bool time = set[1].ToLowerInvariant().Contains("time");
                        bool tools = set[1].ToLowerInvariant().Contains("tools");
                        bool key = set[1].ToLowerInvariant().Contains("key");
                        bool miner = set[1].ToLowerInvariant().Contains("miner");
                        bool blast = set[1].ToLowerInvariant().Contains("blast");
                        SetExtraOptions(time, tools, key, blast, miner);
                    }
                    else if (optionsList[j].StartsWith("DodgeTrap"))
                    {
                        string[] set = optionsList[j].Split(':');
                        if (set.Length != 2)
                        {
                            continue;
                        }
                        bool time = set[1].ToLowerInvariant().Contains("time");
                        bool tools = set[1].ToLowerInvariant().Contains("tools");
                        bool key = set[1].ToLowerInvariant().Contains("key");
                        bool miner = set[1].ToLowerInvariant().Contains("miner");
                        bool blast = set[1].ToLowerInvariant().Contains("blast");
                        SetExtraOptions(time, tools, key, blast, miner);
                    }
                    else if (optionsList[j].StartsWith("Disarm"))
                    {
                        string[] set = optionsList[j].Split(':');
                        if (set.Length != 2)
                        {
                            continue;
                        }
                        bool time = set[1].ToLowerInvariant().Contains("time");
                        bool tools = set[1].ToLowerInvariant().Contains("tools");
                        bool key = set[1].ToLowerInvariant().Contains("key");
                        bool miner = set[1].ToLowerInvariant().Contains("miner");
                        bool blast = set[1].ToLowerInvariant().Contains("blast");
                        SetExtraOptions(time, tools, key, blast, miner);
                    }
                    else if (optionsList[j].StartsWith("Stat"))
                    {
                        continue;
                    }
                    else if (optionsList[j].StartsWith("Action"))
                    {
                        text = text.Insert(start, optionsList[j].Split(':')[1]);
                    }
                    else if (optionsList[j].StartsWith("Time"))
                    {
                        if (!Int32.TryParse(optionsList[j].Split(':')[1].Trim(), out mTimeCost))
                        {
                            mTimeCost = 0;
                            Debug.LogWarning("Tried to assign a time cost to this event but couldn't parse it correctly");
                        }
                        else
                        {
                            // Show the time cost
                            text += " " + Utility.TimeCostIcon + Globals.GlobalStyles.ColoredTextWithTags(DungeonTime.GetTimeByAmount(mTimeCost).ToString(), Globals.GlobalStyles.LightBlueColor);
                        }
                    }
                    else
                    {
                        // Try to parse this as a character trait
                        try
                        {
                            string[] tags = optionsList[j].Split(',');
                            foreach (string tag in tags)
                            {
                                CharacterTrait traitTag = Utility.GetEnumFromString<CharacterTrait>(tag);
                                TraitTags.Add(traitTag);
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("Tried to parse a reaction tag but couldn't find it : " + ex.Message);
                        }
                    }
                }
            }
            mText.SetText(text);

            // The index is shown as "n.", for example "3.".
            Index = index;
            mIndexText.SetText(index.ToString() + ".");
            // The main text's height is the taller of the two preferred heights. The row also adds
            // any portrait increase to the main text's height before comparing.
            mText.rectTransform.sizeDelta = new Vector2(mText.rectTransform.sizeDelta.x,
                Mathf.Max(mIndexText.preferredHeight, mText.preferredHeight));
            RT.sizeDelta = new Vector2(RT.sizeDelta.x,
                Mathf.Max(mIndexText.preferredHeight, mText.preferredHeight + verticalSizeIncrease));
            // The container is shifted from its current position, so each SetText call moves it
            // right again by the button container's width.
            TextContainer.anchoredPosition = new Vector2(TextContainer.anchoredPosition.x + ButtonContainer.sizeDelta.x, TextContainer.anchoredPosition.y);
        }
        /// <summary>
        /// Hides the number and moves the main text into the index text's place.
        /// </summary>
        public void HideNumber()
        {
            mIndexText.enabled = false;
            mText.rectTransform.anchoredPosition = mIndexText.rectTransform.anchoredPosition;
        }
        /// <summary>
        /// A drop counts as a click only after a drag seen by this row, and only while the outline
        /// shows that it is highlighted.
        /// </summary>
        public void OnDrop(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (IsDragging)
            {
                if (Outline.gameObject.activeInHierarchy)
                {
                    OnClicked(false);
                }
            }
            IsDragging = false;
        }

        /// <summary>
        /// Marks that a drag passed through this row, so a following OnDrop can select it.
        /// </summary>
        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            IsDragging = true;
        }
    }
}
