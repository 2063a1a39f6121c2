/// <summary>
/// One entry of EventAggregator's queue: the event, its message and the seconds the queue waits
/// after calling it.
/// </summary>
public class EventInQueue {
	public ESlotEvent eventType;
	public EventMessage message;
	public float time;
}
