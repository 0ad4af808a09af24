/*
 * Moves injured roster characters into and out of the current city's infirmary. On enable it takes
 * the guild's current city, builds both lists and sets the Confirm and Cancel hints. Every
 * selection changes the infirmary and then rebuilds both lists from the roster. A character
 * resting in this city is listed under beds. One whose RestingAtInfirmary is empty and who has an
 * injury is listed as a patient. One resting in another city appears in neither list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class InfirmaryScreen : InputHandlerBase
{
    [SerializeField] private TioScrollRect PatientList;
    [SerializeField] private TioScrollRect BedList;
    [SerializeField] private GameObject PatientListItemPrefab;
    [SerializeField] private GameObject BedListItemPrefab;
    [SerializeField] private TextMeshProUGUI PatientDetails;

    private CityDetails City;

    public override void OnEnable()
    {
        base.OnEnable();
        City = GuildManager.Instance.GetCurrentCity();
        AddCloseOnCancel();
        HasSoloFocus = true;
        BuildLists();
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Confirm", "Select"));
        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();
    }

    private void BuildLists()
    {
        // Destroy takes effect at the end of the frame, so the children are still present while
        // these loops walk them.
        foreach (Transform item in PatientList.content.transform)
            Destroy(item.gameObject);
        foreach (Transform item in BedList.content.transform)
            Destroy(item.gameObject);

        foreach (BaseClass character in GuildManager.Instance.GetRoster())
        {
            if (character.RestingAtInfirmary == City.UniqueId)
            {
                Instantiate(BedListItemPrefab, BedList.content.transform).GetComponent<InfirmaryBedListitem>().SetCharacter(character, this);
            }
            else if (character.RestingAtInfirmary == "" && character.GetInjuries().Count > 0)
            {
                Instantiate(PatientListItemPrefab, PatientList.content.transform).GetComponent<InfirmaryPatientListItem>().SetCharacter(character, this);
            }
        }
    }

    public void HighlightPatient(BaseClass character)
    {
        PatientDetails.SetText(character.CharacterInfo.FirstLastName + "\n" + Utility.AilmentIcon + character.GetInjuryIconString(PatientDetails.GetComponent<LinkText>(), false)
            + "\n" + Utility.CalendarIcon + character.GetTotalInjuryRecoveryTime(InjuryStatus.ACTIVE));
    }

    /// <summary>
    /// A patient item adds its character. A bed item removes its character only when it holds one,
    /// so an empty bed changes nothing but still triggers a rebuild.
    /// </summary>
    public override void SelectItem(GridListItem item)
    {
        if (item is InfirmaryPatientListItem)
        {
            City.Infirmary.AddPatient((item as InfirmaryPatientListItem).Character);
        }
        else if (item is InfirmaryBedListitem && (item as InfirmaryBedListitem).Character != null)
        {
            City.Infirmary.RemovePatient((item as InfirmaryBedListitem).Character);
        }
        BuildLists();
    }

    /// <summary>
    /// The whole screen object is destroyed after the base close handling runs.
    /// </summary>
    protected override void OnCloseButton()
    {
        base.OnCloseButton();
        Destroy(gameObject);
    }
}
