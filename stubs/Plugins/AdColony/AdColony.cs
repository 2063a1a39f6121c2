// Stand-in for the AdColony Unity SDK: configure zones, V4VC (rewarded) video with its callbacks; videos are available unless a test clears VideosAvailable.
using System.Collections.Generic;

public class AdColonyAd
{
    public bool shown;
    public string zoneID;
    public string toString() { return "zoneID: " + zoneID + ", shown: " + shown; }
}

public static class AdColony
{
    public delegate void VideoFinishedDelegate(bool ad_was_shown);
    public delegate void VideoFinishedWithInfoDelegate(AdColonyAd ad_shown);
    public delegate void V4VCResultDelegate(bool success, string name, int amount);
    public delegate void AdAvailabilityChangeDelegate(bool available, string zone_id);

    public static VideoFinishedDelegate OnVideoFinished;
    public static VideoFinishedWithInfoDelegate OnVideoFinishedWithInfo;
    public static V4VCResultDelegate OnV4VCResult;
    public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

    /// <summary>Test switch: whether configured zones have a video to play (default true).</summary>
    public static bool VideosAvailable = true;
    /// <summary>Zones configured so far.</summary>
    public static readonly List<string> Zones = new List<string>();
    /// <summary>Zones whose video was played, in order.</summary>
    public static readonly List<string> Played = new List<string>();

    public static void Configure(string app_version, string app_id, params string[] zone_ids)
    {
        foreach (var zone in zone_ids)
        {
            if (!Zones.Contains(zone)) Zones.Add(zone);
            if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(VideosAvailable, zone);
        }
    }

    public static void SetCustomID(string custom_id) { }

    public static bool IsVideoAvailable(string zone_id) { return VideosAvailable && Zones.Contains(zone_id); }

    public static bool IsV4VCAvailable(string zone_id) { return IsVideoAvailable(zone_id); }

    /// <summary>Plays the zone's video: OnV4VCResult (the zone's reward, 1 "credits"), OnVideoFinished, OnVideoFinishedWithInfo; with none available only the two finish callbacks, not shown.</summary>
    public static bool ShowV4VC(bool popup_result, string zone_id)
    {
        bool shown = IsVideoAvailable(zone_id);
        if (shown)
        {
            Played.Add(zone_id);
            if (OnV4VCResult != null) OnV4VCResult(true, "credits", 1);
        }
        if (OnVideoFinished != null) OnVideoFinished(shown);
        if (OnVideoFinishedWithInfo != null) OnVideoFinishedWithInfo(new AdColonyAd { shown = shown, zoneID = zone_id });
        return shown;
    }

    /// <summary>For tests: unconfigured, videos available, no handlers, nothing played.</summary>
    public static void ResetStandIn()
    {
        OnVideoFinished = null; OnVideoFinishedWithInfo = null; OnV4VCResult = null; OnAdAvailabilityChange = null;
        VideosAvailable = true;
        Zones.Clear();
        Played.Clear();
    }
}
