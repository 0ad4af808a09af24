/*
 * Lays out one objective row. The parsed title is shown first, the details text is placed just
 * below it, the row's height is fitted to both texts, and the pass or fail icon is shown.
 */
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public class ObjectiveTextListItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Text;
    [SerializeField] private TextMeshProUGUI Details;
    [SerializeField] private GameObject SuccessImage;
    [SerializeField] private GameObject FailImage;

    public void SetQuestObjective(string text, string details, bool pass)
    {
        text = ScriptedSceneUiPanel.ParseText(text);
        text = Utility.ReplaceTagsInStringForDialogue(text);
        Text.SetText(text);
        // Updating vertex data before reading preferredHeight lets the height reflect the new
        // text.
        Text.UpdateVertexData();

        RectTransform detailsRT = Details.GetComponent<RectTransform>();
        // A title height of 30 puts the details at y -35; the row height then becomes 35 plus the
        // details height.
        detailsRT.anchoredPosition = new Vector2(20, -Text.preferredHeight - 5);

        Details.SetText(details);
        Details.UpdateVertexData();

        RectTransform thisRT = GetComponent<RectTransform>();
        thisRT.sizeDelta = new Vector2(thisRT.sizeDelta.x, -detailsRT.anchoredPosition.y + Details.preferredHeight);

        SuccessImage.SetActive(pass);
        FailImage.SetActive(!pass);
    }
}
