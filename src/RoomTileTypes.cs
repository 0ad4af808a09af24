/// <summary>
/// Room tile door layouts, where DoorUp is zero and DoorLeftRight is four.
/// </summary>
public enum RoomTileTypes {
    DoorUp,
    DoorDown,
    DoorLeft,
    DoorRight,
    DoorLeftRight
}
