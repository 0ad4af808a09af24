/// <summary>
/// The screen where gear and provisions are picked for a mission. While it is up, items gained go
/// to the party's inventory instead of the company's.
/// </summary>
public class MissionGearSelectScreen : InputHandlerBase
{
    public static bool IsUp;

    public override void OnEnable()
    {
        base.OnEnable();
        IsUp = true;
    }

    protected override void OnDisable()
    {
        IsUp = false;
        base.OnDisable();
    }
}
