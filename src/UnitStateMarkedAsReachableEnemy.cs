/// <summary>
/// State whose Apply marks its unit as a reachable enemy.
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
