/// <summary>
/// The marking state of a unit. Changing state applies the new state's marking to the unit.
/// </summary>
public abstract class UnitState
{
	protected Unit _unit;

	protected UnitState(Unit unit)
	{
		_unit = unit;
	}

	/// <summary>
	/// Shows this state on the unit.
	/// </summary>
	public abstract void Apply();

	/// <summary>
	/// Leaves this state for another: the new state is shown and becomes the unit's state.
	/// </summary>
	public virtual void MakeTransition(UnitState state)
	{
		state.Apply();
		_unit.UnitState = state;
	}
}
