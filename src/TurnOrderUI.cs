/*
 * Keeps the combat turn-order strip in step with a list of turn entries, with one slot per entry
 * for characters, hazards and round dividers. SetTurnOrder builds the strip with CreateList when
 * it is empty and with UpdateList otherwise. UpdateList reuses slots that still match, removes the
 * rest and inserts new ones, so slot i matches entry i. Both coroutines hide slots past
 * NUM_VISIBLE and end in UpdatePositions, which lays the slots out from left to right and
 * refreshes the reinforcements counter. The combat-end event empties the list, so the next
 * SetTurnOrder takes the CreateList path again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TIO;

public class TurnOrderUI : MonoBehaviour
{
    /// <summary>
    /// SlotPrefab is used for both character and hazard slots, and RoundDividerPrefab only for
    /// dividers.
    /// </summary>
    [SerializeField] private GameObject SlotPrefab, RoundDividerPrefab;

    [SerializeField] private TextMeshProUGUI Reinforcements;
    [SerializeField] private Animator ReinforcementsAnimator;

    private List<BaseClass> curList = new List<BaseClass>();

    /// <summary>
    /// Index 0 is the front of the order, the unit whose turn it is.
    /// AreWeOnTheLastPersonForThisRound and SetChannelPreview both rely on this.
    /// </summary>
    List<TurnOrderSlotUI> TurnOrderObjectList = new List<TurnOrderSlotUI>();
    public bool RebuildTurnOrderAsap = false;
    /// <summary>
    /// This static count, not NumVisible, sets the alpha cutoff and the strip width used for
    /// centring.
    /// </summary>
    static int NUM_VISIBLE = 16;

    /// <summary>
    /// Grows past 16 only when the alive party, the enemies and 3 extra slots need more room: 10
    /// allies and 5 enemies give 18, while 6 and 4 give 16.
    /// </summary>
    public int NumVisible
    {
        get
        {
            int partyCount = PartyManager.Instance.GetCurrentAliveParty(false, true).Count;
            int enemyCount = CombatEngineTIO.Instance.GetEnemies().Count;
            int totalCount = partyCount + enemyCount;
            if (totalCount + 3 > NUM_VISIBLE) { return totalCount + 3; }
            return NUM_VISIBLE;
        }
    }
    /// <summary>
    /// SIZE is the width of a character or hazard slot and DIV_SIZE is the width of a round
    /// divider; every layout pass adds these up to place slots.
    /// </summary>
    public static int SIZE = 66;
    public static int DIV_SIZE = 17;
    /// <summary>
    /// Static, so a request from anywhere applies to the next UpdateList call of any instance.
    /// UpdateList clears it when it finishes.
    /// </summary>
    public static bool ForceNextUpdateToRefresh = false;

    public GameObject ChannelPreviewObject;

    public void AddNewReinforcements()
    {
        
    }

    /// <summary>
    /// The reinforcements counter stays blank and hidden until ForceUpdateReinforcementsUi finds
    /// reinforcements left.
    /// </summary>
    public void Start()
    {
        Reinforcements.SetText("");
        ReinforcementsAnimator.gameObject.SetActive(false);
        Reinforcements.GetComponent<UiElementWithTooltip>().SetTooltip("Reinforcements remaining");
    }

    /// <summary>
    /// If the slot after the current actor is a divider, the round ends after this turn. A strip
    /// with fewer than two slots also counts as the last.
    /// </summary>
    public bool AreWeOnTheLastPersonForThisRound()
    {
        if (TurnOrderObjectList.Count < 2) { return true; }
        return TurnOrderObjectList[1].IsEndOfRoundDiv;
    }

    public void SetChannelPreview(int turns)
    {
        
        // Only one preview exists at a time; the old one is removed before the new one is made.
        DestroyChannelPreview();
        ChannelPreviewObject = GameObject.Instantiate(TioDungeons.Instance.ChannelingPreviewPrefab, GameObject.FindGameObjectWithTag("Canvas").transform);
        ChannelPreviewObject.transform.SetParent(transform);
        int previewPosition = 0;
        // Walks the slots counting turns forward; the front unit appearing again, a round divider
        // or a reinforcement slot do not use up a turn of the channel, so each one pushes the
        // target one slot further. Example: turns 2 with a divider at index 1 lands the preview on
        // index 4.
        for(int i = 0; i < TurnOrderObjectList.Count && previewPosition <= turns; i++, previewPosition++)
        {
            
            if(i > 0 && TurnOrderObjectList[i].Character == TurnOrderObjectList[0].Character)
            {
                turns++;
            }
            else if (TurnOrderObjectList[i].IsEndOfRoundDiv || TurnOrderObjectList[i].IsReinforcements())
            {
                turns++;
            }
            

        }

        // Clamps to the last slot when the count runs past the strip. With 3 slots and turns 5,
        // the loop stops at 3, which becomes 2.
        if (previewPosition >= TurnOrderObjectList.Count)
        {
            previewPosition = TurnOrderObjectList.Count - 1;
        }


        // StartCoroutine runs _updatePos up to its first yield at once, so the layout pass has
        // already placed the slots before their position is read below.
        UpdatePositions();


        RectTransform RT = ChannelPreviewObject.GetComponent<RectTransform>();
        RT.anchoredPosition = TurnOrderObjectList[previewPosition].GetComponent<RectTransform>().anchoredPosition;
        // Moves the preview left by 33, half of SIZE.
        RT.anchoredPosition = RT.anchoredPosition - new Vector2(33, 0);

    }


    public void SetVisible(bool visible)
    {
    }

    /// <summary>
    /// This subscription pairs with the removal in OnDisable, so a disabled strip does not react to
    /// combat end.
    /// </summary>
    public void OnEnable()
    {
        EventManager.Instance.OnCombatEnd += Instance_OnCombatEnd;
    }

    /// <summary>
    /// Each slot plays its exit animation and leaves the list, and i-- keeps the index at 0. Ending
    /// with an empty list makes the next SetTurnOrder rebuild the strip with CreateList.
    /// </summary>
    void Instance_OnCombatEnd(EndOfCombatReason reason)
    {
        for (int i = 0; i < TurnOrderObjectList.Count; i++)
        {
            TurnOrderObjectList[i].PlayExitAnim();
            TurnOrderObjectList.RemoveAt(i--);
        }

        TurnOrderObjectList = new List<TurnOrderSlotUI>();
        ReinforcementsAnimator.gameObject.SetActive(false);
    }

    public void OnDisable()
    {
        EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
    }

    /// <summary>
    /// Acts on every slot for the character, since one unit can appear more than once across
    /// rounds. Slots already destroyed fail Unity's null check and are skipped.
    /// </summary>
    public void SetHighlighted(BaseClass bc, bool vis, bool isDefensive)
    {
        foreach (TurnOrderSlotUI slot in TurnOrderObjectList)
        {
            if (slot != null && slot.Character == bc)
            {
                if(slot.gameObject != null)
                {
                    slot.SetHighlighted(vis, isDefensive);
                }
            }
        }
    }

    public void SetSelected(BaseClass bc, bool vis)
    {
        foreach (TurnOrderSlotUI slot in TurnOrderObjectList)
        {
            if (slot != null && slot.Character == bc)
            {
                if (slot.gameObject != null)
                {
                    slot.SetSelected(vis);
                }
            }
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    public void DestroyChannelPreview()
    {
        if(ChannelPreviewObject != null)
        {
            Destroy(ChannelPreviewObject);
        }
    }

    public void SetTurnOrder(List<TurnOrderCalculationObject> turnOrder, bool playIntro)
    {
        DestroyChannelPreview();
        
        if (TurnOrderObjectList.Count == 0)
        {
            StartCoroutine(CreateList(turnOrder));
        }
        else
        {
            StartCoroutine(UpdateList(turnOrder, playIntro));
        }
    }

    
    /// <summary>
    /// position holds the x offset for slots created during the pass, and UpdatePositions later
    /// moves them to their final place.
    /// </summary>
    private IEnumerator UpdateList(List<TurnOrderCalculationObject> turnOrder, bool playIntro)
    {
        int position = 0;
        int visibleIndex = NumVisible;

        
        
        // Slots before index i already match entries 0 to i-1, so the search for entry i starts at
        // i.
        for (int i = 0; i < turnOrder.Count; i++)
        {
            int j;
            for(j = i; j < TurnOrderObjectList.Count; j++)
            {
                // Hazards and dividers have no character, so a null entry matches the first slot
                // with no character at or after i.
                if(turnOrder[i].character == TurnOrderObjectList[j].Character)
                {
                    if(turnOrder[i] is TurnOrderDelayTurnCalculationObject)
                    {
                        TurnOrderObjectList[j].SetIcon(TurnOrderIconEnum.Wait);
                    }
                    break;
                }
                else
                {
                    // The front slot, whose turn has passed, and slots of dead units play an exit
                    // animation. Other slots that do not match are destroyed at once. The exiting
                    // front slot adds its width to position so new slots start after the space it
                    // still fills while animating out.
                    if(j == 0 || (TurnOrderObjectList[j].Character != null && !TurnOrderObjectList[j].Character.IsAlive))
                    {
                        TurnOrderObjectList[j].PlayExitAnim();
                        if(j == 0)
                        {
                            position += TurnOrderObjectList[j].IsEndOfRoundDiv ? DIV_SIZE : SIZE;
                        }
                    }
                    else
                    {
                        Destroy(TurnOrderObjectList[j].gameObject);
                    }
                    // Every slot that does not match, from i up to the match, is removed, so a
                    // match always ends up at index i.
                    TurnOrderObjectList.RemoveAt(j--);
                }
            }
            
            // A new slot is made when no match was left at i or a refresh is forced. When forced,
            // the matched slot moves up one place and is removed by later matching or by the final
            // trim.
            if(i >= TurnOrderObjectList.Count || ForceNextUpdateToRefresh)
            {
                if (turnOrder[i].character != null)
                {
                    GameObject go = Instantiate(SlotPrefab, this.transform);
                    TurnOrderSlotUI slot = go.GetComponent<TurnOrderSlotUI>();
                    slot.Data = turnOrder[i];
                    string animOverride = "";
                    TurnOrderIconEnum icon;

                    // ChannelingDelayObject is tested before the plain delay type, so a channel
                    // entry gets a channel icon and not the wait icon.
                    if(turnOrder[i].character.IsGoodGuy) {
                        if (turnOrder[i] is ChannelingDelayObject)
                        {
                            (turnOrder[i] as ChannelingDelayObject).IsNewlyAdded = false;
                            icon = TurnOrderIconEnum.ChannelAlly;
                        }
                        else if (turnOrder[i] is TurnOrderDelayTurnCalculationObject)
                        {
                            icon = TurnOrderIconEnum.Wait;
                        }
                        else
                        {
                            icon = TurnOrderIconEnum.GoodGuy;
                        }
                    }
                    else
                    {
                        
                        if (turnOrder[i] is ChannelingDelayObject)
                        {
                            (turnOrder[i] as ChannelingDelayObject).IsNewlyAdded = false;
                            icon = TurnOrderIconEnum.ChannelEnemy;
                        }
                        else 
                        {
                            icon = TurnOrderIconEnum.BadGuy;
                        }
                        // Only enemy entries wait here. The slot already exists but is not yet in
                        // the list while the coroutine waits a frame each time.
                        while (turnOrder[i].character.PortraitImage == null)//Explicitly yield otherwise we get a mirrored portrait image
                        {	
					            Debug.Log("Loading " + turnOrder[i].character.ClassName + "'s portrait image");
                        yield return null;
                        }
                    }

                    // The intro animation plays when asked, and always for the last entry.
                    slot.SetCharacter(turnOrder[i].character, icon, playIntro || (i == turnOrder.Count - 1), animOverride);
                    // With a width of 16 × 66 = 1056, the first slot sits at -528 and the next one
                    // at -462.
                    slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(position - GetTurnOrderWidth() * 0.5f, 0);
                    TurnOrderObjectList.Insert(i, slot);
                }
                else if (turnOrder[i] is TurnOrderHazard)
                {
                    GameObject go = Instantiate(SlotPrefab, this.transform);
                    TurnOrderSlotUI slot = go.GetComponent<TurnOrderSlotUI>();
                    
                    slot.Data = turnOrder[i];
                    slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(position - GetTurnOrderWidth() * 0.5f, 0);
                    slot.SetCharacter(null, (turnOrder[i] as TurnOrderHazard).HazardType == HazardsType.Reinforcements ? TurnOrderIconEnum.Reinforcements : TurnOrderIconEnum.Hazards, playIntro || (i == turnOrder.Count - 1), "");
                    // The slot text shows how many tiles the hazard covers.
                    slot.SetText((turnOrder[i] as TurnOrderHazard).Tiles.Count.ToString());
                    TurnOrderObjectList.Insert(i, slot);
                }
                else
                {
                    // Any entry with no character that is not a hazard becomes a round divider,
                    // and no Data is set for it.
                    GameObject go = Instantiate(RoundDividerPrefab, this.transform);
                    var slot = go.GetComponent<TurnOrderSlotUI>();
                    slot.SetAsRoundDiv(playIntro || (i == turnOrder.Count - 1));
                    slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(position - GetTurnOrderWidth() * 0.5f, 0);
                    TurnOrderObjectList.Insert(i, slot);
                }
            }

            if(turnOrder[i] != null)
            {
                // A new-round entry advances by DIV_SIZE and any other entry by SIZE, which
                // matches the widths _updatePos uses.
                position += turnOrder[i] is NewRoundTurnorderObj ? DIV_SIZE : SIZE;
            }
            else
            {
                position += SIZE;
            }
            
        }

        // Slots past the end of the new order are destroyed at once, without an exit animation.
        for (int i = turnOrder.Count; i < TurnOrderObjectList.Count; i++)
        {
            Destroy(TurnOrderObjectList[i].gameObject);
            TurnOrderObjectList.RemoveAt(i--);
        }


        for(int i = 0; i < TurnOrderObjectList.Count; i++)
        {
            if(i < NUM_VISIBLE)
            {
                TurnOrderObjectList[i].CanvasGroup.alpha = 1f;
            }
            else
            {
                TurnOrderObjectList[i].CanvasGroup.alpha = 0;
            }
        }
        UpdatePositions();
        ForceNextUpdateToRefresh = false;
        yield return null;
    }

    /// <summary>
    /// Builds the strip from an empty list. The width is read once at the start, and each slot
    /// plays its intro animation in turn.
    /// </summary>
    private IEnumerator CreateList(List<TurnOrderCalculationObject> turnOrder)
    {
        float turnOrderWidth = GetTurnOrderWidth();
        int position = 0;

        for (int i = 0; i < turnOrder.Count; i++)
        {

            if(turnOrder[i].character != null)
            {
                GameObject go = Instantiate(SlotPrefab, this.transform);
                TurnOrderSlotUI slot = go.GetComponent<TurnOrderSlotUI>();
                slot.Data = turnOrder[i];
                TurnOrderIconEnum icon;
                if(turnOrder[i].character.IsGoodGuy) {
                    // Here a channelling ally gets the Wait icon, while UpdateList gives it
                    // ChannelAlly. This path has no hazard case, so every entry with no character
                    // becomes a divider.
                    if (turnOrder[i] is ChannelingDelayObject)
                    {
                        icon = TurnOrderIconEnum.Wait;
                    }
                    else
                    {
                        icon = TurnOrderIconEnum.GoodGuy;
                    }
                }
                else {
                    icon = TurnOrderIconEnum.BadGuy;
                }
                
                slot.SetCharacter(turnOrder[i].character, icon, true, "");
                slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(position - turnOrderWidth * 0.5f, 0);
                TurnOrderObjectList.Add(slot);
                position += SIZE;
            }
            else
            {
                GameObject go = Instantiate(RoundDividerPrefab, this.transform);
                var slot = go.GetComponent<TurnOrderSlotUI>();
                slot.SetAsRoundDiv(true);
                slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(position - turnOrderWidth * 0.5f, 0);
                TurnOrderObjectList.Insert(i, slot);
                position += DIV_SIZE;
            }
            // The 0.15 s gap between slots staggers the intro, so 16 slots take 2.4 s.
            yield return new WaitForSeconds(.15f);
        }


        for (int i = 0; i < TurnOrderObjectList.Count; i++)
        {
            if (i < NUM_VISIBLE)
            {
                TurnOrderObjectList[i].CanvasGroup.alpha = 1f;
            }
            else
            {
                TurnOrderObjectList[i].CanvasGroup.alpha = 0;
            }
        }
        // Waits one frame before the final layout pass.
        yield return null;
        UpdatePositions();
    }
    public void ForceUpdateReinforcementsUi()
    {
        var reinforcementsRemaining = CombatEngineTIO.Instance.GetReinforcementsLeft();
        // When the count is above zero, the counter shows the reinforcement icon and the number
        // and is moved to a fixed spot. Otherwise it is cleared and hidden.
        if (reinforcementsRemaining > 0)
        {
            Reinforcements.SetText(Utility.ReinforcementIcon + " " + reinforcementsRemaining);
            ReinforcementsAnimator.gameObject.SetActive(true);
            (ReinforcementsAnimator.transform as RectTransform).anchoredPosition = new Vector2(620, -100);
        }
        else
        {
            Reinforcements.SetText("");
            ReinforcementsAnimator.gameObject.SetActive(false);
        }
    }

    private void UpdatePositions()
    {
        StartCoroutine(_updatePos());
    }
    /// <summary>
    /// Inactive slots are skipped and take no space, so the slots after them close the gap.
    /// </summary>
    private IEnumerator _updatePos()
    {
        float turnOrderWidth = GetTurnOrderWidth();
        int position = 0;
        for (int i = 0; i < TurnOrderObjectList.Count; i++)
        {
            if (TurnOrderObjectList[i].gameObject.activeSelf)
            {
                TurnOrderObjectList[i].PositionSlot((position - turnOrderWidth * 0.5f));
                if (!TurnOrderObjectList[i].IsEndOfRoundDiv)
                {
                    position += SIZE;
                }
                else
                {
                    position += DIV_SIZE;
                }
            }
        }
        ForceUpdateReinforcementsUi();
        yield return null;
    }
    private float GetTurnOrderWidth()
    {
        // Depends only on the static count, not on the real slot count or dividers, so the strip
        // is always centred on 1056 pixels.
        return NUM_VISIBLE * SIZE;
    }
}
