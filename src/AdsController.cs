using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on Game's AdsControllersObject. Plays the ShowAds command: AdMob for interstitials and
/// banners, AdColony for videos, and the own interstitial with a direct banner when AdMob showed
/// nothing; then it resumes the event queue.
/// </summary>
[RequireComponent(typeof(GoogleAdsManager))]
public class AdsController : MonoBehaviour
{
    public static AdsController current;

    IAdsPlatform admob;
    IAdsPlatform adcolony;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        EventAggregator.AddListener(ESlotEvent.ShowAds, OnShowAds);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.ShowAds, OnShowAds);
    }

    /// <summary>
    /// The platforms are made on first use: AdColony is configured with the signed-in player's id.
    /// </summary>
    void InitPlatforms()
    {
        if (admob != null)
            return;
        admob = new AdsAdMob();
        adcolony = new AdsAdcolony();
    }

    /// <summary>
    /// A kind the enum does not name plays as a static interstitial.
    /// </summary>
    public static EAdsType ParseAdsType(string kind)
    {
        EAdsType type;
        if (Enum.TryParse<EAdsType>(kind, out type))
            return type;
        return EAdsType.static_interstitial;
    }

    public bool VideoRewardAvailable()
    {
        InitPlatforms();
        return adcolony.HaveRewardVideo();
    }

    /// <summary>
    /// platform is "admob" or "adcolony".
    /// </summary>
    public void ShowSingle(string platform, EAdsType type)
    {
        InitPlatforms();
        Show(platform == "adcolony" ? adcolony : admob, type);
    }

    void Show(IAdsPlatform platform, EAdsType type)
    {
        switch (type)
        {
            case EAdsType.banner:
                platform.ShowBanner();
                break;
            case EAdsType.static_interstitial:
                platform.ShowInterstitial();
                break;
            case EAdsType.video_interstitial:
                platform.ShowVideoInterstitial();
                break;
            case EAdsType.rewardvideo_interstitial:
                platform.ShowRewardVideo();
                break;
        }
    }

    void OnShowAds(EventMessage mes)
    {
        StartCoroutine(ShowAds(((MessageShowAds)mes).AdsType));
    }

    IEnumerator ShowAds(EAdsType type)
    {
        InitPlatforms();
        bool video = type == EAdsType.video_interstitial || type == EAdsType.rewardvideo_interstitial;
        IAdsPlatform platform = video ? adcolony : admob;

        Show(platform, type);
        while (platform.StillShow())
            yield return null;

        if (type == EAdsType.static_interstitial && !platform.WasShow())
        {
            DialogBase dialog = ShowOwnInterstitial();
            while (dialog != null)
                yield return null;
        }

        // The queue pauses only after the ShowAds command, so the resume waits for that pause.
        while (EventAggregator.current.queueIsRuning && !EventAggregator.current.queueIsPaused)
            yield return null;
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
    }

    DialogBase ShowOwnInterstitial()
    {
        OtherGamesInfo direct = OtherGamesController.current.GetRandomDirect();
        if (direct == null)
            return null;

        var parameters = new Dictionary<string, object>();
        parameters.Add("banner_url", direct.image_url);
        parameters.Add("url", direct.url);
        return DialogManager.ShowDialog(EDialogType.SeldatraInterstitialDialog, parameters);
    }
}
