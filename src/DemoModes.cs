/// <summary>
/// Six demo modes, with NONE set to 0 so it is the default value.
/// </summary>
public enum DemoModes
{
	NONE = 0,
	HORIZ,
	VERT,
	RAJINI,
	SACHIN,
	SALMAN
}
