using UnityEngine;
using System.IO;

/// <summary>
/// Files kept in Application.temporaryCachePath, named after the last part of their URL without
/// the query: the name GameInfo.cacheUrl gives a bundle.
/// </summary>
public class GameCache
{
	public static string GetPath(string url)
	{
		return Application.temporaryCachePath + "/" + Path.GetFileName(url.Split('?')[0]);
	}

	public static bool isCached(string url)
	{
		return File.Exists(GetPath(url));
	}

	public static Texture2D LoadTexture(string url)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(GetPath(url)));
		return texture;
	}

	public static void Save(string url, byte[] bytes)
	{
		Directory.CreateDirectory(Application.temporaryCachePath);
		File.WriteAllBytes(GetPath(url), bytes);
	}
}
