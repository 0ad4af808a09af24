/// <summary>
/// The unit is marked as the selected unit.
/// </summary>
public class UnitStateMarkedAsSelected : UnitState
{
	public UnitStateMarkedAsSelected(Unit unit) : base(unit)
	{
	}

	public override void Apply()
	{
		_unit.MarkAsSelected();
	}
}
