using UnityEngine;
using System;

/// <summary>
/// Tweens a plain number from 'from' to 'to' and hands each value to OnValueChange. BeginLabel
/// writes it into a label through a format, BeginFill into a sprite's fill amount.
/// </summary>
public class TweenValue : UITweener
{
	public float from;
	public float to;

	public Action<float> OnValueChange;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (OnValueChange != null)
			OnValueChange(from + (to - from) * factor);
	}

	public static TweenValue Begin(GameObject go, float duration, float from, float to)
	{
		TweenValue comp = UITweener.Begin<TweenValue>(go, duration);
		comp.from = from;
		comp.to = to;
		return comp;
	}

	public static TweenValue BeginLabel(UILabel label, float duration, float from, float to, string format)
	{
		TweenValue comp = Begin(label.gameObject, duration, from, to);
		comp.OnValueChange = v => label.text = string.Format(format, v);
		return comp;
	}

	public static TweenValue BeginFill(UI2DSprite sprite, float duration, float from, float to)
	{
		TweenValue comp = Begin(sprite.gameObject, duration, from, to);
		comp.OnValueChange = v => sprite.fillAmount = v;
		return comp;
	}
}
