/*
 * Adapts the GoogleAdsManager singleton to IAdsPlatform and keeps flags that callers poll to learn
 * whether an interstitial or banner is still on screen and whether it actually appeared. Show
 * calls set these flags at once. The manager's static events, subscribed in the constructor and
 * removed in the finalizer, then update them: opened or shown marks an ad as seen, and closed or
 * failed clears the on-screen flag. Only interstitials and banners are served; the video and
 * reward calls do nothing.
 */
using UnityEngine;

public class AdsAdMob : IAdsPlatform
{

	/// <summary>
	/// True from a show request until the interstitial closes or fails; StillShow reports it.
	/// </summary>
	private bool isShowed;
	private bool wasShowed;
	private bool isBannerShowed;
	private bool wasBannerShowed;


	public AdsAdMob()
	{
		GoogleAdsManager.OnInterstitialLoaded += OnInterstitialLoaded;
		GoogleAdsManager.OnInterstitialFailed += OnInterstitialFailed;
		GoogleAdsManager.OnInterstitialClosed += OnInterstitialClosed;
		GoogleAdsManager.OnInterstitialOpened += OnInterstitialOpened;

		GoogleAdsManager.OnBannerLoaded += OnBannerLoaded;
		GoogleAdsManager.OnBannerShow += OnBannerShow;
		GoogleAdsManager.OnBannerFailed += OnBannerFailed;
	}
	~AdsAdMob()
	{
		GoogleAdsManager.OnInterstitialLoaded -= OnInterstitialLoaded;
		GoogleAdsManager.OnInterstitialFailed -= OnInterstitialFailed;
		GoogleAdsManager.OnInterstitialClosed -= OnInterstitialClosed;
		GoogleAdsManager.OnInterstitialOpened -= OnInterstitialOpened;

		GoogleAdsManager.OnBannerLoaded -= OnBannerLoaded;
		GoogleAdsManager.OnBannerShow -= OnBannerShow;
		GoogleAdsManager.OnBannerFailed -= OnBannerFailed;
	}

	void OnInterstitialLoaded()
	{
		if (Game.debug) Debug.LogWarning("############# AdMob loaded");
		// Every load event displays the interstitial straight away.
		GoogleAdsManager.current.ShowInterstitial();
	}
	void OnInterstitialClosed()
	{
		if (Game.debug) Debug.LogWarning("############# AdMob close");
		isShowed = false;
	}
	void OnInterstitialFailed()
	{
		if (Game.debug) Debug.LogWarning("############# AdMob OnInterstitialFailed");
		isShowed = false;
	}
	void OnInterstitialOpened()
	{
		wasShowed = true;
	}

	public void ShowInterstitial ()
	{

		GoogleAdsManager.current.ShowInterstitial();
		wasShowed = false;
		isShowed = true;
	}

	public bool StillShow()
	{
		// No ad runs in the editor, so StillShow always reports finished and WasShow always
		// reports shown.
		if (Application.isEditor) return false;
		return isShowed;
	}

	public bool WasShow()
	{ 
		if (Application.isEditor) return true;
		return wasShowed;
	}

	public void ShowVideoInterstitial()
	{
	}

	public void ShowRewardVideo()
	{
	}

	public void ShowBanner()
	{
		isBannerShowed = true;
		GoogleAdsManager.current.ShowBanner();
	}

	public void HideBanner()
	{
		isBannerShowed = false;
		GoogleAdsManager.current.HideBanner();
	}

	public bool BannerStillShow()
	{
		return isBannerShowed;
	}

	public bool BannerWasShow()
	{
		// Set only by OnBannerShow; nothing in this class clears it.
		return wasBannerShowed;
	}

	public bool CanShowBanner()
	{
		return true;
	}


	void OnBannerShow()
	{
		wasBannerShowed = true;
	}
	void OnBannerLoaded()
	{
		GoogleAdsManager.current.ShowBanner();
	}
	void OnBannerFailed()
	{
		isBannerShowed = false;
	}

	public bool HaveRewardVideo()
	{
		return false;
	}
}
