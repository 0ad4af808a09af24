using System.Collections.Generic;

/// <summary>
/// The script on the cell grid that places the units of a fight on its cells.
/// </summary>
public interface IUnitGenerator
{
	List<Unit> SpawnUnits(List<Cell> cells);

	Unit SpawnUnit(BaseClass character, Cell cell, Unit unit);
}
