using UnityEngine;

/// <summary>
/// Spin button: a click spins, once the reels may stop a click stops them, and in auto mode it
/// chains the chosen number of spins.
/// </summary>
public class UISpinButton : MonoBehaviour 
{
	public static UISpinButton current;
	public UIButton button;
	public UI2DSprite icon;
	public Sprite spinSprite;
	public Sprite stopSprite;
	public UILabel autoSpinCount;

	[System.NonSerialized]
	public bool locked = false;
	private bool canStop = false;
	// Spins left in auto mode, the running one included.
	private int autoSpins = 0;

	public bool IsAutoMode
	{
		get { return autoSpins > 0; }
	}

	private void Awake()
	{
		current = this;
		EventAggregator.AddListener(ESlotEvent.SlotEventCanSpin, OnCanSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventCanStop, OnCanStop);
		EventAggregator.AddListener(ESlotEvent.SlotEventLockSpinButton, OnLockSpinButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventStopAutoSpin, OnStopAutoSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
	}

	private void Start()
	{
		Refresh();
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventCanSpin, OnCanSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventCanStop, OnCanStop);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockSpinButton, OnLockSpinButton);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStopAutoSpin, OnStopAutoSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
	}

	/// <summary>
	/// In auto mode a click only ends auto mode; the spin already queued still runs.
	/// </summary>
	public void OnClick()
	{
		if (IsAutoMode)
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopAutoSpin, null);
			return;
		}
		if (locked)
		{
			return;
		}
		if (canStop)
		{
			canStop = false;
			SetLocked(true);
			// Any message tells SlotGame the stop button was used.
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, new EventMessage());
			return;
		}
		Spin();
	}

	public void StartAutoSpin(int count)
	{
		autoSpins = count;
		Refresh();
		// While a spin runs, the next one is chained when its reels stop.
		if (!locked)
		{
			Spin();
		}
	}

	private void Spin()
	{
		// Ends the win-combination loop of the last spin before the reels move again.
		EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
		EventAggregator.CallEvent(ESlotEvent.SlotEventSpinClick, null);
		if (!SlotGame.current.CanSpin())
		{
			OnStopAutoSpin(null);
			return;
		}
		SetLocked(true);
		EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons, null);
		MessageSpin mes = new MessageSpin();
		mes.reels = SlotGame.current.GetReelsForSpin();
		EventAggregator.CallEvent(ESlotEvent.SlotEventSpin, mes);
	}

	private void OnCanSpin(EventMessage mes)
	{
		canStop = false;
		SetLocked(false);
	}

	private void OnCanStop(EventMessage mes)
	{
		if (SlotGame.CurrentSpinMode.canStop)
		{
			canStop = true;
			SetLocked(false);
		}
	}

	private void OnLockSpinButton(EventMessage mes)
	{
		SetLocked(true);
	}

	private void OnStopAutoSpin(EventMessage mes)
	{
		autoSpins = 0;
		Refresh();
	}

	/// <summary>
	/// Stopped reels end the stop offer; the button waits for SlotEventCanSpin. Counted before
	/// SlotGame fills the queue, so the last auto spin chains no further spin.
	/// </summary>
	private void OnAllReelsStop(EventMessage mes)
	{
		canStop = false;
		if (IsAutoMode)
		{
			autoSpins--;
		}
		SetLocked(true);
	}

	private void SetLocked(bool value)
	{
		locked = value;
		Refresh();
	}

	/// <summary>
	/// Stays clickable in auto mode so a click can end it.
	/// </summary>
	private void Refresh()
	{
		button.isEnabled = !locked || IsAutoMode;
		icon.sprite2D = canStop ? stopSprite : spinSprite;
		autoSpinCount.text = IsAutoMode ? autoSpins.ToString() : string.Empty;
	}
}
