/// <summary>
/// Three zone kinds for video ads, with None as the default value 0.
/// </summary>
public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}
