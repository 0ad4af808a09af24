/*
 * A speech bubble that shows text for a set number of seconds and can follow a speaker. SetText
 * starts the countdown and Update lowers it each frame; a click ends it at once.
 * ConversationManager waits on CanProceed, which turns true when the countdown reaches zero or
 * below. While following, the bubble sits at the speaker's position plus SpeakerOffset. If the
 * speaker is destroyed, it stops following and ends its countdown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicDialogueUiPanel : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI Text;
    public Vector3 SpeakerOffset = new Vector3(0, 1.5f, 0);

    private Transform mSpeaker;
    private bool mFollowSpeaker;
    private bool mSoundEnabled = true;
    private float mTimeLeft;

    public bool CanProceed
    {
        get { return mTimeLeft <= 0f; }
    }

    public void SetText(string text, float secondsToShow)
    {
        // When not set in the inspector, Text is taken from a child or added to this object.
        if (Text == null)
        {
            Text = GetComponentInChildren<TextMeshProUGUI>();
            if (Text == null)
            {
                Text = gameObject.AddComponent<TextMeshProUGUI>();
            }
        }
        Text.SetText(text);
        mTimeLeft = secondsToShow;
        gameObject.SetActive(true);
        if (mSoundEnabled)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.OnDynamicDialogue);
        }
    }

    public void ForceCharacterTalking(Transform speaker)
    {
        mSpeaker = speaker;
        mFollowSpeaker = speaker != null;
        FollowSpeaker();
    }

    public void DisableSound()
    {
        mSoundEnabled = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        mTimeLeft = 0f;
    }

    private void Update()
    {
        if (mTimeLeft > 0f)
        {
            mTimeLeft -= Time.deltaTime;
        }
        FollowSpeaker();
    }

    private void FollowSpeaker()
    {
        if (!mFollowSpeaker)
        {
            return;
        }
        if (mSpeaker == null)
        {
            mFollowSpeaker = false;
            mTimeLeft = 0f;
            return;
        }
        transform.position = mSpeaker.position + SpeakerOffset;
    }
}
