/*
 * Shows one patient row with a portrait and first name. The name gets a red localized critical
 * label in front when the character has an injury that requires treatment. Hovering the row asks
 * the owning screen to highlight the patient, and selecting it passes the row to that screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class InfirmaryPatientListItem : GridListItem
{
    [SerializeField] private TextMeshProUGUI Name;
    [SerializeField] private TioPortraits Portrait;

    public BaseClass Character { get; private set; }
    private InputHandlerBase BaseScreen;

    public void SetCharacter(BaseClass character, InputHandlerBase screen)
    {
        BaseScreen = screen;
        Character = character;
        if (character.HasInjuryThatRequiresTreatment())
        {
            Name.SetText("<color=red>" + I2.Loc.LocalizationManager.GetTranslation("tio_Critical") + " </color> " + character.CharacterInfo.FirstName);
        }
        else
        {
            Name.SetText(character.CharacterInfo.FirstName);
        }
        Portrait.SetCharacter(character);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // After the base hover handling, the screen given in SetCharacter is cast to
        // InfirmaryScreen so it can highlight this row's character.
        base.OnPointerEnter(eventData);
        (BaseScreen as InfirmaryScreen).HighlightPatient(Character);
    }

    public override void OnSelect(PointerEventData eventData)
    {
        base.OnSelect(eventData);
        // The selection is passed on only after the base handling has run.
        BaseScreen.SelectItem(this);
    }
}
