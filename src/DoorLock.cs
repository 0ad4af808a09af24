/// <summary>
/// Maps keyRequired to a lock type: -1 gives UNLOCKED, 0 gives UNIQUE_LOCK, and any other value
/// leaves LockType at its default.
/// </summary>
public class DoorLock
{
    public ItemKeyLockType LockType;
    public bool ShowDoor;

    public DoorLock(int keyRequired, bool showDoor)
    {
        ShowDoor = showDoor;
        if (keyRequired == -1)
        {
            LockType = ItemKeyLockType.UNLOCKED;
        }
        else if (keyRequired == 0)
        {
            LockType = ItemKeyLockType.UNIQUE_LOCK;
        }
    }
}
