/// <summary>
/// One collect goal of a level: the obstacle's item id (24 and 37 are the two goal slots) and how
/// many of it must be collected.
/// </summary>
[System.Serializable]
public class CollectObstacles
{
	public int ItemID { get; set; }

	public int Amount { get; set; }
}
