/*
 * Lets UI toggles switch the world simulation's battle-line and faction-line debug drawing by
 * copying each toggle's state into static flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldSimDebugInfo : MonoBehaviour {

    public void ToggleBattleLinesValueChanged(Toggle change)
    {
        RealmSimManager.DEBUG_DRAW_BATTLE_LINES = change.isOn;
    }

    public void ToggleFactionLinesValueChanged(Toggle change)
    {
        RealmSimManager.DEBUG_DRAW_FACTION_LINES = change.isOn;
    }
}
