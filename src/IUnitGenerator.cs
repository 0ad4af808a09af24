/*
 * Contract for spawning units onto cells, either all at once or one character at a time.
 */
using System.Collections.Generic;

public interface IUnitGenerator
{
	List<Unit> SpawnUnits(List<Cell> cells);

	Unit SpawnUnit(BaseClass character, Cell cell, Unit unit);
}
