using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the sprite sequences per animation type and plays them, looping, on the renderers they
/// are started on.
/// </summary>
public class SpriteVideoCache : MonoBehaviour
{
	public static SpriteVideoCache current;
	public List<SpriteVideoData> animations = new List<SpriteVideoData>();
	public float frameRate = 25f;

	private Dictionary<SpriteRenderer, Playing> playing = new Dictionary<SpriteRenderer, Playing>();

	class Playing
	{
		public SpriteVideoData data;
		public float startTime;
	}

	private void Awake()
	{
		current = this;
	}

	/// <summary>
	/// Replaces whatever the renderer played; a type without a sequence leaves the renderer as it is.
	/// </summary>
	public static void AnimateImage(EAnimationType type, SpriteRenderer renderer)
	{
		current.playing.Remove(renderer);
		SpriteVideoData data = current.animations.Find(item => item.animationType == type);
		if (data == null || data.spriteList.Count == 0)
			return;
		renderer.sprite = data.spriteList[0];
		current.playing.Add(renderer, new Playing() { data = data, startTime = Time.time });
	}

	/// <summary>
	/// Stops by renderer, whatever type it plays, and leaves its current sprite in place.
	/// </summary>
	public static void StopAnimate(EAnimationType type, SpriteRenderer renderer)
	{
		current.playing.Remove(renderer);
	}

	private void Update()
	{
		foreach (SpriteRenderer renderer in new List<SpriteRenderer>(playing.Keys))
		{
			// Renderers destroyed with their symbols drop out.
			if (renderer == null)
			{
				playing.Remove(renderer);
				continue;
			}
			Playing item = playing[renderer];
			int frame = (int)((Time.time - item.startTime) * frameRate) % item.data.spriteList.Count;
			renderer.sprite = item.data.spriteList[frame];
		}
	}
}
