using UnityEngine;

/// <summary>
/// One of the 19 places on the lobby ring. It sits on the ring at its angle (180 is the front)
/// and carries an item while it is within 3.5 spacings of the front, so seven holders carry one.
/// A holder that turns into that range takes the item after or before its neighbour's; one that
/// turns out of it hides its item.
/// </summary>
public class LobbyGameItemHolder : MonoBehaviour
{
	const float visibleRange = 3.5f * 360f / 19;

	public float m_currentAngle;
	public LobbyGameItemHolder prevHolder;
	public LobbyGameItemHolder nextHolder;
	public LobbyGameItem item;

	bool isVisible;

	/// <summary>
	/// Kept above -180 and up to 180, so the front is 180.
	/// </summary>
	public float currentAngle
	{
		get { return m_currentAngle; }
		set { m_currentAngle = 180f - Mathf.Repeat(180f - value, 360f); }
	}

	public static LobbyGameItemHolder Create(Transform parent)
	{
		GameObject go = new GameObject("LobbyGameItemHolder");
		go.transform.SetParent(parent, false);
		return go.AddComponent<LobbyGameItemHolder>();
	}

	/// <summary>
	/// Puts the item on this holder (taking it from the holder that had it); null hides the
	/// current one.
	/// </summary>
	public void SetItem(LobbyGameItem newItem)
	{
		if (item != null && item.holder == this)
		{
			item.holder = null;
			item.gameObject.SetActive(false);
		}
		item = newItem;
		if (item == null)
			return;

		if (item.holder != null && item.holder != this)
			item.holder.item = null;
		item.holder = this;
		item.transform.SetParent(transform, false);
		item.transform.localPosition = Vector3.zero;
		item.gameObject.SetActive(true);
	}

	/// <summary>
	/// Places the holder on the ring round (x, 0, z) with radius r, stretched sideways by r_coeff,
	/// turned to face the front, and takes or drops an item as it enters or leaves the front range.
	/// </summary>
	public void UpdateItemPosition(float x, float z, float r, float r_coeff)
	{
		bool visible = 180f - Mathf.Abs(m_currentAngle) <= visibleRange;
		if (visible && !isVisible)
		{
			if (nextHolder != null && nextHolder.item != null)
				SetItem(LobbyGameSelector.GetPrevItem(nextHolder.item));
			else if (prevHolder != null && prevHolder.item != null)
				SetItem(LobbyGameSelector.GetNextItem(prevHolder.item));
		}
		else if (!visible && isVisible)
		{
			SetItem(null);
		}
		isVisible = visible;

		float rad = m_currentAngle * Mathf.Deg2Rad;
		transform.localPosition = new Vector3(x + Mathf.Sin(rad) * r * r_coeff, 0f, z + Mathf.Cos(rad) * r);
		transform.localEulerAngles = new Vector3(0f, m_currentAngle - 180f, 0f);
	}
}
