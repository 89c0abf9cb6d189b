/// <summary>
/// Names five cities numbered 1 through 5, so no city has the value 0.
/// </summary>
public enum Cities
{
	PittsburghPA = 1,
	BenvenutiARoma,
	LouisvilleKentucky,
	London,
	NewYork
}
