/// <summary>
/// Kinds of event that change loyalty, numbered from 0 to 9.
/// </summary>
public enum LoyaltyEvents {
    QuestComplete,
    QuestFailed,
    NotPayingEmployees,
    ContractUpdated,
    UniqueScriptedEvent,
    Recruited,
    FromSpiritAdjustment,
    BuyRoundAtInn,
    Fatigued,
    Bonus
}
