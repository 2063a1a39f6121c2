/*
 * Each Show call drives one ad in two steps: the first call creates it with Game.current's unit id
 * and starts a load, and a later call shows it once it has loaded. Plugin callbacks are passed on
 * to the static events through Raise. An interstitial is destroyed and cleared when its load fails
 * or when it closes, so the next call starts over. A banner is cleared only when its load fails;
 * otherwise it is kept and can be hidden or shown again.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Wraps the AdMob plugin with Game's ad unit ids. An ad is loaded when first asked for; asking
/// again once it has loaded shows it.
/// </summary>
public class GoogleAdsManager : MonoBehaviour
{
    public static GoogleAdsManager current;

    public static event Action OnInterstitialLoaded;
    public static event Action OnInterstitialFailed;
    public static event Action OnInterstitialOpened;
    public static event Action OnInterstitialClosed;

    public static event Action OnBannerLoaded;
    public static event Action OnBannerShow;
    public static event Action OnBannerFailed;

    InterstitialAd interstitial;
    BannerView banner;
    bool bannerLoaded;

    void Awake()
    {
        current = this;
    }

    public void ShowInterstitial()
    {
        if (interstitial != null)
        {
            // Still loading or on screen, the call waits for the ad's own callbacks.
            if (interstitial.IsLoaded())
                interstitial.Show();
            return;
        }

        // Each new interstitial hooks its own callbacks. A spent or failed ad is dropped, never
        // reused, so this branch runs again for the next ad.
        interstitial = new InterstitialAd(Game.current.AdMobInterstitialID);
        interstitial.OnAdLoaded += (sender, args) => Raise(OnInterstitialLoaded);
        interstitial.OnAdFailedToLoad += (sender, args) => { DropInterstitial(); Raise(OnInterstitialFailed); };
        interstitial.OnAdOpening += (sender, args) => Raise(OnInterstitialOpened);
        interstitial.OnAdClosed += (sender, args) => { DropInterstitial(); Raise(OnInterstitialClosed); };
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    void DropInterstitial()
    {
        interstitial.Destroy();
        interstitial = null;
    }

    public void ShowBanner()
    {
        if (banner == null)
        {
            banner = new BannerView(Game.current.AdMobBannerID, AdSize.SmartBanner, AdPosition.Bottom);
            banner.OnAdLoaded += (sender, args) => { bannerLoaded = true; Raise(OnBannerLoaded); };
            banner.OnAdFailedToLoad += (sender, args) => { banner.Destroy(); banner = null; Raise(OnBannerFailed); };
            banner.LoadAd(new AdRequest.Builder().Build());
            return;
        }

        // A second call made while the first load is still running returns here and shows nothing.
        if (!bannerLoaded)
            return;
        banner.Show();
        Raise(OnBannerShow);
    }

    public void HideBanner()
    {
        if (banner != null)
            banner.Hide();
    }

    /// <summary>
    /// A static event with no subscriber is null, so this check keeps a raise with no listeners
    /// from throwing.
    /// </summary>
    static void Raise(Action action)
    {
        if (action != null)
            action();
    }
}
