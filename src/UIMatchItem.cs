/*
 * Turns touch on one board piece into desk swaps. A press selects the piece, a press on an
 * adjacent piece swaps it with the selection, and a drag past 40 units swaps toward the drag
 * direction. The static selected field is shared by every piece, so only one piece is selected and
 * pulsing at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UI2DSprite),typeof(BoxCollider2D))]
public class UIMatchItem : MonoBehaviour 
{
	Vector2 dragDelta;
	public static UIMatchItem selected;
	public MatchItem item;
	bool touchProcess = true;
	
	void Start()
	{
		BoxCollider2D collider = GetComponent<BoxCollider2D>();
		// The 100-unit collider is a little smaller than the 112-unit cell spacing.
		collider.size = new Vector2(100,100);
	}
	
	void Update()
	{
	}
	
	public void OnPress(bool pressed)
	{
		if(!pressed)
			return;
		
		if(!MatchItem.CanMove || !UIMatchDesk.isGame)
			return;
		// Each press allows one drag swap, because OnDrag clears touchProcess after it swaps.
		touchProcess = true;
		dragDelta = Vector2.zero;		
		if(selected == null)
		{	
			SetSelection(this);
		}
	    else if(selected != this)
		{
			// A press on a non-adjacent piece moves the selection here instead of swapping.
			if(UIMatchDesk.current.CanSwap(selected.item, item))
			{
				UIMatchDesk.current.Swap(selected.item, item);
				selected.SkipSelection();
			}
			else
				SetSelection(this);
		}
	}
	
	public void OnDrag(Vector2 delta)
	{
		if(!MatchItem.CanMove || !UIMatchDesk.isGame)
			return;
		if(!touchProcess)
			return;
		
		dragDelta += delta;
		if(dragDelta.magnitude > 40)
		{
			touchProcess = false;
			Vector2 dir = Vector2.zero;
			// The larger drag axis wins, and equal axes leave dir at zero, so no swap happens. y
			// is negated to match board rows, which grow downward.
			dir.x = Mathf.Abs(dragDelta.x) > Mathf.Abs(dragDelta.y) ? dragDelta.x : 0;
			dir.y = Mathf.Abs(dragDelta.x) < Mathf.Abs(dragDelta.y) ? -dragDelta.y : 0;
			dir = dir.normalized;
			UIMatchDesk.current.SwapOnDirection(item, dir);
			SkipSelection();
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{		
	}
	
	void SetSelection(UIMatchItem selection)
	{
		if(selected != null && selected != selection)
			selected.SkipSelection();
		selected = selection;
		// Pulses between normal scale and 1.1 until SkipSelection destroys the tween.
		TweenScale ts = TweenScale.Begin(selection.gameObject, 0.5f, Vector3.one*1.1f);
		ts.style = UITweener.Style.PingPong;
	}
	
	public void SkipSelection()
	{
		selected = null;		
		TweenScale ts = gameObject.GetComponent<TweenScale>();
		DestroyObject(ts);
		transform.localScale = Vector3.one;
	}
}
