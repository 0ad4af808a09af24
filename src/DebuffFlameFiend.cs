/// <summary>
/// While active, gives the character temporary fire and frost entries with a value of 999 through
/// AddTempResist and keeps both handles. Shutdown passes those handles to RemoveTempImmunity before
/// the base shutdown.
/// </summary>
public class DebuffFlameFiend : DebuffBase
{
	private TempResist TR1;

	private TempResist TR2;

	public DebuffFlameFiend(BaseClass character, int roundsToLast)
		: base(character, null, roundsToLast, ResistType.NONE)
	{
		mResourceIcon = "genericBuff";
		mName = "Flame Fiend";
		mDescription = "Fire and Frost Resistance";
		TR1 = character.AddTempResist(ResistType.FIRE, 999);
		TR2 = character.AddTempResist(ResistType.FROST, 999);
	}

	public override void Shutdown()
	{
		Character.RemoveTempImmunity(TR1);
		Character.RemoveTempImmunity(TR2);
		base.Shutdown();
	}
}
