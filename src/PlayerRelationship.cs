/*
 * One character's view of another: an affection score clamped to -100..100, a count of missions
 * together, and a reference to the other character that is looked up when first needed. Events
 * change affection by fixed amounts, and the status band is read from the current score. Only the
 * other character's id is saved. After loading, Them looks the character up again the first time
 * it is read.
 */
using UnityEngine;

public class PlayerRelationship
{
    public const int MIN_AFFECTION = -100;
    public const int MAX_AFFECTION = 100;

    /// <summary>
    /// mThemId is the lasting key. mThem is a cache that can be null until it is resolved.
    /// </summary>
    private BaseClass mThem;
    private ShortGuid mThemId;

    public int Affection { get; private set; }

    public int NumMissionsTogether;

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so the starting affection is between -10
    /// and 10.
    /// </summary>
    public PlayerRelationship(BaseClass us, BaseClass them) : this(us, them, Random.Range(-10, 11))
    {
    }

    public PlayerRelationship(BaseClass us, BaseClass them, int affection)
    {
        mThem = them;
        if (them != null)
        {
            mThemId = them.UNIQUE_ID;
        }
        // An out-of-range start is clamped: 150 becomes 100.
        Affection = Mathf.Clamp(affection, MIN_AFFECTION, MAX_AFFECTION);
    }

    public BaseClass Them
    {
        get
        {
            // The lookup runs only while nothing is cached and the id is not empty. If it finds
            // nobody, Them returns null and tries again on the next read.
            if (mThem == null && !string.IsNullOrEmpty(mThemId.Value))
            {
                mThem = RealmSimManager.Instance.FindCharacter(mThemId);
            }
            return mThem;
        }
    }

    public RelationshipStatus Status
    {
        get
        {
            // Bands: below -25 is Enemies, -25..24 Neutral, 25..59 Friends, and 60 or more Great
            // Friends. For example, a score of 25 reads as Friends.
            if (Affection < -25) return RelationshipStatus.ENEMIES;
            if (Affection < 25) return RelationshipStatus.NEUTRAL;
            if (Affection < 60) return RelationshipStatus.FRIENDS;
            return RelationshipStatus.GREAT_FRIENDS;
        }
    }

    public string StatusText
    {
        get
        {
            switch (Status)
            {
                case RelationshipStatus.ENEMIES: return "Enemies";
                case RelationshipStatus.FRIENDS: return "Friends";
                case RelationshipStatus.GREAT_FRIENDS: return "Great Friends";
                default: return "Neutral";
            }
        }
    }

    public static int GetAffectionChange(RelationshipAlteringEvent relationshipEvent)
    {
        switch (relationshipEvent)
        {
            // PLAYER_DIED and any event not listed here leave affection unchanged.
            case RelationshipAlteringEvent.PLAYER_KNOCKED_OUT: return -2;
            case RelationshipAlteringEvent.PLAYER_DIED: return 0;
            case RelationshipAlteringEvent.ENTERING_DUNGEON_TOGETHER: return 2;
            case RelationshipAlteringEvent.WITNESSED_CANNIBAL: return -20;
            case RelationshipAlteringEvent.INSPIRED: return 5;
            case RelationshipAlteringEvent.AGREE_WITH: return 5;
            case RelationshipAlteringEvent.DISAGREE_WITH: return -5;
            case RelationshipAlteringEvent.SAVE_FROM_BLEEDOUT: return 15;
            case RelationshipAlteringEvent.SAVED_SOMEONE_FROM_BLEEDOUT: return 10;
            case RelationshipAlteringEvent.MISSION_SUCCESS: return 5;
            case RelationshipAlteringEvent.MISSION_FAIL: return -3;
        }
        return 0;
    }

    public void ChangeRelationship(RelationshipAlteringEvent relationshipEvent)
    {
        // Example: at 95, SAVE_FROM_BLEEDOUT adds 15 and the clamp stops the score at 100.
        Affection = Mathf.Clamp(Affection + GetAffectionChange(relationshipEvent), MIN_AFFECTION, MAX_AFFECTION);
    }

    public void DEBUG_RANDOMIZE_RELATIONSHIP()
    {
        // The +1 makes the upper bound inclusive, so any value from -100 to 100 can come out.
        Affection = Random.Range(MIN_AFFECTION, MAX_AFFECTION + 1);
    }

    public void SaveData(ES2Writer writer)
    {
        // A missing id is written as an empty string, which LoadData reads back as the default
        // ShortGuid.
        writer.Write(mThemId.Value ?? "");
        writer.Write(Affection);
        writer.Write(NumMissionsTogether);
    }

    /// <summary>
    /// Reads in SaveData's order and gives the id of the other member, the key the owner keeps
    /// this relationship under.
    /// </summary>
    public ShortGuid LoadData(ES2Reader reader)
    {
        string id = reader.Read<string>();
        mThemId = string.IsNullOrEmpty(id) ? default(ShortGuid) : new ShortGuid(id);
        // Dropping the cache makes Them resolve the id that was just loaded.
        mThem = null;
        Affection = reader.Read<int>();
        NumMissionsTogether = reader.Read<int>();
        return mThemId;
    }
}
