/// <summary>
/// Match state of a tile, used by name as its tag.
/// </summary>
public enum ItemState
{
	NO_MATCH,
	ONE_MATCH,
	TWO_MATCH
}
