/*
 * Shows one bed row in an infirmary list. The row starts as an empty bed with the localized admit
 * prompt. SetCharacter switches it to a patient view with name, portrait, recovery days, injury
 * icons and the city where the patient is treated. Selecting the row passes it to the screen that
 * was given in SetCharacter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class InfirmaryBedListitem : GridListItem
{
    [SerializeField] private TextMeshProUGUI Name;
    [SerializeField] private TextMeshProUGUI Cost;
    [SerializeField] private TextMeshProUGUI TimeRemaining;
    [SerializeField] private TextMeshProUGUI Injuries;
    [SerializeField] private LinkText InjuriesLinkText;
    [SerializeField] private TextMeshProUGUI Location;
    [SerializeField] private TextMeshProUGUI EmptyBedText;
    [SerializeField] private TioPortraits Portrait;

    [SerializeField] private GameObject PatientGameObject;
    [SerializeField] private GameObject EmptyBedGameObject;

    public BaseClass Character { get; private set; }
    public InputHandlerBase BaseScreen;

    public override void Awake()
    {
        base.Awake();
        EmptyBedText.SetText(I2.Loc.ScriptLocalization.tio_AdmitPatient);
        // Starts in the empty-bed view; only SetCharacter switches it to the patient view.
        PatientGameObject.SetActive(false);
        EmptyBedGameObject.SetActive(true);
    }

    public void SetCharacter(BaseClass character, InputHandlerBase screen)
    {
        BaseScreen = screen;
        Character = character;
        Name.SetText(character.CharacterInfo.FirstLastName);
        Portrait.SetCharacter(character);
        // Days remaining come from GetTotalInjuryRecoveryTime for the IS_BEING_TREATED status and
        // fill the localized tio_DaysRemainingX text after the calendar icon.
        TimeRemaining.SetText(Utility.CalendarIcon + I2.Loc.LocalizationManager.GetTranslation("tio_DaysRemainingX", character.GetTotalInjuryRecoveryTime(InjuryStatus.IS_BEING_TREATED).ToString()));

        string text = Utility.AilmentIcon;
        // The injury icons are built against InjuriesLinkText and appended after the ailment icon.
        text += Character.GetInjuryIconString(InjuriesLinkText, false);
        Injuries.SetText(text);

        // With no RestingAtInfirmaryDetails the city name is empty, so the line reads "Being
        // treated in " with nothing after it.
        string cityName = character.RestingAtInfirmaryDetails == null ? "" : RealmSimManager.Instance.GetCityDetails(character.RestingAtInfirmaryDetails.CityId).CityNameDisplay;
        Location.SetText(Utility.LocationIcon + " Being treated in " + cityName);

        Cost.SetText("");

        PatientGameObject.SetActive(true);
        EmptyBedGameObject.SetActive(false);
    }

    public override void OnSelect(PointerEventData eventData)
    {
        base.OnSelect(eventData);
        // Relies on SetCharacter having set BaseScreen first; the screen then decides what
        // selecting this bed does.
        BaseScreen.SelectItem(this);
    }
}
