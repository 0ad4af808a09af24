/*
 * Overhead label for a void breach on the world map, showing "Void Breach" with difficulty skulls
 * and a recommendation line. Its anchor sits 60 units above the breach, and the recommendation is
 * visible only while the frame is shown.
 */
using TMPro;
using UnityEngine;

public class VoidBreachOverheadText : OverheadText
{
    [SerializeField] TextMeshProUGUI Recommended;
    public override void SetText(TravelDestinationObj td, Vector3 worldPos)
    {
        travelDest = td;

        // Assumes the destination is a VoidPortalDestinationObj; any other type would make the
        // cast return null.
        VoidPortalDestinationObj VoidBreach = td as VoidPortalDestinationObj;
        WorldPos = worldPos + new Vector3(0, 60);
        Text.SetText("Void Breach " + Utility.GetDifficultySkulls(VoidBreach.Difficulty, false));
        Recommended.SetText(Utility.GetDifficultySkullTooltip(VoidBreach.Difficulty));
    }

    protected override void UpdateMissionTurnInIcons(string location)
    {
    }

    public override void ShowFrame(bool vis)
    {
        if (travelDest != null)
        {
            // The anchor is recomputed from the live transform so that the label follows the
            // breach object.
            WorldPos = travelDest.transform.position + new Vector3(0, 60);
        }

        Frame.GetComponent<CanvasGroup>().alpha = vis ? 1 : 0;
        Recommended.gameObject.SetActive(vis);
    }
}
