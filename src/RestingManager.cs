/*
 * Runs a camping rest. StartRest spends a campsite item to open the camping screen. The ambush
 * chance comes from the neighbouring tiles and the lookouts placed on that screen, and a
 * registered camping event is drawn when the ambush roll succeeds. The shared state is
 * mCampingScreen: StartRest sets it, EndRest and CloseCampIfUp clear it, and GetChanceOfAmbush
 * reads lookouts from it, so with no screen open the chance is the tile risk alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class RestingManager : MonoBehaviour
{
    public const string CAMPSITE_ITEM_ID = "tio_campsite";
    public const string PRE_CAMPING_PREFAB = "Prefabs/UI/Camping/PreCampingScreen.prefab";
    public const string CAMPING_PREFAB = "Prefabs/UI/Camping/CampingScreen.prefab";

    private static RestingManager _instance;
    public static RestingManager Instance
    {
        get
        {
            // The scene is searched only while the cached reference compares as null, which in
            // Unity includes a destroyed instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(RestingManager)) as RestingManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Whether a camp was open when a fight started, so the rest can go on after it.
    /// </summary>
    public bool WereWeCamping;

    /// <summary>
    /// AllIncense fills this on first read; once it holds any entry it is not rebuilt.
    /// </summary>
    private List<CampingIncense> mAllIncense = new List<CampingIncense>();
    /// <summary>
    /// Event names in order of registration, without duplicates; mCampingEventTags holds each
    /// name's tag string, which PlayEvent searches by substring.
    /// </summary>
    private List<string> mCampingEvents = new List<string>();
    private Dictionary<string, string> mCampingEventTags = new Dictionary<string, string>();
    private CampingScreen mCampingScreen;

    /// <summary>
    /// Every incense: one for each incense perk, named after it. The perk's first value is the
    /// incense point cost, the second and third its primary and secondary effects.
    /// </summary>
    public List<CampingIncense> AllIncense
    {
        get
        {
            // If no perk falls in the incense range, the list stays empty and the scan repeats on
            // the next read.
            if (mAllIncense.Count == 0)
            {
                foreach (GuildPerkUpgrade perk in GuildManager.Instance.Upgrades.PerksById.Values)
                {
                    // Relies on the incense perk types being one contiguous run of enum values
                    // from Incense0 to Incense28.
                    if (perk.Type >= PerkUpgradeType.Incense0 && perk.Type <= PerkUpgradeType.Incense28)
                    {
                        mAllIncense.Add(new CampingIncense
                        {
                            Name = perk.Label,
                            PointCost = (int)perk.ModifierValueA,
                            PrimaryEffect = (IncenseEffectEnum)(int)perk.ModifierValueB,
                            SecondaryEffect = (IncenseEffectEnum)(int)perk.ModifierValueC,
                            Tier = perk.Tier,
                            UniqueId = perk.UniqueId
                        });
                    }
                }
            }
            return mAllIncense;
        }
    }

    /// <summary>
    /// Registering a known name again keeps its single slot but replaces its tags; null tags are
    /// stored as an empty string so PlayEvent never calls Contains on null.
    /// </summary>
    public void AddCampingEvent(string name, string tags)
    {
        if (!mCampingEvents.Contains(name))
        {
            mCampingEvents.Add(name);
        }
        mCampingEventTags[name] = tags ?? "";
    }

    public void ShowPreCampingPopup()
    {
        Instantiate(Loader.Instance.LoadAsset(PRE_CAMPING_PREFAB), GameObject.FindGameObjectWithTag("Canvas").transform);
    }

    /// <summary>
    /// Adds 20 for each existing neighbour that is neither visited nor scouted and 10 for every
    /// other existing neighbour, capped at 100; for example three unexplored and two known
    /// neighbours give 3*20 + 2*10 = 80.
    /// </summary>
    public void GetCampingLocationSpotSecurity(out int risk)
    {
        risk = 0;
        DungeonMapManager map = TioDungeons.Instance.MapManager;
        // GetNeighborTiles holds null where a side has no tile.
        foreach (TioDungeonTile tile in map.GetNeighborTiles(map.CurrentTile))
        {
            if (tile != null)
            {
                risk += (!tile.TileObject.hasPartyVisitedHere && !tile.BeenScouted) ? 20 : 10;
            }
        }
        risk = Mathf.Min(100, risk);
    }

    public float GetChanceOfAmbush()
    {
        GetCampingLocationSpotSecurity(out int risk);
        int lookouts = 0;
        if (mCampingScreen != null)
        {
            if (mCampingScreen.Lookout0 != null) lookouts++;
            if (mCampingScreen.Lookout1 != null) lookouts++;
        }
        // Each filled lookout slot removes a quarter of the risk, so risk 80 with both lookouts
        // gives 80 * 0.5 = 40, which PlayEvent reads as a percent.
        return risk * (1f - 0.25f * lookouts);
    }

    public void StartRest()
    {
        // Without a campsite item nothing happens; otherwise the item is consumed before the
        // screen is spawned under the object tagged Canvas.
        Item campsite = PartyManager.Instance.GetItemFromInventory(CAMPSITE_ITEM_ID);
        if (campsite == null)
        {
            return;
        }
        PartyManager.Instance.RemoveItemFromInventory(campsite);
        GameObject go = Instantiate(Loader.Instance.LoadAsset(CAMPING_PREFAB), GameObject.FindGameObjectWithTag("Canvas").transform);
        mCampingScreen = go.GetComponent<CampingScreen>();
    }

    /// <summary>
    /// Drops the screen reference without destroying the object; of these methods, only
    /// CloseCampIfUp destroys it.
    /// </summary>
    public void EndRest()
    {
        mCampingScreen = null;
        WereWeCamping = false;
    }

    /// <summary>
    /// Returns true only when a screen was open and has now been destroyed.
    /// </summary>
    public bool CloseCampIfUp()
    {
        if (mCampingScreen == null)
        {
            return false;
        }
        Destroy(mCampingScreen.gameObject);
        mCampingScreen = null;
        return true;
    }

    public void PlayEvent(string tag)
    {
        // The event goes ahead only when a roll from 0 to 100 falls below the ambush chance; a
        // chance of 40 passes rolls under 40, and a chance of 0 never passes.
        if (Random.Range(0f, 100f) >= GetChanceOfAmbush())
        {
            return;
        }
        // Every listed event has a tag entry, because AddCampingEvent sets both. The candidates
        // are events whose tags contain the given tag and that the dialogue manager reports
        // usable, and one is picked uniformly.
        List<string> candidates = mCampingEvents.FindAll(e => mCampingEventTags[e].Contains(tag)
            && ScriptedDialogueSceneManager.Instance.CheckIfEventIsUsable(ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(e)));
        if (candidates.Count > 0)
        {
            ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(candidates[Random.Range(0, candidates.Count)]);
        }
    }
}
