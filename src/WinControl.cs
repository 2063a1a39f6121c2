using UnityEngine;

/// <summary>
/// Shows the win of the last spin, or the free spins' total at their end; the double game changes
/// it through OnWinEvent.
/// </summary>
public class WinControl : MonoBehaviour 
{
	public UILabel winCountText;

	[System.NonSerialized]
	public float lastWin = 0;

	private void Awake()
	{
		EventAggregator.AddListener(ESlotEvent.SlotEventWin, OnWin);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowFreeSpinsWin, OnFreeSpinsWin);
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventWin, OnWin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowFreeSpinsWin, OnFreeSpinsWin);
	}

	/// <summary>
	/// The reply's player state is applied only now, so the balance changes once the reels have
	/// stopped.
	/// </summary>
	private void OnWin(EventMessage mes)
	{
		MessageSpinResult result = (MessageSpinResult)mes;
		OnWinEvent(result.total_win);
		if (result.playerState != null)
		{
			Player.UpdatePlayer(result.playerState.json);
		}
	}

	private void OnFreeSpinsWin(EventMessage mes)
	{
		MessageFreeSpinsResult result = (MessageFreeSpinsResult)mes;
		if (!result.hide_result)
			OnWinEvent(result.spinsWin);
	}

	private void OnSpin(EventMessage mes)
	{
		OnWinEvent(0);
	}

	/// <summary>
	/// A zero win clears the label.
	/// </summary>
	public void OnWinEvent(float amount)
	{
		lastWin = amount;
		winCountText.text = amount > 0 ? string.Format("{0:0.##}", amount) : string.Empty;
	}
}
