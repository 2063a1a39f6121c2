// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: interstitial and banner ads whose callbacks arrive on later frames, as the native side's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs { }

    /// <summary>Loads fill unless the ad unit id is empty (then OnAdFailedToLoad, as an invalid request).</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        readonly string adUnitId;
        protected bool loaded, destroyed;

        protected Ad(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            CallbackPump.Post(() =>
            {
                if (destroyed) return;
                if (string.IsNullOrEmpty(adUnitId))
                {
                    if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
                    return;
                }
                loaded = true;
                Refresh();
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        protected virtual void Refresh() { }
    }

    public class InterstitialAd : Ad
    {
        /// <summary>Interstitials shown, counted over all instances (for tests).</summary>
        public static int ShownCount;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) : base(adUnitId) { }

        public bool IsLoaded() { return loaded && !destroyed; }

        /// <summary>Opens on the next frame and closes on the frame after; an interstitial shows once.</summary>
        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            ShownCount++;
            CallbackPump.Post(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                CallbackPump.Post(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
            });
        }

        public void Destroy() { destroyed = true; }
    }

    /// <summary>Shown once loaded until hidden; loads fill unless the ad unit id is empty.</summary>
    public class BannerView : Ad
    {
        /// <summary>Banners on screen now (for tests).</summary>
        public static readonly List<BannerView> OnScreen = new List<BannerView>();

        bool hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }

        public void Show() { hidden = false; Refresh(); }
        public void Hide() { hidden = true; Refresh(); }
        public void Destroy() { destroyed = true; Refresh(); }

        protected override void Refresh()
        {
            OnScreen.Remove(this);
            if (loaded && !hidden && !destroyed) OnScreen.Add(this);
        }
    }
}
