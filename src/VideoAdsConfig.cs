/// <summary>
/// Rewards for a video watched to the end.
/// </summary>
[System.Serializable]
public class VideoAdsConfig
{
	public int videoAdsPowerUpReward;
	public int videoAdsNumOfMovesReward;
	public int videoAdsTimeDurationReward;
}
