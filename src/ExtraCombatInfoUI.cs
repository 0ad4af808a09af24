/*
 * Shows a short-lived text banner. Each non-empty SetText starts a coroutine that waits while
 * another banner is animating, then triggers Show and sizes the box to the text. It holds the
 * banner for two seconds, triggers Hide and frees the slot 0.3 seconds later, so later messages
 * wait for the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ExtraCombatInfoUI : MonoBehaviour
{
    [SerializeField] Animator Anim = default;
    [SerializeField] TextMeshProUGUI Text = default;
    [SerializeField] RectTransform Rect = default;

    float HideDelay = 0f;

    bool IsAnimating = false;

    public void SetText(string text)
    {
        if(text != "")
        {
            StartCoroutine(HideInSeconds(text));
        }
    }

    IEnumerator HideInSeconds(string text)
    {
        while(IsAnimating)
        {
            yield return null;
        }

        Anim.SetTrigger("Show");

        Text.SetText(text);
        // The width is the text width plus 70 units, with a minimum of 225: text 300 wide gives
        // 370.
        Rect.sizeDelta = new Vector2(Mathf.Max(225, Text.preferredWidth + 70), Rect.sizeDelta.y);

        HideDelay = 2f;

        IsAnimating = true;

        while (HideDelay > 0)
        {
            HideDelay -= Time.deltaTime;

            yield return null;
        }

        Anim.SetTrigger("Hide");
        yield return new WaitForSeconds(.3f);

        IsAnimating = false;
    }
}
