/// <summary>
/// Up is 0, so a default value is Up; None comes last at 4.
/// </summary>
public enum Directions
{
	Up,
	Down,
	Left,
	Right,
	None
}
