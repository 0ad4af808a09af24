/// <summary>
/// State whose Apply marks its unit as selected.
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
