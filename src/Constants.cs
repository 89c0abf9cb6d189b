public class Constants
{
	/// <summary>
	/// Power-up numbers as raised with OnPowerUpSelectedEvent: 1 the random one (Rajini), 2 the
	/// hammer (Sachin), 3 the bomb (Salman).
	/// </summary>
	public enum PowerUpType
	{
		RANDOM = 1,
		HAMMER = 2,
		BOMB = 3
	}
}
