/*
 * Shows a buff or debuff's name and description in a panel that follows the cursor. The height
 * fits the description, and the position is clamped inside the screen.
 */
using TMPro;
using UnityEngine;

public class ResistHoverUi : ShowHideOnMouseOverObjBase
{
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI ClassText;


    protected RectTransform mRectTransform;
    protected BuffBase BuffDebuffBase;



    protected virtual void Start()
    {
        // The hovered object must carry a BuffDebuffMouseOverUI, which supplies the buff shown
        // here.
        BuffDebuffBase = MouseOverObject.GetComponent<BuffDebuffMouseOverUI>().BufforDebuffObj;
        mRectTransform = GetComponent<RectTransform>();
        SetText();
        SetPosition();
    }

    protected void SetText()
    {
        if (BuffDebuffBase is DebuffBase)
        {
            NameText.color = Resist.GetResistColor((BuffDebuffBase as DebuffBase).Type);
        }
        NameText.SetText(BuffDebuffBase.Name);
        ClassText.SetText(BuffDebuffBase.Description);

        // Height = description text height + its distance below the panel top + 10 padding.
        mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, ClassText.preferredHeight + (ClassText.rectTransform.anchoredPosition.y * -1) + 10);
    }

    private void Update()
    {
        SetPosition();
    }


    private void SetPosition()
    {
        Vector2 pos = TioInputManager.Instance.CursorPosition;
        // With a 1920-wide screen, a 300-wide panel and the cursor at x 1800: min(1920 - 20 - 300
        // - 65, max(65, 1835)) = 1535.
        float xPos = Mathf.Min(Screen.width - 20 - mRectTransform.sizeDelta.x - 65, Mathf.Max(65, pos.x + 35));
        float yPos = pos.y + 15;

        // If the panel would reach below 20 pixels from the bottom edge, it is moved up to height
        // + 20.
        if (yPos - 15 - mRectTransform.sizeDelta.y < 20)
            yPos = mRectTransform.sizeDelta.y + 20;

        mRectTransform.position = new Vector2(xPos, yPos);
    }
}
