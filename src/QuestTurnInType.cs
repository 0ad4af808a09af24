public enum QuestTurnInType {
    /// <summary>
    /// TURN_IN_FROM_ANYWHERE is zero and is therefore the default turn-in type.
    /// </summary>
    TURN_IN_FROM_ANYWHERE, //heart start and schmoovcracker both work this way and dont show turn in symbol, payout goes to holding guild
    FINISHED_AUTOMATICALLY, //the quest will be completed and paid out when the quest completes
    REQUIRES_MANUAL_TURN_IN //traditional quest turn in
}
