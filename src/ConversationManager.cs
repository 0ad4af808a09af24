/*
 * Plays a prepared dialogue line by line in a coroutine, with one speech bubble per line, and
 * reports back when it ends. StartDynamicDialogue ends any running dialogue, marks the new one
 * active and starts PlayLines. For each line, an optional numeric prefix picks the speaker through
 * GetSpeaker, CreateBubble builds the bubble under the tagged canvas, and the loop waits for the
 * bubble's CanProceed. Finish runs either after the last line or from EndDialogue. It destroys the
 * bubble, clears the active state, raises the finished event and asks DynamicDialogueManager for
 * the next queued dialogue. DialogueActive, CurrentDialogueObject, mRoutine and mBubble are the
 * state these paths share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays dynamic dialogue as speech bubbles over the characters taking part, one line at a time.
/// A line may start with the index of its speaker ("1:Hello"); index 0 is the character the
/// dialogue was started on and higher indices are the dialogue's required party members.
/// </summary>
public class ConversationManager : MonoBehaviour
{
    public const string DIALOGUE_BUBBLE_PREFAB = "Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab";

    private static ConversationManager _instance;
    public static ConversationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // An existing manager in the loaded scenes is used before a new one is made.
                _instance = FindObjectOfType(typeof(ConversationManager)) as ConversationManager;
                if (_instance == null)
                {
                    // The manager has no scene of its own, so it is made on first use and kept
                    // across scene loads.
                    GameObject go = new GameObject("ConversationManager");
                    _instance = go.AddComponent<ConversationManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    public DynamicDialogueObjectPrepared CurrentDialogueObject { get; private set; }

    /// <summary>
    /// True from StartDynamicDialogue until Finish; DynamicDialogueManager reads it to hold back
    /// its next dialogue.
    /// </summary>
    public bool DialogueActive { get; private set; }

    private Coroutine mRoutine;
    private DynamicDialogueUiPanel mBubble;

    public void StartDynamicDialogue(DynamicDialogueObjectPrepared dialogue, BaseUnitStageObject speaker)
    {
        // Ending first lets a new dialogue replace one in progress, and the old one still gets its
        // finished event through Finish.
        EndDialogue();
        // A null dialogue or null text only ends what was playing; nothing new starts and
        // DialogueActive stays false.
        if (dialogue == null || dialogue.DialogueText == null)
        {
            return;
        }
        CurrentDialogueObject = dialogue;
        DialogueActive = true;
        // OnDialoguePlayed runs once per start, before the first line is shown.
        dialogue.OnDialoguePlayed();
        mRoutine = StartCoroutine(PlayLines(dialogue, speaker));
    }

    public void EndDialogue()
    {
        // Without an active dialogue, Finish is not reached, so no finished event is raised for
        // nothing.
        if (!DialogueActive)
        {
            return;
        }
        // Stopping the coroutine keeps PlayLines from reaching its own Finish call after this one.
        if (mRoutine != null)
        {
            StopCoroutine(mRoutine);
            mRoutine = null;
        }
        Finish();
    }

    public void StartDialogueByID()
    {
        // Without a current map tile there is no event name to look up, so nothing plays.
        if (TioDungeons.Instance == null || TioDungeons.Instance.MapManager == null || TioDungeons.Instance.MapManager.CurrentTile == null)
        {
            return;
        }
        string name = TioDungeons.Instance.MapManager.CurrentTile.TileObject.dialogueEventName;
        // NONE as the trigger matches any available dialogue with this name, whatever its
        // triggers.
        DynamicDialogueObjectCatalyst dialogue = DynamicDialogueManager.Instance.GetDynamicDialogues(DialogueTriggerEnum.NONE, name);
        if (dialogue != null)
        {
            DynamicDialogueManager.Instance.ForceDialogueToPlayNow(new DynamicDialogueObjectPrepared(dialogue));
        }
    }

    /// <summary>
    /// Returns a new message object whose text has its dialogue tags replaced; it is parented under
    /// the "Canvas"-tagged object when one exists.
    /// </summary>
    public MessageDisplayedInScene ShowMessage(string text)
    {
        GameObject go = new GameObject("MessageDisplayedInScene");
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null)
        {
            go.transform.SetParent(canvas.transform, false);
        }
        MessageDisplayedInScene message = go.AddComponent<MessageDisplayedInScene>();
        message.SetMessage(Utility.ReplaceTagsInStringForDialogue(text));
        return message;
    }

    private IEnumerator PlayLines(DynamicDialogueObjectPrepared dialogue, BaseUnitStageObject speaker)
    {
        for (int i = 0; i < dialogue.DialogueText.Count; i++)
        {
            string line = dialogue.DialogueText[i];
            int speakerIndex = 0;
            // Example: "1: Hello" has its colon at 1, "1" parses, so the speaker index is 1 and
            // the line becomes "Hello". "Note: hi" fails to parse and is shown whole by index 0. A
            // line that starts with ":" keeps its colon, because the colon must be past position
            // 0.
            int colon = line.IndexOf(':');
            if (colon > 0 && int.TryParse(line.Substring(0, colon).Trim(), out int parsed))
            {
                speakerIndex = parsed;
                line = line.Substring(colon + 1).Trim();
            }

            // Without a speaker on the stage (as on the world map) the line is shown where the
            // bubble stands.
            BaseUnitStageObject talker = GetSpeaker(dialogue, speakerIndex, speaker);
            // Each line gets a fresh bubble, because the previous one is destroyed at the end of
            // its pass.
            mBubble = CreateBubble();
            if (talker != null)
            {
                mBubble.ForceCharacterTalking(talker.transform);
            }
            // AutoAdvanceTimer is the seconds the line stays; with 0 or less, CanProceed is
            // already true and the bubble goes in the same frame.
            mBubble.SetText(Utility.ReplaceTagsInStringForDialogue(line), dialogue.AutoAdvanceTimer);
            // The null check ends the wait if the bubble object was destroyed elsewhere.
            while (mBubble != null && !mBubble.CanProceed)
            {
                yield return null;
            }
            if (mBubble != null)
            {
                Destroy(mBubble.gameObject);
                mBubble = null;
            }
        }
        // mRoutine is cleared before Finish because Finish may start the next dialogue, which
        // stores its own coroutine in mRoutine.
        mRoutine = null;
        Finish();
    }

    /// <summary>
    /// Index 0 gives the character the dialogue started on. Other indices look up the required
    /// party member's stage object. An out-of-range index, an unknown member or a member off the
    /// stage falls back to firstSpeaker; for example, index 3 with two required members does. When
    /// firstSpeaker is null, index 0 also goes to the member list.
    /// </summary>
    private BaseUnitStageObject GetSpeaker(DynamicDialogueObjectPrepared dialogue, int index, BaseUnitStageObject firstSpeaker)
    {
        if (index == 0 && firstSpeaker != null)
        {
            return firstSpeaker;
        }
        if (index < dialogue.RequiredPartyMembers.Count)
        {
            BaseClass member = PartyManager.Instance.GetPlayerById(dialogue.RequiredPartyMembers[index].playerId);
            if (member != null && member.StageObject != null)
            {
                return member.StageObject;
            }
        }
        return firstSpeaker;
    }

    private DynamicDialogueUiPanel CreateBubble()
    {
        // SetParent with false keeps the prefab's local position, rotation and scale under the
        // canvas. The component is added when the prefab lacks it, so the caller always gets a
        // panel.
        GameObject go = Instantiate(Loader.Instance.LoadAsset(DIALOGUE_BUBBLE_PREFAB), Vector3.zero, Quaternion.identity);
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null)
        {
            go.transform.SetParent(canvas.transform, false);
        }
        DynamicDialogueUiPanel panel = go.GetComponent<DynamicDialogueUiPanel>();
        if (panel == null)
        {
            panel = go.AddComponent<DynamicDialogueUiPanel>();
        }
        return panel;
    }

    /// <summary>
    /// The ended dialogue is captured before CurrentDialogueObject is cleared, so the event
    /// receives it. DialogueActive is false before PlayDialogue runs, so the manager's PlayNext is
    /// not blocked from starting the next dialogue.
    /// </summary>
    private void Finish()
    {
        if (mBubble != null)
        {
            Destroy(mBubble.gameObject);
            mBubble = null;
        }
        DynamicDialogueObjectPrepared finished = CurrentDialogueObject;
        DialogueActive = false;
        CurrentDialogueObject = null;
        EventManager.Instance.TriggerDialogueFinished(finished);
        DynamicDialogueManager.Instance.PlayDialogue();
    }
}
