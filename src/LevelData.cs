using System.Collections.Generic;

/// <summary>
/// One level of the level data file. Instance is the level being shown or played.
/// </summary>
[System.Serializable]
public class LevelData
{
	public static LevelData Instance { get; set; }

	// Two words, the second the level number, e.g. "Level 12".
	public string levelName;
	public int levelNo;
	// One of the Cities names: PittsburghPA, BenvenutiARoma, LouisvilleKentucky, London, NewYork.
	public string city;

	public Objectives objectives;

	// Cell "0" to "48" (y*7+x), each a list of codes: [99] empty, [99, c] item c, [54|55, c] jelly, a trailing 40 a lock.
	public Dictionary<string, List<int>> boardFormation = new Dictionary<string, List<int>>();
	public Dictionary<string, Dictionary<string, int>> cellBorderBlockerDict = new Dictionary<string, Dictionary<string, int>>();
	// Element id to how often it is generated.
	public Dictionary<string, int> boardElementsFrequency = new Dictionary<string, int>();
}
