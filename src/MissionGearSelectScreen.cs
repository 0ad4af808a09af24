/// <summary>
/// Input screen that sets the static IsUp flag while enabled, after base setup and before base
/// teardown.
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
