/// <summary>
/// Rewards of the store packs, and the prices shown when the store gives none.
/// </summary>
[System.Serializable]
public class InAppPurchaseConfig
{
	public int inAppRajniPowerUpReward;
	public int inAppSachinPowerUpReward;
	public int inAppSalmanPowerUpReward;
	public int inAppExtraMovesReward;
	public int inAppExtraTimeReward;

	public float inAppRajniPowerUpPrice;
	public float inAppSachinPowerUpPrice;
	public float inAppSalmanPowerUpPrice;
	public float inAppExtraMovesPrice;
	public float inAppExtraTimePrice;
}
