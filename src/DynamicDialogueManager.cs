/*
 * Keeps every loaded dialogue (catalyst) and two queues of prepared dialogues, and decides which
 * plays next. When EventManager raises a dynamic dialogue event, waiting entries whose firing
 * trigger matches move to the ready queue. Then one of the highest-priority matching catalysts is
 * prepared with speakers and queued as ready or waiting. When asked, PlayNext hands one ready
 * dialogue to ConversationManager if none is active. ConversationManager asks again as each one
 * finishes, so the ready queue drains one at a time. AdvanceDay drops expired entries, and
 * SaveData/LoadData persist usage and both queues by unique name.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicDialogueManager : MonoBehaviour
{
    private static DynamicDialogueManager _instance;
    public static DynamicDialogueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(DynamicDialogueManager)) as DynamicDialogueManager;
                if (_instance == null)
                {
                    // Made on first use when no scene carries one, and kept across scene loads.
                    GameObject go = new GameObject("DynamicDialogueManager");
                    _instance = go.AddComponent<DynamicDialogueManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Every catalyst passed to AddDynamicDialogue; lookups return the first match in this order.
    /// </summary>
    private readonly List<DynamicDialogueObjectCatalyst> mDialogues = new List<DynamicDialogueObjectCatalyst>();
    /// <summary>
    /// Prepared dialogues with speakers chosen, waiting for their FiringTrigger.
    /// </summary>
    private readonly List<DynamicDialogueObjectPrepared> mWaitingForTrigger = new List<DynamicDialogueObjectPrepared>();
    /// <summary>
    /// Prepared dialogues that may play; a forced one sits at index 0, otherwise the highest
    /// priority goes first.
    /// </summary>
    private readonly List<DynamicDialogueObjectPrepared> mReadyToPlay = new List<DynamicDialogueObjectPrepared>();

    /// <summary>
    /// Keeps the handler added to the event at most once and tells OnDestroy whether there is one
    /// to remove.
    /// </summary>
    private bool mSubscribed;

    /// <summary>
    /// Removing the handler keeps the event from calling into a destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        if (mSubscribed)
        {
            mSubscribed = false;
            EventManager.Instance.OnDynamicDialogueEvent -= OnDynamicDialogueEvent;
        }
    }

    public bool DialogueIsActive
    {
        get { return ConversationManager.Instance.DialogueActive; }
    }

    public void AddDynamicDialogue(DynamicDialogueObjectCatalyst dialogue)
    {
        // The event subscription waits until the first dialogue is added.
        Subscribe();
        mDialogues.Add(dialogue);
    }

    private void Subscribe()
    {
        if (!mSubscribed)
        {
            mSubscribed = true;
            EventManager.Instance.OnDynamicDialogueEvent += OnDynamicDialogueEvent;
        }
    }

    /// <summary>
    /// Returns the first catalyst in load order with this name that is available. Unless the
    /// trigger is NONE, the catalyst must also have it as its catalyst or firing trigger. A null or
    /// empty name gives null.
    /// </summary>
    public DynamicDialogueObjectCatalyst GetDynamicDialogues(DialogueTriggerEnum trigger, string uniqueName)
    {
        if (string.IsNullOrEmpty(uniqueName))
        {
            return null;
        }
        foreach (DynamicDialogueObjectCatalyst d in mDialogues)
        {
            if (d.UniqueName == uniqueName && d.IsAvailable &&
                (trigger == DialogueTriggerEnum.NONE || d.CatalystTrigger == trigger || d.FiringTrigger == trigger))
            {
                return d;
            }
        }
        return null;
    }

    public void ForcePlayDialogue(string uniqueName)
    {
        // The lookup ignores IsAvailable, so a dialogue plays here even when GetDynamicDialogues
        // would not return it.
        DynamicDialogueObjectCatalyst dialogue = mDialogues.Find(d => d.UniqueName == uniqueName);
        if (dialogue == null)
        {
            Debug.LogWarning("No dynamic dialogue named " + uniqueName);
            return;
        }
        ForceDialogueToPlayNow(new DynamicDialogueObjectPrepared(dialogue));
    }

    public void ForceDialogueToPlayNow(DynamicDialogueObjectPrepared dialogue)
    {
        // A dialogue with no required members gets the first alive party member as its speaker.
        // With an empty party nothing plays and nothing is queued.
        if (dialogue.RequiredPartyMembers.Count == 0)
        {
            IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, true);
            if (party.Count == 0)
            {
                return;
            }
            dialogue.RequiredPartyMembers.Add(new DialogueRequirementCharacterObject() { playerId = party[0].UNIQUE_ID });
        }
        // PlayNext starts nothing while DialogueIsActive, which is why the running dialogue is
        // ended before the insert.
        ConversationManager.Instance.EndDialogue();
        mReadyToPlay.Insert(0, dialogue);
        // Passing true skips the priority search, so the entry just put at index 0 is the one
        // taken.
        PlayNext(true);
    }

    public void PlayDialogue()
    {
        PlayNext(false);
    }

    /// <summary>
    /// Returns unchanged while a dialogue is active or the queue is empty. The strict comparison
    /// keeps the earliest of equal priorities. For priorities [2, 5, 5], index 1 plays.
    /// </summary>
    private void PlayNext(bool first)
    {
        if (DialogueIsActive || mReadyToPlay.Count == 0)
        {
            return;
        }
        DynamicDialogueObjectPrepared next = mReadyToPlay[0];
        if (!first)
        {
            foreach (DynamicDialogueObjectPrepared d in mReadyToPlay)
            {
                if (d.Priority > next.Priority)
                {
                    next = d;
                }
            }
        }
        mReadyToPlay.Remove(next);
        // The rest of the ready queue is dropped as this one starts; the waiting queue is
        // untouched.
        if (next.ClearQueueOnFinish)
        {
            mReadyToPlay.Clear();
        }

        // The speaker is the first required member's stage object. It stays null when there is
        // none, and ConversationManager's GetSpeaker then resolves speakers per line.
        BaseUnitStageObject speaker = null;
        if (next.RequiredPartyMembers.Count > 0)
        {
            BaseClass character = PartyManager.Instance.GetPlayerById(next.RequiredPartyMembers[0].playerId);
            if (character != null)
            {
                speaker = character.StageObject;
            }
        }
        ConversationManager.Instance.StartDynamicDialogue(next, speaker);
    }

    public void IncrementDialogueObjectUsage(DynamicDialogueObjectPrepared dialogue)
    {
        // Usage is counted on the catalyst with the same ID; when none matches, nothing happens.
        DynamicDialogueObjectCatalyst source = mDialogues.Find(d => d.ID == dialogue.ID);
        if (source != null)
        {
            source.IncrementUsage();
        }
    }

    /// <summary>
    /// Drops prepared dialogues whose time ran out. A negative expiry never runs out.
    /// </summary>
    public void AdvanceDay()
    {
        int today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        mWaitingForTrigger.RemoveAll(d => IsExpired(d, today));
        mReadyToPlay.RemoveAll(d => IsExpired(d, today));
    }

    private static bool IsExpired(DynamicDialogueObjectPrepared d, int today)
    {
        // A negative ExpireDay never expires; otherwise the entry expires once today passes the
        // expiry date. With an expiry date of 10, day 10 keeps it and day 11 drops it.
        return d.ExpireDay >= 0 && today > d.DateSinceStartOfTimeToExpire;
    }

    private void OnDynamicDialogueEvent(DialogueTriggerEnum trigger, BaseClass character)
    {
        // With no character, even waiting dialogues are not promoted.
        if (character == null)
        {
            return;
        }
        int today = WorldInfo.Instance.CurrentDaySinceStartOfTime;

        // The loop runs backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = mWaitingForTrigger.Count - 1; i >= 0; i--)
        {
            DynamicDialogueObjectPrepared waiting = mWaitingForTrigger[i];
            // Example: prepared on day 4 with DontTriggerBeforeDay 2, it can fire from day 6 on.
            if (waiting.FiringTrigger == trigger && today >= waiting.PreparedDay + waiting.DontTriggerBeforeDay && !IsExpired(waiting, today))
            {
                mWaitingForTrigger.RemoveAt(i);
                mReadyToPlay.Add(waiting);
            }
        }

        // Holds only the ties at the highest priority seen so far. Priorities 1, 3, 3, 2 give [1],
        // then [3] after the clear, then [3, 3]; the 2 is skipped.
        List<DynamicDialogueObjectCatalyst> candidates = new List<DynamicDialogueObjectCatalyst>();
        foreach (DynamicDialogueObjectCatalyst d in mDialogues)
        {
            // IsQueued keeps a catalyst from being prepared twice while a copy waits or is ready.
            // MeetsRequirements comes last, so its random rolls happen only for catalysts that
            // passed the other checks.
            if (d.CatalystTrigger != trigger || !d.IsAvailable || IsQueued(d) || !MeetsRequirements(d, character))
            {
                continue;
            }
            if (candidates.Count > 0 && d.Priority > candidates[0].Priority)
            {
                candidates.Clear();
            }
            if (candidates.Count == 0 || d.Priority == candidates[0].Priority)
            {
                candidates.Add(d);
            }
        }
        if (candidates.Count == 0)
        {
            return;
        }
        // Random.Range with ints excludes the maximum, so each tied candidate has an equal chance.
        DynamicDialogueObjectCatalyst chosen = candidates[Random.Range(0, candidates.Count)];
        DynamicDialogueObjectPrepared prepared = new DynamicDialogueObjectPrepared(chosen);
        // When the party is too small for the makeup, the pick is dropped and no other candidate
        // is tried.
        if (!AddSpeakers(prepared, character))
        {
            return;
        }
        // A FiringTrigger of COUNT means no second trigger, so the dialogue is ready at once.
        if (chosen.FiringTrigger == DialogueTriggerEnum.COUNT)
        {
            mReadyToPlay.Add(prepared);
        }
        else
        {
            mWaitingForTrigger.Add(prepared);
        }
    }

    private bool IsQueued(DynamicDialogueObjectCatalyst d)
    {
        return mWaitingForTrigger.Exists(p => p.ID == d.ID) || mReadyToPlay.Exists(p => p.ID == d.ID);
    }

    private bool MeetsRequirements(DynamicDialogueObjectCatalyst d, BaseClass character)
    {
        // Only the first class requirement is checked; "None" or an empty string accepts any
        // class.
        string classReq = d.CharacterClassReq.Count > 0 ? d.CharacterClassReq[0] : "None";
        if (classReq != "None" && classReq != "" && classReq != character.ClassName)
        {
            return false;
        }
        // A non-empty QuestName must equal the quest now being run.
        if (!string.IsNullOrEmpty(d.QuestName) && d.QuestName != PartyManager.Instance.CurrentlActiveQuestBeingRun)
        {
            return false;
        }
        if (d.CurrentGuildMembersOnly && !GuildManager.Instance.GetRoster().Contains(character))
        {
            return false;
        }
        if (PartyManager.Instance.GetCurrentAliveParty(false, true).Count < d.NumPartyMembersRequired)
        {
            return false;
        }
        // Of the requirement tags, the random chances are rolled here; the others are not checked.
        foreach (RandomDialogueRequirementTags tag in d.CatalystReqTags)
        {
            // Tags other than the listed chances keep 100 and always pass. Random.Range(0, 100)
            // gives 0 to 99, so a 25 passes on 0 to 24. Each tag is rolled on its own, so two 50
            // tags pass 25 times in 100.
            int chance = 100;
            switch (tag)
            {
                case RandomDialogueRequirementTags.RANDOM_CHANCE_1_PERCENT: chance = 1; break;
                case RandomDialogueRequirementTags.RANDOM_CHANCE_5_PERCENT: chance = 5; break;
                case RandomDialogueRequirementTags.RANDOM_CHANCE_10_PERCENT: chance = 10; break;
                case RandomDialogueRequirementTags.RANDOM_CHANCE_25_PERCENT: chance = 25; break;
                case RandomDialogueRequirementTags.RANDOM_CHANCE_50_PERCENT: chance = 50; break;
                case RandomDialogueRequirementTags.RANDOM_CHANCE_75_PERCENT: chance = 75; break;
            }
            if (Random.Range(0, 100) >= chance)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Others are the alive party without the target. ENTIRE_PARTY and SAME_PARTY add all of them,
    /// a makeup name containing "TWO" adds 2, and one containing "RAND" adds 1, checked in that
    /// order. "NON_TARGET" leaves the target out. Example: a party of 4 with "TWO" adds the target,
    /// then 2 of the 3 others at random. With too few others it returns false and adds nobody.
    /// </summary>
    private bool AddSpeakers(DynamicDialogueObjectPrepared prepared, BaseClass target)
    {
        List<BaseClass> others = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, true));
        others.Remove(target);
        string makeup = prepared.PartyMakeupReq.ToString();
        int extra = 0;
        if (prepared.PartyMakeupReq == PartyMakeupEnum.ENTIRE_PARTY || prepared.PartyMakeupReq == PartyMakeupEnum.SAME_PARTY)
        {
            extra = others.Count;
        }
        else if (makeup.Contains("TWO"))
        {
            extra = 2;
        }
        else if (makeup.Contains("RAND"))
        {
            extra = 1;
        }
        if (others.Count < extra)
        {
            return false;
        }
        if (!makeup.Contains("NON_TARGET"))
        {
            prepared.RequiredPartyMembers.Add(new DialogueRequirementCharacterObject() { playerId = target.UNIQUE_ID });
        }
        for (int i = 0; i < extra; i++)
        {
            int pick = Random.Range(0, others.Count);
            prepared.RequiredPartyMembers.Add(new DialogueRequirementCharacterObject() { playerId = others[pick].UNIQUE_ID });
            // A picked member is removed from the pool, so nobody is added twice.
            others.RemoveAt(pick);
        }
        return true;
    }

    /// <summary>
    /// Layout: each loaded dialogue's usage keyed by unique name, then the waiting and the ready
    /// queues keyed the same way. Entries whose name is no longer loaded are skipped on load.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        // Unnamed dialogues are left out because loading matches entries by name.
        List<DynamicDialogueObjectCatalyst> named = mDialogues.FindAll(d => !string.IsNullOrEmpty(d.UniqueName));
        writer.Write(named.Count);
        foreach (DynamicDialogueObjectCatalyst d in named)
        {
            writer.Write(d.UniqueName);
            d.SaveData(writer);
        }
        SaveQueue(writer, mWaitingForTrigger);
        SaveQueue(writer, mReadyToPlay);
    }

    private static void SaveQueue(ES2Writer writer, List<DynamicDialogueObjectPrepared> queue)
    {
        List<DynamicDialogueObjectPrepared> named = queue.FindAll(d => !string.IsNullOrEmpty(d.UniqueName));
        writer.Write(named.Count);
        foreach (DynamicDialogueObjectPrepared d in named)
        {
            writer.Write(d.UniqueName);
            d.SaveData(writer);
        }
    }

    public void LoadData(ES2Reader reader)
    {
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            string name = reader.Read<string>();
            // Each entry must be read whether or not its name is still loaded, because the reader
            // is positional; unknown names go to FakeLoadDataForMissingId.
            DynamicDialogueObjectCatalyst d = mDialogues.Find(x => x.UniqueName == name);
            if (d != null)
            {
                d.LoadData(reader);
            }
            else
            {
                DynamicDialogueObjectCatalyst.FakeLoadDataForMissingId(reader);
            }
        }
        // The order must match SaveData: catalysts, then waiting, then ready.
        LoadQueue(reader, mWaitingForTrigger);
        LoadQueue(reader, mReadyToPlay);
    }

    private void LoadQueue(ES2Reader reader, List<DynamicDialogueObjectPrepared> queue)
    {
        // Clearing first makes a load replace the queue rather than add to it.
        queue.Clear();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            string name = reader.Read<string>();
            DynamicDialogueObjectCatalyst source = mDialogues.Find(x => x.UniqueName == name);
            DynamicDialogueObjectPrepared d = new DynamicDialogueObjectPrepared(source);
            // LoadData runs even without a source so the entry is read off the stream; only
            // entries whose name is still loaded are kept.
            d.LoadData(reader);
            if (source != null)
            {
                queue.Add(d);
            }
        }
    }
}
