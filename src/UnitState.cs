/// <summary>
/// Base unit state; MakeTransition applies the new state, then stores it on the unit.
/// </summary>
public abstract class UnitState
{
	protected Unit _unit;

	protected UnitState(Unit unit)
	{
		_unit = unit;
	}

	public abstract void Apply();

	public virtual void MakeTransition(UnitState state)
	{
		state.Apply();
		_unit.UnitState = state;
	}
}
