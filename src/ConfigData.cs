/// <summary>
/// The "config" part of the level data file. FileManager sets Instance each time it reads the file,
/// so it is null until the level data has been read once.
/// </summary>
[System.Serializable]
public class ConfigData
{
	public static ConfigData Instance { get; set; }

	// Power-up counts a new profile starts with.
	public int defaultRajniPowerUpCount;
	public int defaultSachinPowerUpCount;
	public int defaultSalmanPowerUpCount;

	public VideoAdsConfig videoAds;
	public InAppPurchaseConfig inAppPurchase;
}
