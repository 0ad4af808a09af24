/// <summary>
/// How offset coordinates are laid out. odd_r: rows, odd rows shifted half a cell to the right
/// (the combat grid, whose cells have LEFT and RIGHT neighbours). odd_q: columns, odd columns
/// shifted half a cell (the triangular generator).
/// </summary>
public enum HexGridType
{
	odd_r,
	odd_q
}
