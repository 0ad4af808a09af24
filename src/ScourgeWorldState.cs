/// <summary>
/// World scourge states, where None is zero and VoidBreaches is four.
/// </summary>
public enum ScourgeWorldState {
    None,
    PreScourge,
    ScourgeActive, 
    PostScourge,
    VoidBreaches
}
