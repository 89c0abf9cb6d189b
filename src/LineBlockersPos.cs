/// <summary>
/// Four positions for a line blocker: Top is 0, Bottom 1, Left 2 and Right 3.
/// </summary>
public enum LineBlockersPos
{
	Top,
	Bottom,
	Left,
	Right
}
