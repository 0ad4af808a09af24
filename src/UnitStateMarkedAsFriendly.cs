/// <summary>
/// The unit is marked as on the side whose turn it is.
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
