/*
 * The plus and minus buttons first broadcast a bet-click event and a skip-win-animation event,
 * then ask the game to change the bet. The label follows SlotGame.OnBetChange while the listeners
 * are registered.
 */
using UnityEngine;


public class BetControl : GameBaseControl 
{

    public UILabel betCountText;

    public void OnClickPlus()
    {
		EventAggregator.CallEvent(ESlotEvent.SlotEventBetClick, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
        SlotGame.current.IncrementBet();
    }

    public void OnClickMinus()
    {
		EventAggregator.CallEvent(ESlotEvent.SlotEventBetClick, null);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
        SlotGame.current.DecrementBet();
    }

    private void OnBetCountChange(float count)
    {
        // Shows at most two decimals and drops trailing zeros, so 1.5 shows "1.5" and 2 shows "2".
        this.betCountText.text = string.Format("{0:0.##}", count);
    }

	public override void RegisterListeners()
	{
		SlotGame.OnBetChange += OnBetCountChange;
    }
	public override void UnregisterListeners()
	{
		SlotGame.OnBetChange -= OnBetCountChange;
	}
}
