// Stand-in for the Facebook SDK for Unity (6.x API): init, login with kept permissions, logout, Graph API calls.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

public enum HttpMethod { POST }

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public class ApiCall { public HttpMethod Method; public Dictionary<string, string> FormData; }

    /// <summary>Every FB.API call, in order (for tests).</summary>
    public static readonly List<ApiCall> ApiCalls = new List<ApiCall>();
    /// <summary>Permissions granted by the logins since the last logout.</summary>
    public static readonly List<string> Permissions = new List<string>();

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string AccessToken { get; private set; } = "";
    public static string UserId { get; private set; } = "";
    static int logins;

    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
    {
        if (!IsInitialized)
        {
            if (callback != null) callback(new FBResult(null, "FB.Login called before FB.Init"));
            return;
        }
        foreach (var p in (scope ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries))
            if (!Permissions.Contains(p)) Permissions.Add(p);
        IsLoggedIn = true;
        // The user id and the token below are fixed values in this stub, unlike the real SDK,
        // whose login yields the signed-in user's own id and a token issued by Facebook.
        UserId = "fb-user-1";
        AccessToken = "fb-token-" + (++logins);
        var text = JsonSerializer.Serialize(new Dictionary<string, object> {
            { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken },
            { "granted_permissions", Permissions } });
        if (callback != null) callback(new FBResult(text));
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        AccessToken = "";
        UserId = "";
        Permissions.Clear();
    }

    /// <summary>
    /// This stub sends no request to the Graph API: it records the call and answers at once with an
    /// id built from the user id and call count, or a permission list.
    /// </summary>
    public static void API(string query, HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        ApiCalls.Add(new ApiCall { Method = method, FormData = formData });
        FBResult result;
        if (!IsLoggedIn)
            result = new FBResult(null, "An active access token must be used to query information about the current user.");
        else if (query.StartsWith("me/permissions"))
        {
            var asked = query.Substring(query.IndexOf("permissions") + "permissions".Length).Trim('/');
            var data = new List<Dictionary<string, string>>();
            foreach (var p in Permissions)
                if (asked == p) data.Add(new Dictionary<string, string> { { "permission", p }, { "status", "granted" } });
            result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "data", data } }));
        }
        else
            result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", UserId + "_" + ApiCalls.Count } }));
        if (callback != null) callback(result);
    }

    /// <summary>For tests: back to a fresh, uninitialised SDK.</summary>
    public static void ResetStandIn()
    {
        Logout();
        IsInitialized = false;
        ApiCalls.Clear();
        logins = 0;
    }
}
