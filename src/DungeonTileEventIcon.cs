/*
 * Shows one map tile's event marker by choosing a child icon object, fading it in and setting a
 * tooltip. ShowIcon decides which icon a tile gets from its event, encounters, secret and
 * fortification. It hides that icon behind the unexplored icon until the tile is visited or
 * scouted, then passes the result to SetIconDirectly, which activates the icon and starts
 * _showIcon. ShowingIcon is shared state: _showIcon sets it after a fade, and later ShowIcon calls
 * then skip the unexplored masking. MarkAsFinished and MarkAsVisited add status overlays to icons
 * already showing.
 */
using System.Collections;
using UnityEngine;
using TinyTween;

public class DungeonTileEventIcon : MonoBehaviour
{
    /// <summary>
    /// Each icon is a separate child object assigned in the inspector; most methods use these
    /// fields without null checks, so all must be assigned.
    /// </summary>
    [SerializeField]
    private GameObject BossIcon;
    [SerializeField]
    private GameObject CombatIcon;
    [SerializeField]
    private GameObject DialogueIcon;
    [SerializeField]
    private GameObject EntranceIcon;
    [SerializeField]
    private GameObject FortifiedIcon;
    [SerializeField]
    private GameObject HazardIcon;
    [SerializeField]
    private GameObject KnowledgeIcon;
    [SerializeField]
    private GameObject LootIcon;
    [SerializeField]
    private GameObject LootLockedIcon;
    [SerializeField]
    private GameObject MapFragmentIcon;
    [SerializeField]
    private GameObject MiningIcon;
    [SerializeField]
    private GameObject PrimaryObjectiveIcon;
    [SerializeField]
    private GameObject RunesIcon;
    [SerializeField]
    private GameObject SecondaryObjectiveIcon;
    [SerializeField]
    private GameObject ShrineIcon;
    [SerializeField]
    private GameObject TracksIcon;
    [SerializeField]
    private GameObject TrapIcon;
    [SerializeField]
    private GameObject UnexploredIcon;
    [SerializeField]
    private GameObject UnknownIcon;
    [SerializeField]
    private GameObject VoidBreachIcon;
    [SerializeField]
    private GameObject ExploredIcon;
    [SerializeField]
    private GameObject VisitedIcon;
    [SerializeField]
    private GameObject MouseCollision;
    /// <summary>
    /// Reused for every tooltip; only its name and description are overwritten.
    /// </summary>
    private Item mToolTipInfo = new Item();

    /// <summary>
    /// Becomes true after the first _showIcon finishes and is not reset anywhere in this class;
    /// once true, ShowIcon no longer swaps icons for the unexplored one.
    /// </summary>
    public bool ShowingIcon = false;

    /// <summary>
    /// The icon ShowIcon chose before any unexplored masking, so it can differ from what is on
    /// screen.
    /// </summary>
    public TileEventIcon ActualIcon;

    void Awake()
    {
        // Both overlays start hidden; SetEventTooltip and ShowVisitedIcon turn them on later.
        MouseCollision.SetActive(false);
        VisitedIcon.SetActive(false);
    }

    public bool IsBossIconVisible()
    {
        // Null-checked, unlike the other icon uses, so it works on an instance whose boss icon
        // isn't assigned.
        return BossIcon != null && BossIcon.activeInHierarchy;
    }

    private void SetEventTooltip(string title, string description)
    {
        mToolTipInfo.itemName = title;
        mToolTipInfo.itemDesc = description;

        MouseCollision.SetActive(true);
    }

