/// <summary>
/// The six neighbours of a hex in a row layout, numbered around the hex: LEFT is 0 and RIGHT is 3,
/// so a direction plus 3 (mod 6) is its opposite. The compass names are the same directions
/// (W = LEFT, NW = UP_LEFT ...). TOTAL_DIRECTIONS also stands for "no direction chosen".
/// </summary>
public enum HexDirection
{
	LEFT = 0,
	UP_LEFT = 1,
	UP_RIGHT = 2,
	RIGHT = 3,
	DOWN_RIGHT = 4,
	DOWN_LEFT = 5,
	TOTAL_DIRECTIONS = 6,

	W = LEFT,
	NW = UP_LEFT,
	NE = UP_RIGHT,
	E = RIGHT,
	SE = DOWN_RIGHT,
	SW = DOWN_LEFT
}
