/*
 * Lets the party leader inspect an object while camping, either by pressing E inside its trigger
 * area or by clicking it while in range. The leader's circle collider entering and leaving the
 * trigger toggles mIsInRange and the active flag that Update checks. Clicking from afar shows a
 * "get closer" message instead. Inspection plays an animation, a sound and an optional scripted
 * event, and PlayOnce limits it to a single use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

internal class InspectableObject: MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler 
{
    private MessageDisplayedInScene MessageUiObject = null;

    public GameObject InspectIcon;
    public Animator InspectingAnimator;
    private bool mInspectingActive = false;

    public string ScriptedEventToPlayOnInspection = "";

    public bool PlayOnce = false;
    bool mHasPlayedBefore = false;

    bool mIsInRange = false;

    public void Awake()
	{
		InspectIcon.SetActive(true);
	}

	/// <summary>
	/// E works only after the leader's trigger entry has set mInspectingActive, and only while
	/// inspection is still available.
	/// </summary>
	private void Update()
	{
        if (mInspectingActive && IsAvailableToInspect())
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                DoInspection();
            }
        }
    }

	private void OnTriggerEnter2D(Collider2D other)
	{
        if (IsAvailableToInspect())
        {
            if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.CAMPING)
            {
                if (other.tag == "Player")
                {
                    // Only the leader's first CircleCollider2D counts, so other party members with
                    // the Player tag don't bring the object into range.
                    CircleCollider2D leaderCollider = PartyManager.Instance.GetLeader().StageObject.GetStageObject().transform.GetComponentInChildren<CircleCollider2D>();
                    if (leaderCollider == other)
                    {
                        mIsInRange = true;
                        ShowHighlight();
                    }
                }
            }
        }
    }

    void ShowHighlight()
    {
        mInspectingActive = true;
        InspectIcon.SetActive(true);
    }

	private void OnTriggerExit2D(Collider2D other)
	{
        if (IsAvailableToInspect())
        {
            if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.CAMPING)
            {
                if (other.tag == "Player")
                {
                    CircleCollider2D leaderCollider = PartyManager.Instance.GetLeader().StageObject.GetStageObject().transform.GetComponentInChildren<CircleCollider2D>();
                    if (leaderCollider == other)
                    {
                        mIsInRange = false;
                        mInspectingActive = false;
                        InspectIcon.SetActive(true);
                    }
                }
            }
        }
    }

    //METHOD: Is triggered when the inspection routine is triggered by getting close or clicking.
    private void DoInspection()
    { 
        // Marking the object as played first makes IsAvailableToInspect false for PlayOnce
        // objects, so neither E nor a click can repeat it. Any open message is closed before the
        // scripted event.
        mHasPlayedBefore = true;
        mInspectingActive = false;
        InspectIcon.SetActive(true);
        if (MessageUiObject != null)
        {
            MessageUiObject.Shutdown();
            MessageUiObject = null;
        }
        if (InspectingAnimator != null)
        {
            InspectingAnimator.SetTrigger("open");
        } 


        FModSounds.Instance.PlayOneShot(FModEvents.TakeItem, transform.position);

        //Trigger a scripted event
        if (ScriptedEventToPlayOnInspection != "")
        {
            ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(ScriptedEventToPlayOnInspection);
        }
    }    

    //METHOD: when the object is clicked
    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsAvailableToInspect())
        {
            if (mIsInRange)
            {
                DoInspection();
            }
            else
            {
                // Any earlier message is shut down before a new one is shown, so repeated clicks
                // leave only one on screen.
                if (MessageUiObject != null)
                {
                    MessageUiObject.Shutdown();
                    MessageUiObject = null;
                }
                MessageUiObject = ConversationManager.Instance.ShowMessage("I need to get closer to inspect that.");
            }
        }
    }

    /// <summary>
    /// True only while camping and, for PlayOnce objects, before the first inspection; PlayOnce
    /// true with a completed inspection gives false.
    /// </summary>
    bool IsAvailableToInspect()
    {
        return SystemsManager.Instance.StateManager.CurrentGameState == GameState.CAMPING && (PlayOnce == true && mHasPlayedBefore == false || PlayOnce == false);
    }

    //METHOD: When the mouse hovers over the inspectable object
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (IsAvailableToInspect())
        {
            if (!mIsInRange)
            {
                InspectIcon.SetActive(true);
            }
        }
    }

    //METHOD: When the mouse exits the inspectable object
    public void OnPointerExit(PointerEventData eventData)
    {
        // Checks only the play-once rule, not the camping state.
        if ((PlayOnce == true && mHasPlayedBefore == false) || PlayOnce == false)
        {
            if (!mIsInRange)
            {
                InspectIcon.SetActive(true);
            }
        }
    }
}
