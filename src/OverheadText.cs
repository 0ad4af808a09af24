/*
 * Drives a label that floats over a travel destination on the map and fills its name, status icon,
 * flags, reputation meters and event icons from that destination's data. SetText is the entry
 * point: it stores the destination and a raised anchor, sizes the backgrounds to the text, then
 * rebuilds the quest turn-in indicators and the event icon line. LateUpdate projects the stored
 * anchor into the parent canvas each frame, so the label follows the destination on screen. While
 * enabled, quest add, remove and update events rebuild the turn-in indicators for the last
 * location given to UpdateMissionTurnInIcons. Fades run as coroutines on the shared CanvasGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OverheadText : MonoBehaviour
{
    [SerializeField] protected TextMeshProUGUI Text;
    [SerializeField] protected TextMeshProUGUI CityName;
    [SerializeField] protected TextMeshProUGUI Kingdom;
    [SerializeField] protected RectTransform Rect;
    /// <summary>
    /// World-space anchor set by SetText, 50 units above the destination on y, and read by every
    /// LateUpdate.
    /// </summary>
    protected Vector3 WorldPos;
    [SerializeField] public CanvasGroup Group;
    [SerializeField] protected RectTransform BG;
    [SerializeField] Transform IndicatorsParent;
    [SerializeField] GameObject MissionsTurnInPrefab;
    [SerializeField] protected Image HouseFlag;
    [SerializeField] protected Image HouseFlagBig;
    [SerializeField] protected Image HouseFlagSmall;
    [SerializeField] protected Image Frame;
    [SerializeField] protected TextMeshProUGUI EventIcons;
    [SerializeField] protected LinkText EventIconsLinkText;

    [SerializeField] GameObject EnterButton;
    [SerializeField] GameObject ExtraDetails;
    [SerializeField] protected TioMeter HouseMeter;
    [SerializeField] TioMeter CitizenMeter;
    [SerializeField] protected TextMeshProUGUI Contracts;

    [SerializeField] protected GameObject VoidBreachParent;
    [SerializeField] protected TextMeshProUGUI CountdownTimer;
    [SerializeField] protected GameObject HordeStrength5;
    [SerializeField] protected GameObject HordeStrength4;
    [SerializeField] protected GameObject HordeStrength3;
    [SerializeField] protected GameObject HordeStrength2;
    [SerializeField] protected GameObject HordeStrength1;
    [SerializeField] protected CityScourgeDefense CityScourgeDefense;

    /// <summary>
    /// Last location id passed to UpdateMissionTurnInIcons, kept so quest events can rebuild the
    /// indicators without a caller.
    /// </summary>
    string LocationName = "";

    /// <summary>
    /// Static, so one value is shared by every label; the blur handlers below write it.
    /// </summary>
    public static bool Show = true;

    private CanvasScaler Scaler;
    /// <summary>
    /// Destination last given to SetText; it stays null until then, which is why the icon and enter
    /// paths check it.
    /// </summary>
    protected TravelDestinationObj travelDest;

    public void OnEnable()
    {
        if (this != null && gameObject != null)
        {
            // One handler serves all three quest events, since each can change which quests are
            // ready to turn in here.
            EventManager.Instance.OnAddQuest += Instance_OnRemoveQuest;
            EventManager.Instance.OnRemoveQuest += Instance_OnRemoveQuest;
            EventManager.Instance.OnUpdateQuest += Instance_OnRemoveQuest;
        }
    }
    void Instance_OnRemoveQuest(CachedQuest q)
    {
        UpdateMissionTurnInIcons(LocationName);
    }
    public void Awake()
    {
        Scaler = GetComponentInParent<CanvasScaler>();
        // Hides the void breach block at start; strength 1 only picks which horde icon is active
        // while hidden, and no scourge sentence is built because visible is false.
        SetVoidBreachCountdownText(false, "", 1);
    }
    public void OnDisable()
    {
        // Unsubscribes so a disabled label stops rebuilding indicators on quest changes.
        EventManager.Instance.OnRemoveQuest -= Instance_OnRemoveQuest;
        EventManager.Instance.OnUpdateQuest -= Instance_OnRemoveQuest;
        EventManager.Instance.OnAddQuest -= Instance_OnRemoveQuest;
    }
    void Instance_OnScreenBlur()
    {
        Show = false;
        Group.alpha = 0;
    }
    void Instance_OnScreenUnBlur()
    {
        Show = true;
        Group.alpha = 1;
    }

    /// <summary>
    /// Shows or hides the siege countdown, turns on exactly one of five horde strength icons and,
    /// when visible, writes the scourge defense sentence. Strength 5 maps to "very high" and 1 to
    /// "very low"; any other value leaves the icons as they were and ends the sentence with an
    /// empty strength. Nothing happens when VoidBreachParent is unassigned.
    /// </summary>
    public void SetVoidBreachCountdownText(bool visible, string text, int strength)
    {
        if (VoidBreachParent != null)
        {
            string strengthText = "";
            VoidBreachParent.SetActive(visible);
            CountdownTimer.SetText(text);
            switch (strength)
            {
                case 5:
                    strengthText = "very high";
                    HordeStrength5.SetActive(true);
                    HordeStrength4.SetActive(false);
                    HordeStrength3.SetActive(false);
                    HordeStrength2.SetActive(false);
                    HordeStrength1.SetActive(false);
                    break;
                case 4:
                    strengthText = "high";

                    HordeStrength5.SetActive(false);
                    HordeStrength4.SetActive(true);
                    HordeStrength3.SetActive(false);
                    HordeStrength2.SetActive(false);
                    HordeStrength1.SetActive(false);
                    break;
                case 3:
                    strengthText = "moderate";

                    HordeStrength5.SetActive(false);
                    HordeStrength4.SetActive(false);
                    HordeStrength3.SetActive(true);
                    HordeStrength2.SetActive(false);
                    HordeStrength1.SetActive(false);
                    break;
                case 2:
                    strengthText = "low";

                    HordeStrength5.SetActive(false);
                    HordeStrength4.SetActive(false);
                    HordeStrength3.SetActive(false);
                    HordeStrength2.SetActive(true);
                    HordeStrength1.SetActive(false);
                    break;
                case 1:
                    strengthText = "very low";
                    HordeStrength5.SetActive(false);
                    HordeStrength4.SetActive(false);
                    HordeStrength3.SetActive(false);
                    HordeStrength2.SetActive(false);
                    HordeStrength1.SetActive(true);
                    break;
            }
            if (visible)
            {
                // The city name comes from the dragon manager's besieged city, not this label's
                // destination, and the countdown is lowercased, so "2 Days" reads "2 days".
                CityScourgeDefense.SetText("A horde of voidspawn will arrive at "+ RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege.CityNameDisplay+" in " + text.ToLowerInvariant()+". The city's chance of survival is currently "+strengthText);
            }
        }
    }
    /// <summary>
    /// Frame and extra details toggle together, while the event icon text stays enabled either way;
    /// icons refresh only when showing with a destination set.
    /// </summary>
    public virtual void ShowFrame(bool vis)
    {
        Frame.enabled = vis;
        EventIcons.enabled = true;
        ExtraDetails.SetActive(vis);
        if (vis && travelDest != null)
        {
            UpdateEventIcons();
        }
    }
    /// <summary>
    /// Builds one sprite line per active regional event of a city destination, found by the city's
    /// unique id. Each line gets link tags and its description is added to OverrideLinkedText in
    /// the same order, so the nth link shows the nth description. Events with an empty icon are
    /// left out of both lists, which keeps them aligned. Non-city destinations leave the text
    /// untouched.
    /// </summary>
    public void UpdateEventIcons()
    {
        if (travelDest != null)
        {
            if (travelDest is CityStageObject)
            {
                CityStageObject city = travelDest as CityStageObject;
               
                
                List <RegionalWorldEvent > events = new List<RegionalWorldEvent>();
                string eventsText = "";

                // A fresh list each call, so descriptions from an earlier refresh don't stay
                // linked.
                EventIconsLinkText.OverrideLinkedText = new List<string>();

                if (WorldInfo.Instance.ActiveRegionalWorldEvents.TryGetValue(city.Data.UniqueId, out events))
                {
                  
                    foreach (RegionalWorldEvent ev in events)
                    {
                        if (ev.EventData.EventIcon!="")
                        {
                            eventsText += Utility.AddLinkTextTagsToText("<sprite name=\"" + ev.EventData.EventIcon + "\">");
                            eventsText += "\n";

                            EventIconsLinkText.OverrideLinkedText.Add(ev.EventData.Description);
                        }


                    }
                   
                }
                if (EventIcons != null)
                {
                    // When the city has no entry, TryGetValue sets events to null, so raycasts
                    // turn off and the text clears. A city whose events all lack icons still gets
                    // raycasts with empty text.
                    EventIcons.raycastTarget = (events != null && events.Count > 0);
                    EventIcons.SetText(eventsText);
                }

            }
        }
    }
    public void FadeOut()
    {
        StartCoroutine(fade(0));
    }
    /// <summary>
    /// Tweens the group's alpha linearly from its current value to end over 0.35 seconds, one step
    /// per frame, then sets the end value so the last frame lands exactly on it.
    /// </summary>
    IEnumerator fade(float end)
    {
        TinyTween.FloatTween tween = new TinyTween.FloatTween();
        tween.Start(Group.alpha, end , 0.35f, TinyTween.ScaleFuncs.Linear);
        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            Group.alpha = tween.CurrentValue;
            yield return null;
        }
        Group.alpha = tween.EndValue;
    }
    public void ShowEnterButton(bool vis)
    {
    }
    public void OnEnterButtonPress()
    {
        // The null-conditional makes a press before SetText do nothing.
        travelDest?.AttemptToEnter();
    }
    public void FadeIn()
    {
        StartCoroutine(fade(1));
    }

    /// <summary>
    /// Fills every label from the destination and sets the anchor LateUpdate uses. Cities get a
    /// status sprite after the name, a capital icon before it, three house flags, ruler and citizen
    /// reputation meters, the contract count, kingdom and house name; factions use their display
    /// name and flags and clear the kingdom line. Other types keep only their Name.
    /// </summary>
    public virtual void SetText(TravelDestinationObj td, Vector3 worldPos)
    {
        travelDest = td;
        string s = travelDest.Name;
        string texas = "";

        if (travelDest is CityStageObject)
        {
            CityStageObject city = travelDest as CityStageObject;
            // Statuses other than these three add no status sprite.
            switch (city.Data.Status)
            {
                case CityStatus.NORMAL:
                    texas = "<sprite name=\"cityStatusGreen\">";
                    break;
                case CityStatus.REVOLTING:
                    texas = "<sprite name=\"cityStatusYellow\">";
                    break;
                case CityStatus.DESTROYED:
                    texas = "<sprite name=\"cityStatusRed\">";
                    break;
            }
            // The capital icon appears only when the kingdom's capital is this city's own data
            // object.
            if (city.Data.kingdom.Capital == city.Data)
            {
                s = "<sprite name=\"cityCapitalIcon\">" + s;
            }

            HouseFlag.overrideSprite = city.Data.GetHouseFlagImage();
            HouseFlagBig.overrideSprite = city.Data.GetHouseFlagImage();
            HouseFlagSmall.overrideSprite = city.Data.GetHouseFlagImage();
            HouseMeter.SetFillPercent(city.Data.Ruler.GuildReputation.GetStatusString(), city.Data.Ruler.GuildReputation.ReputationPercent, "");
            CitizenMeter.SetFillPercent(city.Data.CitizenReputationOfGuild.GetStatusString(), city.Data.CitizenReputationOfGuild.ReputationPercent, "");
            Contracts.SetText("Contracts Available: " + city.Data.NumQuestsAvailable);
            Kingdom.SetText(city.Data.kingdom.Name);
            CityName.SetText("House " + city.Data.Ruler.HouseNameDisplay);
        }
        else if (travelDest is WorldFactionStageObject)
        {
            WorldFactionStageObject wf = travelDest as WorldFactionStageObject;
            s = wf.Data.DisplayName;
            HouseFlag.overrideSprite = wf.GetFactionFlagImage();
            HouseFlagSmall.overrideSprite = wf.GetFactionFlagImage();
            Kingdom.SetText("");
        }

        // For a destination at (100, 0, 20) the anchor becomes (100, 50, 20).
        WorldPos = worldPos + new Vector3(0, 50);
        Text.SetText(s + texas);
        // Rebuilds the mesh now so preferredWidth reflects the new string; otherwise the sizes
        // below would use the previous text.
        Text.ForceMeshUpdate();
        // The background is 14 wider than the text and keeps its height, and the outer rect is 40
        // wider and 42 tall, so a 100-wide name gives 114 and 140.
        BG.sizeDelta = new Vector2(Text.preferredWidth + 14, BG.sizeDelta.y);
        Rect.sizeDelta = new Vector2(Text.preferredWidth + 40, 42);
        // The destination's UniqueId is the value compared with each quest's TurnInLocation.
        UpdateMissionTurnInIcons(travelDest.UniqueId);
        UpdateEventIcons();
    }
    /// <summary>
    /// Destroys every existing indicator, then spawns one prefab per active quest that is complete
    /// but still active and turns in at location, so three such quests give three icons. It also
    /// records location for the quest-event handler.
    /// </summary>
    protected virtual void UpdateMissionTurnInIcons(string location)
    {
        LocationName = location;
        foreach (Transform child in IndicatorsParent.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (CachedQuest cq in GuildManager.Instance.GetAllActiveQuests())
        {
            if (cq.CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE && cq.TurnInLocation == location)
            {
                Instantiate(MissionsTurnInPrefab, IndicatorsParent);
            }
        }
    }
    /// <summary>
    /// Reports only whether the indicator prefab is assigned, not whether any indicator is shown
    /// now.
    /// </summary>
    public bool HasMissionTurnInIcon()
    {
        return MissionsTurnInPrefab != null;
    }
    RectTransform CanvasRT;
    /// <summary>
    /// Converts the world anchor to a local position in the parent canvas each frame; the canvas
    /// rect is looked up on the first call and cached in CanvasRT.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (CanvasRT == null)
        {
            CanvasRT = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        }
        Rect.localPosition = Utility.GetScreenPosFromWorldPosWithCanvas(WorldPos, CanvasRT, true);
    }
}
