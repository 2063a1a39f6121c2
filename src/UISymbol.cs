/*
 * Displays one reel symbol through a child SpriteRenderer and switches it between normal and
 * active display. SetActive starts the symbol's sprite animation and adds an optional frame
 * overlay and a text overlay for wild, bonus or scatter symbols. It then runs a timed coroutine
 * that returns the symbol to normal. A symbol activated with activeUntilSpin stays active after
 * that timer, until SetNormal(true) clears the flag. Sorting orders keep the symbol at -5 normally
 * and at -2 when active, with the frame overlay at -1 and the text at 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UISymbol : MonoBehaviour
{
	public SymbolInfo symbol;
	SpriteRenderer spriteSymbol;
	SpriteRenderer frameSprite;
	SpriteRenderer textSprite;
	bool isActive;
	bool activeUntilSpin;
	int normalDepth = -5;
	int activeDepth = -2;
    void Awake()
    {
        spriteSymbol = gameObject.AddChild<SpriteRenderer>();
    }

	/// <summary>
	/// Without resetState, a symbol held by activeUntilSpin stays as it is, which is why the timed
	/// coroutines cannot end such a highlight.
	/// </summary>
	public void SetNormal(bool resetState = false)
	{
        if(resetState)
            activeUntilSpin = false;
        if(activeUntilSpin)
            return;
        
		isActive = false;
		// The pivot is copied from the normal sprite (in pixels, so divided by its size) so that
		// swapping sprites does not shift the symbol.
		RectTransform rectTransform = spriteSymbol.GetComponent<RectTransform>();
		if (rectTransform != null)
			rectTransform.pivot = new Vector2(symbol.normalSprite.pivot.x / symbol.normalSprite.rect.width, symbol.normalSprite.pivot.y / symbol.normalSprite.rect.height);
		if(spriteSymbol.sprite != symbol.normalSprite)
		{
			spriteSymbol.sprite = symbol.normalSprite;
		}
		if(spriteSymbol.sortingOrder != normalDepth)
		{
			spriteSymbol.sortingOrder = normalDepth;
		}
		// Ends any active sprite animation and hides the overlays, so the symbol shows its static
		// normal sprite.
		SpriteVideoCache.StopAnimate(symbol.activeAnimationType, spriteSymbol);
		if(frameSprite != null)
		{
			frameSprite.gameObject.SetActive(false);
		}
		if(textSprite != null)
		{
			textSprite.gameObject.SetActive(false);
		}
	}

	public void SetActive(float time, Color color, bool _activeUntilSpin = false, EAnimationType activeFrame = EAnimationType.frame1)
	{
        // The flag is only set here; passing false never clears an earlier true.
        if(_activeUntilSpin)
            activeUntilSpin = true;
        // A repeat call for a symbol that is already held active does nothing, so its running
        // animation is not restarted.
        if(activeUntilSpin && isActive)
            return;
        
		if (symbol.activeAnimationType != EAnimationType.none) 
		{
			SpriteVideoCache.AnimateImage (symbol.activeAnimationType, spriteSymbol);
		}

		if(activeFrame != EAnimationType.none)
		{
			if(frameSprite == null)
				frameSprite = gameObject.AddChild<SpriteRenderer>();
			frameSprite.sortingOrder = activeDepth + 1;
			SpriteVideoCache.AnimateImage (activeFrame, frameSprite);
			frameSprite.gameObject.SetActive(true);
		}
		EAnimationType textAnimationType = EAnimationType.none;
		Vector2 positionOffset = Vector2.zero;
		switch(symbol.activeAnimationType)
		{
			case EAnimationType.wild:
				textAnimationType = EAnimationType.wild_text;
				positionOffset = SlotGame.current.resourcesPack.wildTextPosition;
				break;
			case EAnimationType.bonus:
				textAnimationType = EAnimationType.bonus_text;
				positionOffset = SlotGame.current.resourcesPack.bonusTextPosition;
				break;
			case EAnimationType.scatter:
				textAnimationType = EAnimationType.scatter_text;
				positionOffset = SlotGame.current.resourcesPack.scatterTextPosition;
				break;
		}
		if(textAnimationType != EAnimationType.none)
		{
			if(textSprite == null)
				textSprite = gameObject.AddChild<SpriteRenderer>();
			textSprite.sortingOrder = activeDepth + 2;
			textSprite.transform.localPosition = positionOffset;
			SpriteVideoCache.AnimateImage (textAnimationType, textSprite);
			textSprite.gameObject.SetActive(true);
		}
		spriteSymbol.sortingOrder = activeDepth;
		// Coroutines started by name can be stopped by name, so a new highlight replaces the
		// previous timer instead of two timers racing to call SetNormal.
		StopCoroutine("ActiveAnimation");

		FrameInfo curActiveFrame = null;
		if (symbol.activeFrameId >= 0)
			curActiveFrame = SlotGame.current.GetFrameInfo(symbol.activeFrameId);
			
		// A time of zero or less falls back to the symbol's own activeTime.
		AnimInfo info = new AnimInfo(
			(time > 0f) ? time : symbol.activeTime,
			color,
			curActiveFrame
		);
		StartCoroutine("ActiveAnimation", info);
	}

	class AnimInfo
	{
		public float time;
		public Color color;
		public FrameInfo frameInfo;
		public AnimInfo(float _time, Color _color, FrameInfo _frameInfo) {
			time = _time; color = _color; frameInfo = _frameInfo;
		}
	}
	IEnumerator ActiveAnimation(AnimInfo info)
	{
		isActive = true;
		SetState (symbol.activeSprite);
		SetFrame (info.frameInfo, info.color);
		yield return new WaitForSeconds(info.time);
		SetNormal();
	}

	public void SetExtraActive(float time, Color color)
	{
		// Unlike ActiveAnimation, this path never sets isActive, so the sticky early return in
		// SetActive does not see it.
		StopCoroutine("ExtraActiveAnimation");
		SetNormal();
		FrameInfo curActiveFrame = null;
		if(symbol.activeFrameId >= 0)
			curActiveFrame = SlotGame.current.GetFrameInfo(symbol.activeFrameId);
		AnimInfo info = new AnimInfo(
			(time > 0f) ? time : symbol.activeTime,
			color,
			curActiveFrame
		);
		StartCoroutine("ExtraActiveAnimation", info);
	}
	IEnumerator ExtraActiveAnimation(AnimInfo info)
	{
		SetState (symbol.activeSprite);
		SetFrame(info.frameInfo, info.color);
		yield return new WaitForSeconds(info.time);
		SetNormal();
	}

	void SetState(Sprite spr)
	{
	}

	void SetFrame(FrameInfo frameInfo, Color _color)
	{
	}

	void SetSpriteFrame(ref SpriteRenderer spriteRenderer, Sprite spr, RuntimeAnimatorController anim, int depth, Color color)
	{
	}
	public void MoveToPosition(Vector3 targetPosition, System.Action onFinish, float time)
	{
		TweenPosition tp = TweenPosition.Begin(this.gameObject, time, targetPosition);
		// onFinish runs when the position tween completes.
		tp.onFinishAction = onFinish;
	}
}
