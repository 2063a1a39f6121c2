/// <summary>
/// Ad kinds. The names are the "kind" strings of the server's ShowAds command.
/// </summary>
public enum EAdsType {
	banner,
	static_interstitial,
	video_interstitial,
	rewardvideo_interstitial
}
