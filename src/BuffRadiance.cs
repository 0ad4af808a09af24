/// <summary>
/// Shows the Guardian passive counter for 9999 rounds. Value is copied from PassiveTracker at
/// construction, and again each time ProcessNextTurn runs for this buff's own character, before the
/// base turn handling decides the return value. For a non-Guardian, Value stays as the base set it.
/// </summary>
public class BuffRadiance : BuffBase
{
    public BuffRadiance(BaseClass character) : base(character, null, 9999, ResistType.NONE)
    {
        mName = "Radiance";
        mDescription = "After using 5 Abilities, cleanses the negative Conditions for both the Guardian and their adjacent allies.";
        mResourceIcon = "radiance";
        UniqueNameId = "radiance";
        if (Character is Guardian)
        {
            Value = (Character as Guardian).PassiveTracker;
        }
            
    }

    public override bool ProcessNextTurn(BaseClass character)
    {
        if(Character == character)
        {
            if (Character is Guardian)
            {
                Value = (Character as Guardian).PassiveTracker;
            }
        }

        return base.ProcessNextTurn(character);
    }


}
