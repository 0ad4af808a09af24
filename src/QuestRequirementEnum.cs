/// <summary>
/// Two kinds of quest requirement: location and world event.
/// </summary>
public enum QuestRequirementEnum {
    LOCATION,
    WORLD_EVENT
}
