using UnityEngine;

/// <summary>
/// Plays a sequence of sprites on a UI2DSprite in game time, looping or once. Stop goes back to
/// the first frame.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
	public UI2DSprite sprite;
	public Sprite[] frames = new Sprite[0];
	public float framesPerSecond = 20f;
	public bool loop = true;

	bool isPlaying = false;
	float playTime;

	void Awake()
	{
		if (sprite == null)
			sprite = GetComponent<UI2DSprite>();
	}

	public void Play()
	{
		isPlaying = true;
		playTime = 0f;
		SetFrame(0);
	}

	public void Stop()
	{
		isPlaying = false;
		SetFrame(0);
	}

	void Update()
	{
		if (!isPlaying || frames.Length == 0)
			return;

		playTime += Time.deltaTime;
		int frame = (int)(playTime * framesPerSecond);
		if (frame >= frames.Length)
		{
			if (loop)
			{
				frame %= frames.Length;
			}
			else
			{
				frame = frames.Length - 1;
				isPlaying = false;
			}
		}
		SetFrame(frame);
	}

	void SetFrame(int frame)
	{
		if (frames.Length > 0)
			sprite.sprite2D = frames[frame];
	}
}
