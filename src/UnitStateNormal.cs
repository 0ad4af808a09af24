/// <summary>
/// State whose Apply calls its unit's UnMark.
/// </summary>
public class UnitStateNormal : UnitState
{
	public UnitStateNormal(Unit unit) : base(unit)
	{
	}

	public override void Apply()
	{
		_unit.UnMark();
	}
}
