/*
 * Shows one guild history entry (date, renown change and description) and resizes the row so its
 * height fits the wrapped description.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.EventSystems;

public class GuildHistoryListItem : GridListItem
{
    private RectTransform ThisRT;

    [SerializeField]
    private TextMeshProUGUI Date;

    [SerializeField]
    private TextMeshProUGUI Renown;

    [SerializeField]
    private TextMeshProUGUI Text;

    public override void Awake()
    {
        base.Awake();
        // Cached here because SetDetails relies on it; SetDetails must run after Awake.
        ThisRT = GetComponent<RectTransform>();
    }

    public void SetDetails(GuildHistoryNote note)
    {
        Date.SetText(Utility.GetDateString(note.Date));
        Renown.SetText("<sprite name=\"renown\">" + note.RenownChange);
        Text.SetText(note.Description);
        // Height is the text's offset from the row top (the negated anchored y), plus its
        // preferred height, plus 5 padding, rounded. For example, text at y -30 with a preferred
        // height of 42 gives 77.
        ThisRT.sizeDelta = new Vector2(ThisRT.sizeDelta.x, Mathf.Round(0f - Text.GetComponent<RectTransform>().anchoredPosition.y + Text.preferredHeight + 5f));
    }
}
