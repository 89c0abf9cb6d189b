using System.Collections.Generic;

/// <summary>
/// What a level asks for: "Moves" or "Time" with its value, the target and star scores, and the
/// obstacles to collect.
/// </summary>
[System.Serializable]
public class Objectives
{
	public string objectiveClass;
	public int objectiveClassValue;

	public long targetScorePoints;
	public long oneStarScorePoints;
	public long twoStarScorePoints;
	public long threeStarScorePoints;

	public List<CollectObstacles> collectObstacles = new List<CollectObstacles>();
}
