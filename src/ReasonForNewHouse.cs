/// <summary>
/// Reasons a new house arises. None is third in the list, with value 2.
/// </summary>
public enum ReasonForNewHouse {
    RevoltSuccess,
    NewRulerAppointedFromDifferentHouse,
    None,
    TooManyHoldings,
    AppeaseVassals
}
