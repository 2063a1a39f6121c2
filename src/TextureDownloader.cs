using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Downloads images through WWW on its own object, made on first use and kept across scenes.
/// With cache set the bytes also go to GameCache. A failed download calls nothing back.
/// </summary>
public class TextureDownloader : MonoBehaviour
{
	public static TextureDownloader current;

	void Awake()
	{
		current = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void Load(string url, Action<Texture2D> callback, bool cache)
	{
		if (current == null)
			new GameObject("TextureDownloader").AddComponent<TextureDownloader>();
		current.StartCoroutine(current.Download(url, callback, cache));
	}

	IEnumerator Download(string url, Action<Texture2D> callback, bool cache)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			if (cache)
				GameCache.Save(url, www.bytes);
			callback(www.texture);
		}
		www.Dispose();
	}
}
