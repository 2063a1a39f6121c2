// Stand-in for the AppsFlyer tracking SDK: records the calls it gets.
using System.Collections.Generic;

public static class AppsFlyer
{
    /// <summary>Every call, in order, as "method(argument)".</summary>
    public static readonly List<string> Calls = new List<string>();

    public static void setIsSandbox(bool isSandbox) { Calls.Add("setIsSandbox(" + isSandbox + ")"); }
    public static void setAppsFlyerKey(string key) { Calls.Add("setAppsFlyerKey(" + key + ")"); }
    public static void setAppID(string appleAppId) { Calls.Add("setAppID(" + appleAppId + ")"); }
    public static void setIsDebug(bool isDebug) { Calls.Add("setIsDebug(" + isDebug + ")"); }
    public static void trackAppLaunch() { Calls.Add("trackAppLaunch()"); }
}
