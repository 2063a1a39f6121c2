/*
 * A prize slot that shows a win amount and catches coins: an entering CoinObject becomes the
 * shared currentCoin, is stopped, and OnPrizeSelect reports this slot.
 */
using System;
using UnityEngine;

public class PrizeSlotObject : MonoBehaviour {

	public static Action<PrizeSlotObject> OnPrizeSelect;

	UI2DSprite hatImage;
	public UILabel text;

	public static CoinObject currentCoin;

	public int winCoin;

	void Awake()
	{
		hatImage = GetComponentInChildren<UI2DSprite>();
		if(text == null) text = GetComponentInChildren<UILabel>();
		if(hatImage != null) hatImage.enabled = false;
	}

	public void SetPrize(int count, int stage)
	{
		winCoin = count;
		// Stages above 1 show a multiplier such as x3; the hat shows only for a zero prize in
		// stage 3.
		text.text =(stage > 1 ? "x" : string.Empty) + winCoin.ToString();
		hatImage.enabled = (stage == 3 && count == 0);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		CoinObject coin = other.GetComponent<CoinObject>();
		if(coin != null)
		{
			PrizeSlotObject.currentCoin = coin;
			coin.Stop();
			if(OnPrizeSelect != null)
				OnPrizeSelect(this);
		}
	}

	public void ShowPrize ()
	{
		TweenAlpha.Begin(currentCoin.gameObject, 1f,0);
	}

}
