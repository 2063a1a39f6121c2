// Stand-in for the AppsFlyer tracking SDK: it records the calls that the real SDK reports to
// AppsFlyer's servers, so a host can read what was tracked.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> Calls = new List<string>();

    public static void setIsSandbox(bool isSandbox) { Calls.Add("setIsSandbox(" + isSandbox + ")"); }
    public static void setAppsFlyerKey(string key) { Calls.Add("setAppsFlyerKey(" + key + ")"); }
    public static void setAppID(string appleAppId) { Calls.Add("setAppID(" + appleAppId + ")"); }
    public static void setIsDebug(bool isDebug) { Calls.Add("setIsDebug(" + isDebug + ")"); }
    public static void trackAppLaunch() { Calls.Add("trackAppLaunch()"); }
}
