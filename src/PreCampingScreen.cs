/*
 * Confirmation screen shown before camping. It fills localized text, registers the Cancel input,
 * shows remaining camps and a risk percentage with a tooltip, and triggers the consider-camping
 * dialogue. Confirm fades out, then starts the rest and destroys this screen; Cancel only destroys
 * it. With no camps left, the confirm button's parent is hidden so only cancel remains.
 */
using I2.Loc;
using TIO;
using TMPro;
using UnityEngine;

public class PreCampingScreen : InputHandlerBase
{
    [SerializeField] private TextMeshProUGUI ConfirmText;
    [SerializeField] private TextMeshProUGUI CancelText;

    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private TextMeshProUGUI Description;

    [SerializeField] private TextWithTooltip RemainingCamps;

    [SerializeField] private TioScrollRect ItemsScrollRect;


    public override void OnEnable()
    {
        base.OnEnable();

        Header.SetText(ScriptLocalization.tio_PreCampHeader);
        Description.SetText(ScriptLocalization.tio_PreCampDescription);
        ConfirmText.SetText(ScriptLocalization.tio_Confirm);
        CancelText.SetText(ScriptLocalization.tio_Cancel);
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));

        string tip = "Risk is calculated by the following:" +
            "\n+20% for ever adjacent tiles not visited or scouted" +
            "\n+10% for other adjacent tiles";

        int campsLeft = PartyManager.Instance.GetNumTimesWeCanCamp();
        // The risk arrives through the out parameter and is only used in the remaining-camps text.
        RestingManager.Instance.GetCampingLocationSpotSecurity(out int risk);

        RemainingCamps.SetText(LocalizationManager.GetTranslation("tio_RemainingCamps", campsLeft.ToString(), risk.ToString()), tip);


        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.CONSIDER_CAMPING, PartyManager.Instance.GetCurrentAliveParty(false, true)[0]);
        DynamicDialogueManager.Instance.PlayDialogue();

        if (campsLeft==0)
        {
            ConfirmText.transform.parent.gameObject.SetActive(false);
        }
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool result = false;
        if (!result)
        {
            // Consumes the input only when Cancel is pressed, and closes the screen.
            if (action == "Cancel" && inputValue.AsBool)
            {
                OnCancel();
                result = true;
            }
        }

        return result;
    }

    protected override void OnDisable()
    {
        // Removes the camera blur when the screen goes away.
        CameraAnimManager.Instance.Effects.UnDoBlur();
        base.OnDisable();
    }

    public void OnConfirm()
    {
        Loader.Instance.FadeOut(ReadyToShowCamping);
    }
    /// <summary>
    /// Runs as the fade-out callback: it starts the rest first and then destroys this screen.
    /// </summary>
    private void ReadyToShowCamping()
    {
        RestingManager.Instance.StartRest();
        OnCancel();
    }
    public void OnCancel()
    {
        Destroy(gameObject);
    }
}
