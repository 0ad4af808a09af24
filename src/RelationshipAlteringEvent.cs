/// <summary>
/// Events that alter relationships, ranging from a knockout or death to mission success or failure.
/// </summary>
public enum RelationshipAlteringEvent {
    PLAYER_KNOCKED_OUT,
    PLAYER_DIED,
    ENTERING_DUNGEON_TOGETHER,
    WITNESSED_CANNIBAL,
    INSPIRED,
    AGREE_WITH,
    DISAGREE_WITH,
    SAVE_FROM_BLEEDOUT,
    SAVED_SOMEONE_FROM_BLEEDOUT,
    MISSION_SUCCESS,
    MISSION_FAIL
}
