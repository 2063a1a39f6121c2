/// <summary>
/// Counts down to the next timed bonus; at zero raises SlotEventBonusTimerFinished.
/// </summary>
public class TimerBonus : TimerBase<TimerBonus>
{
	protected override ESlotEvent finishedEvent
	{
		get { return ESlotEvent.SlotEventBonusTimerFinished; }
	}
}
