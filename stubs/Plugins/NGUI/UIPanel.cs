// Stand-in for the NGUI toolkit: UIPanel, UIRoot, UIScrollView and SpringPanel.
using UnityEngine;

/// <summary>Draws the widgets below it: alpha, depth (draw order between panels) and clip offset.
/// Its LateUpdate rebuilds the changed widgets it owns.</summary>
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Shift of the clipped area; a scroll moves the transform one way and this the other.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	void LateUpdate()
	{
		foreach (UIWidget w in UIWidget.list.ToArray())
		{
			if (w == null) UIWidget.list.Remove(w);
			else if (w.panel == this) w.UpdateGeometry();
		}
	}
}

/// <summary>Top of a UI hierarchy.</summary>
public class UIRoot : MonoBehaviour
{
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}
}

/// <summary>Springs its panel's local position toward target each frame (game time), shifting the clip
/// offset by the opposite amount; disables itself on arrival.</summary>
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	UIPanel mPanel;

	void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		float delta = Mathf.Min(Time.deltaTime, 1f);
		// NGUI's spring: per millisecond the position covers 0.001 * strength of the remaining distance.
		float t = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), Mathf.Round(delta * 1000f));
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, t);
		bool arrived = (after - target).sqrMagnitude < 0.01f;
		if (arrived) after = target;
		transform.localPosition = after;
		if (mPanel != null)
		{
			Vector2 cr = mPanel.clipOffset;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			mPanel.clipOffset = cr;
		}
		if (arrived) enabled = false;
	}
}
