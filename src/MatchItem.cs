/*
 * Pairs a match-3 item with its NGUI sprite and animates it with tweens. Each move, return or
 * removal adds the item to the static movedItems list, and the finishing tween removes it, so
 * CanMove is true only while nothing animates.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchItem {

	public UIMatchItem uiitem;

	public int id;
	public EMatch3ItemType itemType;
	public static List<MatchItem> movedItems = new List<MatchItem>();
	public static bool CanMove
	{
		get
		{
			return movedItems.Count == 0;
		}
	}

	public MatchItem(GeneratedItem gi, Vector2 pos, Transform parent)
	{
		id = gi.id;
		itemType = gi.type;
		GenerateUIItem(pos, parent, gi.sprite);
	}

	public void GenerateUIItem(Vector2 pos, Transform parent, Sprite sprite)
	{
		uiitem = NGUITools.AddChild<UIMatchItem>(parent.gameObject);
		uiitem.transform.localScale = Vector3.one;
		uiitem.item = this;
		UI2DSprite sp = uiitem.gameObject.GetComponent<UI2DSprite>();
		sp.sprite2D = sprite;
		sp.depth = 2;
		uiitem.transform.localPosition = pos;
	}

	public void MoveToPosition(Vector2 pos, float time = 0.4f)
	{
		AddToMoveList ();
		TweenPosition t = TweenPosition.Begin(uiitem.gameObject, time, pos);
		t.onFinishAction = SkipSelection;
	}
	Vector2 returnPosition;
	/// <summary>
	/// Starts no tween of its own; it hooks the TweenPosition already on the item, so it must
	/// follow MoveToPosition, and it then slides back in 0.2 s.
	/// </summary>
	public void ReturnToPosition(Vector2 pos, float time = 0.4f)
	{
		AddToMoveList ();
		returnPosition = pos;
		TweenPosition t = uiitem.gameObject.GetComponent<TweenPosition>();
		t.onFinishAction = WaitAndReturn;
	}

	void WaitAndReturn()
	{
		AddToMoveList();
		TweenPosition tt = TweenPosition.Begin(uiitem.gameObject, 0.2f,returnPosition);
		tt.onFinishAction = OnEndTween;
		uiitem.SkipSelection();
	}

	public Position GetMatrixPosition()
	{
		// Cells are 112 units with y growing downward: local (230, -120) maps to cell (2, 1).
		return new Position()
			{
				x = Mathf.FloorToInt(uiitem.transform.localPosition.x / 112),
				y = Mathf.FloorToInt((-uiitem.transform.localPosition.y) / 112)
			};
	}
	public bool isCenterScore = false;

	public void RemoveItem(float time = 0.2f)
	{
		AddToMoveList();
		TweenScale t = TweenScale.Begin(uiitem.gameObject, time, Vector2.zero);
		t.onFinishAction = OnEndScaleOut;
	}

	/// <summary>
	/// Guarded so that an item is listed at most once.
	/// </summary>
	public void AddToMoveList()
	{
		if(!movedItems.Contains(this))
			movedItems.Add(this);
	}

	public void OnEndTween()
	{
		if(movedItems.Contains(this)) 
			movedItems.Remove(this);
	}

	void SkipSelection()
	{
		uiitem.SkipSelection();
		OnEndTween();
	}

	void OnEndScaleOut()
	{
		Position pos = GetMatrixPosition();
		// Any failure clearing the matrix cell is swallowed, so OnEndTween and the Destroy still
		// run.
		try{
		UIMatchDesk.current.matrix[pos.x, pos.y] = null;
		}catch(System.Exception)
		{
		}
		OnEndTween();
		UnityEngine.Object.Destroy(uiitem.gameObject);
	}

	void OnDestroy()
	{
		OnEndTween();
	}
}
