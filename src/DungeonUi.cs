/*
 * Fills the four dungeon HUD fields from game state: a key icon when the party holds the dungeon
 * key item, the coin on hand, combat encounters won against the total, and tiles explored against
 * occupied tiles. UpdateText reads PartyManager and the TioDungeons instance, which the static
 * using brings in as Instance. The two static text builders do not touch any DungeonUi field, so
 * other screens can call them directly. _showObjective waits one second and then spawns the
 * objective pop-up under the object tagged "Canvas".
 */
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static TioDungeons;

public class DungeonUi : MonoBehaviour
{
    /// <summary>
    /// UpdateText fetches a UiElementWithTooltip from each of these fields and uses it without a
    /// null check, so each field needs that component. UiText1 only needs it when the key is held.
    /// </summary>
    [SerializeField] TextMeshProUGUI UiText1;
    [SerializeField] TextMeshProUGUI UiText2;
    [SerializeField] TextMeshProUGUI UiText3;
    [SerializeField] TextMeshProUGUI UiText4;

    public void Awake()
    {
    }

    IEnumerator _showObjective()
    {
        yield return new WaitForSeconds(1f);
        GameObject TextPopOut = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dungeon/DungeonObjective/DungeonObjective.prefab"), Vector3.zero, Quaternion.identity);
        TextPopOut.GetComponentInChildren<TextMeshProUGUI>().SetText("Defeat all enemy encounters");
        // Passing false for worldPositionStays keeps the prefab's own local layout under the
        // canvas instead of preserving the world position it was spawned at.
        TextPopOut.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
    }

    public void UpdateText()
    {
        Item key = PartyManager.Instance.GetItemFromInventory("tio_DungeonKey");
        if (key != null)
        {
            UiText1.GetComponent<UiElementWithTooltip>().SetTooltip(key.itemDesc);
            UiText1.SetText(Utility.KeyIcon);
        }
        else
            UiText1.SetText("");

        UiText2.SetText(PartyManager.Instance.CoinOnHand + " " + Utility.CoinAbbrev);
        UiText2.GetComponent<UiElementWithTooltip>().SetTooltip("Current coin available");

        UiText3.SetText(GetCombatEncounterText());
        UiText3.GetComponent<UiElementWithTooltip>().SetTooltip("Total combat encounters");

        UiText4.SetText(GetExplorationText());
        UiText4.GetComponent<UiElementWithTooltip>().SetTooltip("Number of tiles explored");
    }

    /// <summary>
    /// A tile whose scripted event maps to the Boss icon counts as one encounter, however many
    /// battles it lists. Every other tile adds one per battleEncounter entry. For example, a boss
    /// tile with 3 battles, a tile with 2 and an empty tile give 1 + 2 + 0 = 3.
    /// </summary>
    public static string GetCombatEncounterText(bool colorText = false)
    {
        string output = "";
        int tileEncounters = 0;
        for (int i = 0; i < Instance.OccupiedTiles.Count; i++)
        {
            if (ScriptedDialogueSceneManager.Instance.GetIconForEvent(Instance.OccupiedTiles[i].scriptedEventName) == TileEventIcon.Boss)
                ++tileEncounters;
            else
            {
                for (int j = 0; j < Instance.OccupiedTiles[i].battleEncounter.Count; j++)
                {
                    ++tileEncounters;
                }
            }            
        }

        // The check mark appears once the wins reach the total, which includes 0/0 when no tile
        // has encounters. Red only applies on the unfinished branch and only when colorText is
        // true. UpdateText uses the default of false.
        if (Instance.CombatEncountersWon >= tileEncounters)
        {
            output = Utility.CheckMarkCircleIcon + " " + Instance.CombatEncountersWon + "/" + tileEncounters + Utility.CombatCountIcon;
        }
        else
        {
            string color = "";
            string endColor = "";
            if (colorText)
            {
                color = "<color=red>";
                endColor = "</color>";
            }
            output = color + Instance.CombatEncountersWon + "/" + tileEncounters + Utility.CombatCountIcon + endColor;
        }
        return output;
    }

    public static string GetExplorationText()
    {
        string output = "";
        // Same rule as the combat count: with 10 occupied tiles, 10 explored shows a check mark
        // before "10/10", while 7 shows a plain "7/10".
        if (Instance.mNumTilesExplored >= Instance.OccupiedTiles.Count)
        {
            output = Utility.CheckMarkCircleIcon + " " + Instance.mNumTilesExplored + "/" + Instance.OccupiedTiles.Count + Utility.ExploredTileIcon;
        }
        else
        {
            output = Instance.mNumTilesExplored + "/" + Instance.OccupiedTiles.Count + Utility.ExploredTileIcon;
        }

        return output;
    }


}
