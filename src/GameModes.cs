/// <summary>
/// Three game states; PLAYMODE is 0, so it is the default value.
/// </summary>
public enum GameModes
{
	PLAYMODE,
	PAUSEMODE,
	GAMEOVER,
}
