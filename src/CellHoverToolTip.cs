/*
 * A name-and-description tooltip that destroys itself when combat ends and sizes its height to fit
 * both texts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CellHoverToolTip : MonoBehaviour
{
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI DescriptionText;
    [SerializeField]
    protected RectTransform mRectTransform;
    public void OnEnable()
    {
        EventManager.Instance.OnCombatEnd += Instance_OnCombatEnd;
    }

    private void Instance_OnCombatEnd(EndOfCombatReason reason)
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
        
    }

    public MyHexagon Hex;

    public void OnDisable()
    {
        EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
    }

    public void SetText(string text, string desc)
    {
        NameText.SetText(text);
        DescriptionText.SetText(desc);
        // Height becomes both texts' preferred heights plus 25 padding, with width unchanged; a
        // description of 100 and a name of 20 give 145.
        mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, DescriptionText.preferredHeight + NameText.preferredHeight + 25);
    }
}
