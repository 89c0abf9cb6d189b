/*
 * Serializable record of one level's result; the Score and StarsEarned setters ignore lower
 * values, so repeated writes keep the best result reached.
 */
using UnityEngine;


[System.Serializable]
public class LevelCompletionData  {

	private int levelNum;

	private long score;

	private int starsEarned;


	public LevelCompletionData()
	{
	}

	public int LevelNum {
		get {
			return this.levelNum;
		}
		set {
			levelNum = value;
		}
	}

	public long Score {
		get {
			return this.score;
		}
		set {
			if (value >= score) 
			{
				score = value;
			}
		}
	}

	public int StarsEarned {
		get {
			return this.starsEarned;
		}
		set {
			// Strict comparison: writing 3 stars when 3 are stored does nothing, while Score's >=
			// also accepts an equal value with the same effect.
			if (value > starsEarned) 
			{
				starsEarned = value;
			}
		}
	}
}
