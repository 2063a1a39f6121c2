using UnityEngine;

/// <summary>
/// Scale tween of the dialogs: from the current scale to the one given, on the NGUI tween base
/// (method, onFinishAction).
/// </summary>
public class MTweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	public static MTweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		MTweenScale comp = UITweener.Begin<MTweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}
