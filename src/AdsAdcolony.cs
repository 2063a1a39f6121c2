/*
 * Adapts the AdColony plugin to IAdsPlatform for video interstitials and rewarded videos, picking
 * app and zone IDs from the current game platform. The constructor subscribes to AdColony's static
 * events. Outside the editor it also sets the player's id as the custom ID and configures both
 * zones. The finalizer unsubscribes. Show calls mark a video as playing, and the finish and V4VC
 * callbacks clear that flag and record whether the ad was shown. Plain interstitials and banners
 * are not served: their calls only reset the flags.
 */
using UnityEngine;

public class AdsAdcolony  : IAdsPlatform
{

	private bool isShowed;
	private bool wasShowed;
	private bool isBannerShowed;
	private bool wasBannerShowed;

	public AdsAdcolony()
	{

		if (Game.debug) Debug.Log("AdsAdcolony ###  Create ");
		AdColony.OnV4VCResult += OnV4VCResult;
		AdColony.OnVideoFinished += OnVideoFinished;
		AdColony.OnVideoFinishedWithInfo += OnVideoFinishedWithInfo;
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;

		// The editor skips plugin setup, but the event subscriptions above have already been made.
		if (Application.isEditor) return;
		AdColony.SetCustomID(Player.current.id.ToString());
		AdColony.Configure("1.0", GetAppID(), GetZoneVideo(),GetZoneRewarded());
	}

	~AdsAdcolony()
	{
		AdColony.OnV4VCResult -= OnV4VCResult;
		AdColony.OnVideoFinished -= OnVideoFinished;
		AdColony.OnVideoFinishedWithInfo -= OnVideoFinishedWithInfo;
		AdColony.OnAdAvailabilityChange -= OnAdAvailabilityChange;
	}
	
	/// <summary>
	/// No ad is shown here; clearing both flags makes StillShow and WasShow return false right
	/// away.
	/// </summary>
	public void ShowInterstitial ()
	{
		isShowed = false;
		wasShowed = false;
	}

	public void ShowVideoInterstitial()
	{
		isShowed = true;
		wasShowed = false;
		// In the editor the playing flag is cleared at once, so StillShow returns false
		// immediately and WasShow stays false.
		if (Application.isEditor)
		{
			isShowed = false;
			return;
		}
		// Reconfigures with only the video zone before showing it; ShowRewardVideo does the same
		// with the rewarded zone.
		AdColony.Configure("1.0", GetAppID(), GetZoneVideo());
		AdColony.ShowV4VC(false, GetZoneVideo());
	}

	public void ShowRewardVideo()
	{
		isShowed = true;
		wasShowed = false;
		if (Application.isEditor)
		{
			isShowed = false;
			return;
		}
		AdColony.Configure("1.0", GetAppID(), GetZoneRewarded());
		AdColony.ShowV4VC(false, GetZoneRewarded());
	}

	public void ShowBanner()
	{
		isShowed = false;
		wasShowed = false;
	}

	public bool StillShow()
	{
		return isShowed;
	}
	
	public bool WasShow()
	{ 
		return wasShowed;
	}

	public void HideBanner()
	{

	}

	/// <summary>
	/// Neither banner flag is ever set in this class, so both banner queries return false.
	/// </summary>
	public bool BannerStillShow()
	{
		return isBannerShowed;
	}
	
	public bool BannerWasShow()
	{
		return wasBannerShowed;
	}
	public bool CanShowBanner()
	{
		return false;
	}
	
	void OnVideoFinished(bool ad_shown)
	{
		if (Game.debug) Debug.Log("AdsAdcolony ###  OnVideoFinished  " + ad_shown);
		wasShowed = ad_shown;
		isShowed = false;
	}
	
	void OnVideoFinishedWithInfo(AdColonyAd ad_shown)
	{
		if (Game.debug) Debug.Log("AdsAdcolony ###  OnVideoFinishedWithInfo  " + ad_shown.toString());
		wasShowed = ad_shown.shown;
		isShowed = false;
	}
	
	void OnV4VCResult(bool success, string name, int amount)
	{
		if (Game.debug) Debug.Log("AdsAdcolony ###  OnV4VCResult  " + success + " " + name + " " + amount);
		wasShowed = success;
		isShowed = false;

		// A successful result marks the ad as shown and also broadcasts OnGetVideoReward with no
		// payload.
		if(success) EventAggregator.CallEvent(ESlotEvent.OnGetVideoReward, null);
	}
	
	void OnAdAvailabilityChange(bool available, string zone_id)
	{
		if (Game.debug) Debug.Log("AdsAdcolony ###  OnAdAvailabilityChange  " + available + " " + zone_id);
	}


	public bool HaveRewardVideo()
	{
		if (Application.isEditor) return false;
		return AdColony.IsV4VCAvailable(GetZoneRewarded());
	}



	public string GetAppID()
	{
		switch (Game.current.gamePlatform)
		{
			case EGamePlatform.Amazon:	return Game.current.AdColonyAppIdAmazon;
			case EGamePlatform.Android: return Game.current.AdColonyAppId;
			case EGamePlatform.iPhone:  return Game.current.AdColonyAppIdIOS;
			// Platforms other than Amazon, Android and iPhone get an empty ID; the two zone
			// getters below use the same mapping.
			default:					return string.Empty;
		}
	}
	public string GetZoneVideo()
	{
		switch (Game.current.gamePlatform)
		{
			case EGamePlatform.Amazon:	return Game.current.AdColonyZoneIntAmazon;
			case EGamePlatform.Android: return Game.current.AdColonyZoneInt;
			case EGamePlatform.iPhone:  return Game.current.AdColonyZoneIntIOS;
			default: 					return string.Empty;
		}
	}
	public string GetZoneRewarded()
	{
		switch (Game.current.gamePlatform)
		{
			case EGamePlatform.Amazon:	return Game.current.AdColonyZoneVidAmazon;
			case EGamePlatform.Android: return Game.current.AdColonyZoneVid;
			case EGamePlatform.iPhone:  return Game.current.AdColonyZoneVidIOS;
			default: 					return string.Empty;
		}
	}
}
