/// <summary>
/// Counts down to the next spin of the daily wheel; at zero raises SlotEventDailyBonusTimerFinished.
/// </summary>
public class TimerDailyBonus : TimerBase<TimerDailyBonus>
{
	protected override ESlotEvent finishedEvent
	{
		get { return ESlotEvent.SlotEventDailyBonusTimerFinished; }
	}
}
