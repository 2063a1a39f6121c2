/*
 * Controls a side panel that slides between a hidden and a visible x position and shows the coin
 * counter. The open button toggles it, and inProcess ignores further clicks until the slide tween
 * reports it has finished. A highlight-coin event copies the winning symbol's sprite onto this
 * panel and runs a timed sequence: show the panel, fly the coin to the skull image, update the
 * counter, hide the panel, then fire QueueEventResume. While that sequence runs, canCloseByButton
 * stops Hide from closing the panel.
 */
using UnityEngine;
using System.Collections;


public class GamePanelController : MonoBehaviour
{
	public static GamePanelController current;
	public UI2DSprite skulImage;
	public UILabel skulCounter;
	public GameObject panel;
	private bool isVisible = false;
	private bool inProcess = false;
	public UIButton openButton;
	public GameObject closeButton;
	private Vector2 visiblePosition = new Vector2(-330f,26f);
	private Vector2 hidePosition = new Vector2(-624f,26f);
	private bool canCloseByButton = true;
	void Awake()
	{
		current = this;
		this.closeButton.SetActive(false);
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, OnLockButtons);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, OnUnlockButtons);
		EventAggregator.AddListener(ESlotEvent.SlotEventHighlightCoin, OnReceiveNewCoin);
	}
	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, OnLockButtons);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, OnUnlockButtons);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightCoin, OnReceiveNewCoin);
	}
	void OnLockButtons(EventMessage mes)
	{
		this.openButton.isEnabled = false;
	}
	void OnUnlockButtons(EventMessage mes)
	{
		this.openButton.isEnabled = true;
	}
	public void OnOpenButtonClick()
	{
		// The counter is refreshed even when the click is ignored because a slide is still
		// running.
		this.UpdateCounter();
		if(this.inProcess)
			return;
		if(this.isVisible)
		{
			Hide();
		}
		else 
		{
			Show ();
		}
		this.inProcess = true;
	}
	void Show()
	{
		this.closeButton.SetActive(true);
		TweenPosition tp = TweenPosition.Begin(this.panel, 0.5f, this.visiblePosition);
		tp.onFinishAction = OnFinishVisibleProcess;
		tp.method = UITweener.Method.EaseOut;
		this.isVisible = true;
	}
	void Hide()
	{
		// A coin animation in progress keeps the panel open; the sequence calls Hide itself once
		// it clears the flag.
		if(!this.canCloseByButton)
			return;
		this.closeButton.SetActive(false);
		TweenPosition tp = TweenPosition.Begin(this.panel, 0.5f, this.hidePosition);
		tp.onFinishAction = OnFinishVisibleProcess;
		tp.method = UITweener.Method.EaseIn;
		this.isVisible = false;
	}
	void OnFinishVisibleProcess()
	{
		this.inProcess = false;
	}
	public void UpdateCounter()
	{
		// With 3 coins the label reads "3 / 10".
		this.skulCounter.text = SlotGame.current.coins+ " / 10";
	}
	void OnReceiveNewCoin(EventMessage mes)
	{
		MessageHighlightCoin msg = (MessageHighlightCoin)mes;
		UISymbol symb = SlotGame.current.GetSymbolOnReel(msg.reel_id, msg.pos_on_reel);
		// The coin copy starts at the symbol's world position and gets the symbol's normal sprite
		// at its native size.
		GameObject coin = new GameObject("COIN", new System.Type[]{typeof(UI2DSprite)});
		coin.transform.SetParent(this.transform);
		coin.transform.position = symb.transform.position;
		coin.transform.localScale = Vector2.one;
		coin.GetComponent<UI2DSprite>().sprite2D = symb.symbol.normalSprite;
		coin.GetComponent<UI2DSprite>().MakePixelPerfect();
		TweenPosition.Begin(coin, 0.5f, Vector3.zero);
		StartCoroutine(AnimateCoin(coin));
	}
	IEnumerator AnimateCoin(GameObject go)
	{
		this.canCloseByButton = false;
		yield return new WaitForSeconds(0.5f);
		this.Show();
		yield return new WaitForSeconds(1f);
		go.GetComponent<UI2DSprite>().depth = 10;
		// The skull's world position is converted into this object's local space for the tween
		// target.
		TweenPosition.Begin(go, 0.5f, this.transform.InverseTransformPoint(this.skulImage.transform.position));
		yield return new WaitForSeconds(0.5f);
		this.UpdateCounter();
		Destroy(go);
		this.canCloseByButton = true;
		this.Hide();
		yield return new WaitForSeconds(0.5f);
		// The final wait lets the hide slide finish before the queued flow resumes.
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}
}
