/*
 * Grid cell for one guild perk. It shows the perk's label and a lock when the renown level or
 * prerequisite of the first upgrade is not met. It has one notch for each active upgrade, lit when
 * the upgrade's index is at or below the current upgrade number. Selecting the cell asks the
 * owning screen to buy the perk, while highlighting and pointer exit report hover state to that
 * screen.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PerkScreenItem : GridListItem, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
{
	[SerializeField]
	private GameObject PerkNotchPrefab;

	[SerializeField]
	private Transform NotchParent;

	public GuildPerkUpgradeScreen Screen;

	public GuildPerkData Perk;

	public TextMeshProUGUI Label;

	public GameObject Lock;

	public List<GameObject> Notches = new List<GameObject>();

	public override void OnSelect(PointerEventData eventData)
	{
		// The purchase attempt runs before the base selection and the highlight.
		Screen.AttemptPurchaseUpgrade(Perk);
		base.OnSelect(eventData);
		SetHighlight(visible: true);
	}

	public void SetPerk(GuildPerkData perk)
	{
		Perk = perk;
		Label.SetText(perk.CurUpgradeMin0.Label);
		// The lock depends only on the first upgrade's renown level and prerequisite id.
		if (GuildManager.Instance.Upgrades.RenownLevel < perk.Upgrades[0].RequiredRenownLevel || !GuildManager.Instance.Upgrades.HasPerkById(perk.Upgrades[0].PrerequisiteId))
		{
			Lock.SetActive(true);
		}
		else
		{
			Lock.SetActive(false);
		}
		// Old notches are destroyed before rebuilding, so calling SetPerk again does not leave the
		// previous notches in place.
		foreach (Transform notch in NotchParent)
		{
			Object.Destroy(notch.gameObject);
		}
		Notches = new List<GameObject>();
		int notchIndex = 0;
		// Inactive upgrades get no notch, so notch indexes (notchIndex) can differ from upgrade indexes
		// (i); the "Activated" check uses i.
		for (int i = 0; i < perk.Upgrades.Count; i++)
		{
			if (perk.Upgrades[i].Active)
			{
				Notches.Add(Object.Instantiate(PerkNotchPrefab, NotchParent));
				Notches[notchIndex].SetActive(true);
				// For example, with CurUpgradeNum 1 the notches for upgrades 0 and 1 are lit.
				Notches[notchIndex].transform.Find("Activated").gameObject.SetActive(perk.CurUpgradeNum >= i);
				notchIndex++;
			}
		}
	}

	public override void SetHighlight(bool visible)
	{
		base.SetHighlight(visible);
		// Only turning the highlight on notifies the screen, and only once a perk is set.
		if (Perk != null && visible)
		{
			Screen.OnHoverPerk(Perk);
		}
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		SetHighlight(visible: true);
		base.OnPointerEnter(eventData);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		if (Perk != null)
		{
			Screen.OnPointerExitPerk(Perk);
		}
	}
}
