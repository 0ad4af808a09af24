using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A speech bubble over a character. SetText shows a line for a number of seconds; CanProceed goes
/// true when that time is up, when the bubble is clicked, or when the speaker is gone.
/// </summary>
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

    /// <summary>
    /// Shows the text for the given number of seconds and plays the dialogue sound unless
    /// DisableSound was called.
    /// </summary>
    public void SetText(string text, float secondsToShow)
    {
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

    /// <summary>
    /// Places the bubble over the speaker and keeps it there while the speaker moves.
    /// </summary>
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
            // The speaker left the scene, so there is no one to talk.
            mFollowSpeaker = false;
            mTimeLeft = 0f;
            return;
        }
        transform.position = mSpeaker.position + SpeakerOffset;
    }
}
