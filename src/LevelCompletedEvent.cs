/*
 * Plain data holder for a finished level: its number, coins, energy and the city it unlocked, if
 * any.
 */
using UnityEngine;

public class LevelCompletedEvent
{
		public int levelNo;
		public int coins;
		public int energy;
		public CityUnlocked cityUnlocked;
		
		public enum CityUnlocked
		{
				NO_CITY = 0,
				ABC1 = 1,
				ABC2 = 2,
				ABC3 = 3,
				ABC4 = 4,
				ABC5 = 5,
				ABC6 = 6
		}
}
