/// <summary>
/// State whose Apply marks its unit as friendly.
/// </summary>
public class UnitStateMarkedAsFriendly : UnitState
{
	public UnitStateMarkedAsFriendly(Unit unit) : base(unit)
	{
	}

	public override void Apply()
	{
		_unit.MarkAsFriendly();
	}
}
