/*
 * A simpler slot that shows only an icon and a stack count. On hover it shows a condensed tooltip
 * with no comparison, no price handling and no screen-edge correction. The tooltip is placed under
 * the scene object named Canvas and destroyed on pointer exit or when the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;

public class InvItemHoverDetails : GridListItem, IPointerEnterHandler, IPointerExitHandler
{
	private ItemDescriptionCondensedHover Tooltip;
	public GameObject TooltipPrefab;
	[SerializeField] private Image Icon;
	[SerializeField] private TextMeshProUGUI Count;
    public PlayerBaseClass Character;

    public Item item
    {
        get;
        protected set;
    }

    public override void Awake()
    {
        base.Awake();
        // Both are hidden unconditionally, so the slot shows nothing until SetItem is called.
        Icon.gameObject.SetActive(false);
        Count.gameObject.SetActive(false);
    }

    public void SetItem (Item it)
    {
		this.item = it;

        if (it == null)
        {
            this.Icon.gameObject.SetActive (false);
            this.Count.gameObject.SetActive (false);
            return;
        }

        this.Icon.gameObject.SetActive (true);
        this.Icon.overrideSprite = it.itemIcon.Art;

        // A count of one or less hides the label.
        if (it.itenCount > 1)
        {
            this.Count.SetText ("x" + it.itenCount.ToString());
            this.Count.gameObject.SetActive (true);
        }

        else if (this.Count != null)
        {
            this.Count.gameObject.SetActive (false);
        }
    }

	public void OnDisable()
	{
		if (Tooltip != null)
			Object.Destroy(Tooltip.gameObject);
	}

	public override void OnPointerEnter (PointerEventData eventData)
	{
		base.OnPointerEnter (eventData);
		if (item != null && TooltipPrefab != null)
		{
			this.Tooltip = Object.Instantiate(TooltipPrefab, new Vector3(0, 0), Quaternion.identity).GetComponent<ItemDescriptionCondensedHover>();
			this.Tooltip.SetItem(item, Character, false, false);
			this.Tooltip.transform.SetParent(GameObject.Find("Canvas").transform, false);
            RectTransform RT = this.Tooltip.GetComponent<RectTransform>();
            // Position comes from the slot's anchored position raised by the tooltip's own height,
            // rather than from world position as in InvItemGraphic.
            RT.anchoredPosition = this.RT.anchoredPosition + new Vector2(0, RT.sizeDelta.y);
        }
	}

	public override void OnPointerExit (PointerEventData eventData)
	{
		base.OnPointerExit (eventData);
		if (Tooltip != null)
			Object.Destroy (Tooltip.gameObject);
	}
}