    public void MarkAsFinished(bool finished = true)
    {
        // For each icon that is currently active, its first child is switched to match finished;
        // Unexplored, Explored and Visited are left alone. Each checked icon must have a child, or
        // GetChild(0) throws.
        if (BossIcon.activeInHierarchy)
        {
            BossIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (CombatIcon.activeInHierarchy)
        {
            CombatIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (DialogueIcon.activeInHierarchy)
        {
            DialogueIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (EntranceIcon.activeInHierarchy)
        {
            EntranceIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (FortifiedIcon.activeInHierarchy)
        {
            FortifiedIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (HazardIcon.activeInHierarchy)
        {
            HazardIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (KnowledgeIcon.activeInHierarchy)
        {
            KnowledgeIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (LootIcon.activeInHierarchy)
        {
            LootIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (LootLockedIcon.activeInHierarchy)
        {
            LootLockedIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (MapFragmentIcon.activeInHierarchy)
        {
            MapFragmentIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (MiningIcon.activeInHierarchy)
        {
            MiningIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (PrimaryObjectiveIcon.activeInHierarchy)
        {
            PrimaryObjectiveIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (RunesIcon.activeInHierarchy)
        {
            RunesIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (SecondaryObjectiveIcon.activeInHierarchy)
        {
            SecondaryObjectiveIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (ShrineIcon.activeInHierarchy)
        {
            ShrineIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (TracksIcon.activeInHierarchy)
        {
            TracksIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (TrapIcon.activeInHierarchy)
        {
            TrapIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (UnknownIcon.activeInHierarchy)
        {
            UnknownIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
        if (VoidBreachIcon.activeInHierarchy)
        {
            VoidBreachIcon.transform.GetChild(0).gameObject.SetActive(finished);
        }
    }

    public void ShowVisitedIcon()
    {
        VisitedIcon.SetActive(true);
    }

    public void MarkAsVisited()
    {
        // The explored icon fades in through SystemsManager rather than this component's
        // StartCoroutine, and it always animates.
        ShowVisitedIcon();

        // show
        SystemsManager.Instance.StartChildCoroutine(_showIcon(ExploredIcon.GetComponent<SpriteRenderer>(), true));
    }

    public void ShowIcon(TileObject TileObject, bool animateIn = true, bool forcedIconShow = false)
    {
        // Starts from the scripted event's icon; the checks below override it in priority order,
        // so an entrance beats combat, combat beats a discovered secret, and so on.
        TileEventIcon iconType = ScriptedDialogueSceneManager.Instance.GetIconForEvent(TileObject.scriptedEventName);
        if (TileObject.isEntrance)
        {
            iconType = TileEventIcon.Entrance;
        }
        else if (TileObject.battleEncounter.Count > 0)
        {
            iconType = TileEventIcon.Combat;
        }
        else if (TileObject.secret != null && TileObject.secret.Discovered)
        {
            iconType = TileEventIcon.Secret;
        }
        else if (TileObject.isFortified)
        {
            iconType = TileEventIcon.Fortified;
            TileObject.isFortified = true;
        }
        else if (TileObject.dialogueEventName != "" && TileObject.scriptedEventName == "")
        {
            // A tile whose only event is a dialogue gets no icon at all.
            iconType = TileEventIcon.None;
        }

        ActualIcon = iconType;

        if(iconType == TileEventIcon.Fortified)
        {
            // A Survivalist in the party reveals fortified tiles without scouting, so the check
            // below shows them directly.
            if (PartyManager.Instance.HasJob(CharacterJobEnum.Survivalist))
            {
                // Mark this as scouted already
                TileObject.wasScouted = true;
            }
        }

        // If tile must be scouted first, dont show it now.
        if (iconType != TileEventIcon.None && !TileObject.hasPartyVisitedHere
            && !TileObject.wasScouted && ! ShowingIcon && iconType != TileEventIcon.Boss && !forcedIconShow)
        {
            // For example, an unvisited, unscouted tile with one battle encounter gets Combat,
            // then falls to Unexplored here unless ShowingIcon or forcedIconShow is true; Boss and
            // None are never masked.
            iconType = TileEventIcon.Unexplored;
        }

        // Visited tiles also get the visited and explored overlays; the masking above cannot have
        // applied, since it requires an unvisited tile.
        if(iconType != TileEventIcon.None && TileObject.hasPartyVisitedHere)
        {
            MarkAsVisited();
        }

        SetIconDirectly(iconType, animateIn);
    }

    public void SetIconDirectly(TileEventIcon icon, bool animateIn = true)
    {
        // The object is activated first because Unity will not start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);

        // Only the unexplored icon is cleared here; icons activated by earlier calls stay on
        // alongside the new one, except that Combat also hides Unknown.
        UnexploredIcon.SetActive(false);

        // Values with no case, such as Secret and None, activate nothing, so a call with them only
        // hides the unexplored icon.
        switch (icon)
        {
            case TileEventIcon.Mining:
                MiningIcon.SetActive(true);
                // StartCoroutine runs on this component, so deactivating the GameObject stops the
                // fade partway and the icon keeps whatever alpha it reached.
                StartCoroutine(_showIcon(MiningIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Reading", "");
                break;
            case TileEventIcon.Runes:
                RunesIcon.SetActive(true);
                StartCoroutine(_showIcon(RunesIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Runes", "");
                break;
            case TileEventIcon.Tracks:
                TracksIcon.SetActive(true);
                StartCoroutine(_showIcon(TracksIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Reading", "");
                break;
            case TileEventIcon.Fortified:
                FortifiedIcon.SetActive(true);
                StartCoroutine(_showIcon(FortifiedIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Fortified", "");
                break;
            case TileEventIcon.MapFragment:
                MapFragmentIcon.SetActive(true);
                StartCoroutine(_showIcon(MapFragmentIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Reading", "");
                break;
            case TileEventIcon.Unknown:
                UnknownIcon.SetActive(true);
                // Unknown and Unexplored skip the fade and are made fully opaque at once.
                UnknownIcon.GetComponent<SpriteRenderer>().color = Color.white;

                SetEventTooltip("Unknown", "");
                break;
            case TileEventIcon.Unexplored:
                UnexploredIcon.SetActive(true);
                UnexploredIcon.GetComponent<SpriteRenderer>().color = Color.white;

                SetEventTooltip("Unexplored", "");
                break;
            case TileEventIcon.Boss:
                BossIcon.SetActive(true);
                StartCoroutine(_showIcon(BossIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Boss Battle", "");
                break;
            case TileEventIcon.Combat:
                // An active boss icon takes precedence: combat then shows nothing and sets no
                // tooltip.
                if (BossIcon.activeInHierarchy)
                    break;

                // Whether the unknown icon was up is recorded before it is hidden, since hiding it
                // first would lose that.
                var hadUnknown = false;
                if(UnknownIcon.activeInHierarchy)
                {
                    hadUnknown = true;
                }
                UnknownIcon.SetActive(false);
                CombatIcon.SetActive(true);
                StartCoroutine(_showIcon(CombatIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Enemies Detected", "");

                // This is most likely an ambush
                if (hadUnknown)
                    MarkAsFinished();

                break;
            case TileEventIcon.Entrance:
                EntranceIcon.SetActive(true);
                StartCoroutine(_showIcon(EntranceIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Entrance", "");
                break;
            // Floor transition icons have no visuals here; nothing is activated and no tooltip is
            // set.
            case TileEventIcon.FloorDown:
                break;
            case TileEventIcon.FloorUp:
                break;
            case TileEventIcon.FloorUpDown:
                break;
            case TileEventIcon.Hazard:
                HazardIcon.SetActive(true);
                StartCoroutine(_showIcon(HazardIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Hazard Detected", "");
                break;
            case TileEventIcon.Loot:
            case TileEventIcon.WeakLoot:
                LootIcon.SetActive(true);
                StartCoroutine(_showIcon(LootIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Loot", "");
                break;
            case TileEventIcon.LootLocked:
                LootLockedIcon.SetActive(true);
                StartCoroutine(_showIcon(LootLockedIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Locked", "");
                break;
            case TileEventIcon.Mission:
                PrimaryObjectiveIcon.SetActive(true);
                StartCoroutine(_showIcon(PrimaryObjectiveIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Goal", "");
                break;
            case TileEventIcon.Npc:
                DialogueIcon.SetActive(true);
                StartCoroutine(_showIcon(DialogueIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Event", "");
                break;
            case TileEventIcon.Reading:
                KnowledgeIcon.SetActive(true);
                StartCoroutine(_showIcon(KnowledgeIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Reading", "");
                break;
            case TileEventIcon.Shrine:
                ShrineIcon.SetActive(true);
                StartCoroutine(_showIcon(ShrineIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Shrine", "");
                break;
            case TileEventIcon.Trap:
                TrapIcon.SetActive(true);
                StartCoroutine(_showIcon(TrapIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Trap Detected", "");
                break;
            case TileEventIcon.VoidBreach:
                VoidBreachIcon.SetActive(true);
                StartCoroutine(_showIcon(VoidBreachIcon.GetComponent<SpriteRenderer>(), animateIn));

                SetEventTooltip("Void Breach", "");
                break;
        }
    }

    protected IEnumerator _showIcon(SpriteRenderer icon, bool animateIn)
    {
        // Only a fully transparent icon is faded, so a repeat call on an icon already shown leaves
        // it alone but still sets ShowingIcon.
        if(icon.color.a == 0)
        {
            if(animateIn)
            {
                // fancy pop animation
                TinyTween.FloatTween tt = new FloatTween();
                // Alpha goes linearly from 0 to 1 over 0.8 seconds, advanced by frame time; at 60
                // fps that is about 48 frames.
                tt.Start(0, 1, 0.8f, ScaleFuncs.Linear);
                
                while (tt.State == TweenState.Running)
                {
                    tt.Update(Time.deltaTime);
                    // The RGB channels are forced to white each frame, discarding any tint the
                    // sprite had.
                    icon.color = new Color(1f, 1f, 1f, tt.CurrentValue);
                    yield return null;
                }
            }
            else
            {
                icon.color = new Color(1f, 1f, 1f, 1f);
            }
        }
        ShowingIcon = true;
    }
}
