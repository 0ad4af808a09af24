/*
 * Confirmation popup for traveling to a world map destination. SetTravelDestination stores the
 * node and adds the Confirm, optional Show City Info, and Cancel buttons. Every way out clears the
 * temporary travel path visual and destroys the popup; only confirming starts the trip.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class TravelConfirmPop : GenPop
{
    WorldMap mMap;
    [SerializeField] GameObject ButtonPrefab;

    public TravelDestinationObj DestinationNode { get; set; }

    public override void OnEnable()
    {
        // These popup options are set before base.OnEnable runs.
        ListOffset = 10;
        DoBlurring = false;
        AllowEscapeToCancel = true;

        base.OnEnable();

        mMap = WorldInfo.Instance.WorldMap;
        // Plays a travel confirmation line from a random guild member each time the popup appears.
        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.CONFIRM_TRAVEL_OVERWORLD, GuildManager.Instance.GetRandomPerson());
        DynamicDialogueManager.Instance.PlayDialogue();
    }

    /// <summary>
    /// Only offered for city destinations, so the cast to CityStageObject has a city to work with.
    /// </summary>
    private void OnCityInfo()
    {
        GameObject canvas = GameObject.FindGameObjectWithTag("WorldMapCanvas");
        if (canvas != null)
        {
            canvas.GetComponent<WorldMapCanvasUi>().ShowTownHubScreenUi((DestinationNode as CityStageObject).UniqueId);
        }
        DestroyTempObjected();
        Destroy(this.gameObject);
    }

    public void SetTravelDestination(string text, TravelDestinationObj destinationNode)
    {
        DestinationNode = destinationNode;

        SetText(ScriptLocalization.tio_ConfirmTravel, text);

        AddButton(ScriptLocalization.tio_Confirm, OnTravelConfirmPress);
        if (DestinationNode is CityStageObject)
        {
            AddButton("Show City Info", OnCityInfo);
        }
        AddButton(ScriptLocalization.tio_Cancel, OnCancelPressed);
    }

    void DestroyTempObjected()
    {
        // Removes the previewed path by destroying the children of the tagged trail object; the
        // container object is kept.
        GameObject tempTrail = GameObject.FindGameObjectWithTag("TempTravelPathVisual");
        if (tempTrail != null)
        {
            foreach (Transform child in tempTrail.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
    public override bool HandleInput(string action, HandledInputObject inputValue)
    {
        // Enter confirms travel whatever action was passed in.
        if (Keyboard.current.enterKey.wasPressedThisFrame)
        {
            OnTravelConfirmPress();
            return true;
        }

        if (action == "Cancel" && inputValue.AsBool)
        {
            // Because AllowEscapeToCancel is set in OnEnable, Cancel always closes this popup.
            if (CancelButton != null || AllowEscapeToCancel)
            {
                OnCancelPressed();
                return true;
            }
        }

        return base.HandleInput(action, inputValue);
    }

    public void OnCancelPressed()
    {
        DestroyTempObjected();
        Destroy(this.gameObject);
    }
    
    public void OnTravelConfirmPress()
    {
        DestroyTempObjected();
        RealmSimManager.Instance.TravelToDestination(DestinationNode);
        Destroy(this.gameObject);
    }
}
