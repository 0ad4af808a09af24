/// <summary>
/// Parts of a life story, in the order they are chosen.
/// </summary>
public enum BackstoryCategoryEnum { Origin, Family, ChildhoodEvent, YoungAdultEvent }
