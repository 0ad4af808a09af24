/*
 * Keeps a single highlight lit among sibling entries: a click walks the grandparent's children,
 * switches off the highlight on each one's first child, then lights its own.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class ClickHighlightItem : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData data)
    {
        Transform parent = transform.parent.parent;
        for (int i = 0; i < parent.childCount; ++i)
        {
            // Entries with no children are skipped; every other entry's first child must carry
            // this component.
            if (parent.GetChild(i).childCount > 0)
            {
                parent.GetChild(i).GetChild(0).GetComponent<ClickHighlightItem>().Highlight.SetActive(false);
            }
        }
        Highlight.gameObject.SetActive(true);
    }

    public GameObject Highlight;

    void Start()
    {
        Highlight.gameObject.SetActive(false);
    }
}
