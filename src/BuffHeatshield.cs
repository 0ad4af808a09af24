/// <summary>
/// A damage shield that reuses all of the overshield's absorption behaviour and only replaces its
/// display name and description text.
/// </summary>
public class BuffHeatshield : BuffOvershield
{
    public BuffHeatshield(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float val) : base(character, secondaryCharacter, roundsToLast, val)
    {
        mName = "Damage Shield (Heatshield)";
        mDescription = "A temporary shield which can absorb " + val + " damage.";
    }

    public override void Shutdown()
    {
        base.Shutdown();
    }
}
