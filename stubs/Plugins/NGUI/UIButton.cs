// Stand-in for the NGUI toolkit: UIButtonColor, UIButton, UIToggle and UIPopupList.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of NGUI's buttons; enabled state is the behaviour's enabled flag.</summary>
public class UIButtonColor : MonoBehaviour
{
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}
}

/// <summary>Runs onClick on OnClick (sent by the UI camera) while enabled. Enabling state lives in the
/// object's colliders when it has any (a disabled collider also stops the camera's hits), else in the
/// behaviour's enabled flag.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			Collider2D col2d = GetComponent<Collider2D>();
			if (col == null && col2d == null) return true;
			return (col != null && col.enabled) || (col2d != null && col2d.enabled);
		}
		set
		{
			Collider col = GetComponent<Collider>();
			Collider2D col2d = GetComponent<Collider2D>();
			if (col != null) col.enabled = value;
			if (col2d != null) col2d.enabled = value;
			if (col == null && col2d == null) enabled = value;
		}
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>A checkbox. Before Start, value writes startsActive; Start applies startsActive and runs
/// onChange. Each later change of value runs onChange. A click flips it.</summary>
public class UIToggle : MonoBehaviour
{
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else Set(value);
		}
	}

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}
}

/// <summary>A drop-down of strings; setting a different value runs onChange.</summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			EventDelegate.Execute(onChange);
		}
	}
}
