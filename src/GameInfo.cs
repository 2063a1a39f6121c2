/*
 * Describes one game read from a JSON object and builds the addresses of its asset bundle; loadUrl
 * always points at the current game server, while cacheUrl picks a local or remote address from
 * the built_in flag and the running platform.
 */
using System.IO;
using UnityEngine;


public class GameInfo
{
    public int id;
    public string name;
    public int game_id;
    public string bundle_url;
    /// <summary>
    /// Not read from JSON, so it stays false unless set elsewhere.
    /// </summary>
    public bool built_in;
    public bool unlocked;

    public GameInfo(JSON json)
    {
        id = json.ToInt("id");
        name = json.ToString("name");
        game_id = json.ToInt("game_id");
        bundle_url = json.ToString("bundle_url");
        unlocked = json.ToBoolean("unlocked");
    }

    public string loadUrl
    {
        get
        {
            return GameServer.current.domain + bundle_url;
        }
    }

    public string cacheUrl
    {
        get
        {
            if (built_in)
            {
                return (Application.isEditor ? "file://" : string.Empty) + Path.Combine(Application.streamingAssetsPath, "game" + game_id);
            }
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                        // Only the file name of bundle_url is kept, with any query string dropped:
                        // "bundles/slot.unity3d?v=2" becomes "slot.unity3d" under the temporary
                        // cache folder.
                        return "file:///" + Application.temporaryCachePath + "/" + Path.GetFileName(bundle_url.Split('?')[0]);
                    
                case RuntimePlatform.Android:
                    return "file://" + Application.temporaryCachePath + "/" + Path.GetFileName(bundle_url.Split('?')[0]);
                default:
                    // Other platforms use the remote address, the same as loadUrl.
                    return GameServer.current.domain + bundle_url;
            }
        }
    }
}
