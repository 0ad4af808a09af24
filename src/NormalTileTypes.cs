/// <summary>
/// Normal tile kinds. TOTAL equals 14, the number of tile kinds before it.
/// </summary>
public enum NormalTileTypes {
    PathDown,
    PathUp,
    DoorUpDown,
    DoorUp,
    DoorDown,
    EndLeft,
    EndRight,
    PathLeft,
    PathRight,
    NormalTile,
    CentralRoom,
    Entrance,
    Exit,
    Shrine,
    TOTAL
}
