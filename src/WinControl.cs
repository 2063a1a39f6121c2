using UnityEngine;

/// <summary>
/// Shows the win of the last spin; the double game changes it through OnWinEvent.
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
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventWin, OnWin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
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
