/*
 * Serializable record for one lobby game entry: its ids and name, built-in and unlock flags,
 * bundle and cache addresses, a load-progress callback with its WWW loader, and the icon texture.
 */
using UnityEngine;
using System;

[Serializable]
public class LobbyGameItemInfo
{
    public int id;
    public int game_id;
    public string game_name = string.Empty;
    public bool isBuildIn;
    public bool isOtherGames;
    internal string bundleUrl = string.Empty;
    internal string url = string.Empty;
    internal int minLevel = 1;
    public bool isUnlocked = true;
    internal bool needToLoad = true;

    internal System.Action<float> loadDelegate;
    internal WWW loader;
    internal string loadUrl = string.Empty;
    internal string cacheUrl = string.Empty;
    internal JSON _json;

    public Texture2D gameIcon;
}
