/// <summary>
/// The unit is marked as an enemy the selected unit can reach.
/// </summary>
public class UnitStateMarkedAsReachableEnemy : UnitState
{
	public UnitStateMarkedAsReachableEnemy(Unit unit) : base(unit)
	{
	}

	public override void Apply()
	{
		_unit.MarkAsReachableEnemy();
	}
}
