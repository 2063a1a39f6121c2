// Stand-in for the NGUI toolkit: UIRect, UIWidget and the widgets UILabel, UI2DSprite, UITexture.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: something with an alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>The vertices a widget filled in its last rebuild.</summary>
public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();
}

/// <summary>A drawable rectangle: color, depth, size and pivot. A changed widget rebuilds its geometry
/// through OnFill when its panel updates (LateUpdate).</summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	/// <summary>Enabled widgets, in enabling order; panels rebuild the changed ones.</summary>
	public static List<UIWidget> list = new List<UIWidget>();

	public readonly UIGeometry geometry = new UIGeometry();

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Pivot mPivot = Pivot.Center;
	UIPanel mPanel;
	bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; MarkAsChanged(); }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; MarkAsChanged(); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; MarkAsChanged(); }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); MarkAsChanged(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); MarkAsChanged(); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; MarkAsChanged(); }
	}

	/// <summary>The panel drawing this widget: set, or else the nearest UIPanel on this object or above.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
		set { mPanel = value; }
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		mChanged = true;
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}

	public void MarkAsChanged() { mChanged = true; }

	/// <summary>Rounds the position and resets the scale to unit size; subclasses size the widget to
	/// their content.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
		MarkAsChanged();
	}

	/// <summary>Adds this widget's vertices; four per quad.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}

	/// <summary>Refills the geometry if the widget changed; true when it did.</summary>
	public bool UpdateGeometry()
	{
		if (!mChanged) return false;
		mChanged = false;
		geometry.verts.Clear();
		geometry.uvs.Clear();
		geometry.cols.Clear();
		OnFill(geometry.verts, geometry.uvs, geometry.cols);
		return true;
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; MarkAsChanged(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; MarkAsChanged(); }
	}
}

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;
	[SerializeField] Vector4 mBorder = Vector4.zero;
	[SerializeField] float mFillAmount = 1f;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; MarkAsChanged(); }
	}

	/// <summary>Nine-slice border (left, bottom, right, top) in pixels.</summary>
	public Vector4 border
	{
		get { return mBorder; }
		set { mBorder = value; MarkAsChanged(); }
	}

	/// <summary>Drawn part of the sprite, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); }
	}

	/// <summary>Sizes the widget to the sprite's pixel rectangle.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		width = Mathf.RoundToInt(mSprite.rect.width);
		height = Mathf.RoundToInt(mSprite.rect.height);
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; MarkAsChanged(); }
	}

	/// <summary>Sizes the widget to the texture's pixels.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture == null) return;
		width = mTexture.width;
		height = mTexture.height;
	}
}
