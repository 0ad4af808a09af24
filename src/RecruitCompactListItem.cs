/*
 * Grid row for a recruit candidate, showing name, class and age, level, portrait and the yearly
 * salary they would cost. SetCharacter stores the character and the owning screen. Selecting the
 * row passes it to that screen only while the roster is below capacity; otherwise an At Capacity
 * popup appears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class RecruitCompactListItem : GridListItem
{
	[SerializeField]
	private TextMeshProUGUI Name;

	[SerializeField]
	private TextMeshProUGUI ExtraInfo;

	[SerializeField]
	private TextWithTooltip Cost;

	[SerializeField]
	private CharacterLevelObject Level;

	[SerializeField]
	private TioPortraits Portrait;

	[SerializeField]
	private UiElementWithTooltip Details;

	private InputHandlerBase BaseScreen;

	public BaseClass Character { get; private set; }

	public void SetCharacter(BaseClass character, InputHandlerBase screen)
	{
		Details.SetTooltip("View stats and abilities");
		BaseScreen = screen;
		Character = character;
		Name.SetText(character.CharacterInfo.FirstLastName);
		ExtraInfo.SetText(Character.ClassNameDisplay + " - Age " + Character.CharacterInfo.GetAge());
		if (ExtraInfo.TryGetComponent<UiElementWithTooltip>(out var tooltip))
		{
			tooltip.SetTooltip(Character.ClassDescription);
		}
		Level.SetLevel(Character.CurrentCharacterLevel);
		Portrait.SetCharacter(character);
		// Base salary scaled by the guild's salary-cost multiplier, then rounded; e.g. a base of
		// 200 times 0.9 gives 180.
		int salary = Utility.RoundToInt((float)CharacterContract.CalculateBaseSalary(Character) * GuildManager.Instance.Upgrades.GetSalaryCosts());
		// The first string is the amount with the coin abbreviation; the second adds "per year".
		Cost.SetText(salary + Utility.CoinAbbrev, salary + Utility.CoinAbbrev + " per year");
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (eventData.pointerEnter.name != "RosterDetailsButton")
		{
			base.OnPointerEnter(eventData);
		}
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		if (eventData.pointerEnter.name != "RosterDetailsButton")
		{
			base.OnPointerExit(eventData);
		}
	}

	public void GetAdditionalInfo()
	{
		// The base OnSelect is called directly, so the capacity check in this class's override
		// does not apply here.
		base.OnSelect(null);
		BaseScreen.SelectItem(this);
	}

	public override void OnSelect(PointerEventData eventData)
	{
		base.OnSelect(eventData);
		// A roster at or above capacity, e.g. 12 of 12, shows the popup and the screen is not told
		// about the selection.
		if (GuildManager.Instance.GetRoster().Count >= GuildManager.Instance.Upgrades.GetRosterCapacity())
		{
			GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("At Capacity", "You are at the limit of troops your company can sustain currently.");
			genPop.AddOkButton();
			genPop.Show();
		}
		else
		{
			BaseScreen.SelectItem(this);
		}
	}
}
