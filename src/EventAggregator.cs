using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Singleton hub. It broadcasts events to listeners and plays a queue of events in order, waiting
/// each entry's time between them.
/// </summary>
public class EventAggregator : MonoBehaviour {

	public static EventAggregator current;

	//Init singltone on game start
	public static void InitEventAggregator() {
		// DontDestroyOnLoad keeps the hub and its listeners across scene loads.
		GameObject eventObject = new GameObject("EventAggregator");
		current = eventObject.AddComponent<EventAggregator>();
		DontDestroyOnLoad(eventObject);
	}

	int current_event_index = 0;
	public bool queueIsRuning = false;
	public bool queueIsPaused = false;
	[Space(10)]
	public bool showQueque = false;
	List<EventInQueue> queueEvents = new List<EventInQueue>();
	
	#region LISTENERS
	
	Dictionary<ESlotEvent, Action<EventMessage>> listeners = new Dictionary<ESlotEvent, Action<EventMessage>>();
	
	/// <summary>
	/// Registers a new Listener for the Event. Once this happens the Listener will receive the message as soon as the Event occurs.
	/// </summary>
	/// <param name="eventType">Event type.</param>
	/// <param name="listener">Event Handler.</param>
	public static void AddListener(ESlotEvent eventType, Action<EventMessage> listener) {
		// Calls made before InitEventAggregator are ignored.
		if(current == null) return;
		// += on the indexer needs the key to exist. Awake seeds it, so an event value outside the
		// seeded range throws KeyNotFoundException.
		current.listeners[eventType] += listener;
	}
	
	/// <summary>
	/// Removes the given listener from the Event. After that the listener no longer receives any message for this Event.
	/// </summary>
	/// <param name="eventType">Event name.</param>
	/// <param name="listener">Event Handler.</param>
	public static void RemoveListener(ESlotEvent eventType, Action<EventMessage> listener) {
		if(current == null) return;
		current.listeners[eventType] -= listener;
	}

	#endregion
	#region CALL EVENTS

	/// <summary>
	/// Calls the Event for all Listeners, passing the given Message.
	/// </summary>
	/// <param name="eventType">Event the message will use.</param>
	/// <param name="message">The EventMessage itself.</param>
	public static void CallEvent(ESlotEvent eventType, EventMessage message) {
		if(current == null) return;

		// The entry is null when no listener remains. A listener that throws stops the rest of the
		// invocation list.
		if(current.listeners[eventType] != null) {
			current.listeners[eventType].Invoke(message);
		}
	}

	void Awake () {
		// Seeds the first 95 event values with null, so every indexer in this class finds its key.
		for(int i=0; i<95; i++) {
			listeners.Add((ESlotEvent)i, null);
		}
	}

	void Start() {
		AddListener(ESlotEvent.QueueEventPause, this.OnPauseEvent);
		AddListener(ESlotEvent.QueueEventResume, this.OnResumeEvent);
	}
	
	void OnDestroy() {
		RemoveListener(ESlotEvent.QueueEventPause, this.OnPauseEvent);
		RemoveListener(ESlotEvent.QueueEventResume, this.OnResumeEvent);

		ClearQueue();

		//stop coroutihes
		StopAllCoroutines();
	}
	
	#endregion

	#region QUEUE EVENTS

	void OnPauseEvent(EventMessage mes) {
		queueIsPaused = true;
	}

	void OnResumeEvent(EventMessage mes) {
		queueIsPaused = false;
	}

	/// <summary>
	/// time is how long RunQueue waits after calling this entry before it moves to the next one.
	/// </summary>
	public static void AddEventToQueue(ESlotEvent _eventType, EventMessage _message, float _time) {
		if(current == null) return;

		current.queueEvents.Add(new EventInQueue() {
			eventType = _eventType,
			message = _message,
			time = _time
		});
	}

	public static void RemoveEventFromQueue(ESlotEvent _eventType) {
		if(current == null) return;

		for(int i=current.queueEvents.Count-1; i>=0; i--) {
			if(current.queueEvents[i].eventType == _eventType) {
				current.queueEvents.RemoveAt(i);
			}
		}
	}

	public static void ExecuteQueue() {
		if(current == null) return;
		
		// A second call while running is ignored. Entries added meanwhile are still reached, since
		// the loop rereads Count.
		if(current.queueIsRuning) return;

		current.current_event_index = 0;
		current.StartCoroutine("RunQueue");
	}

	public static void ClearQueue() {
		if(current == null) return;

		current.queueIsRuning = false;
		// Stopping by name matches the by-name start in ExecuteQueue.
		current.StopCoroutine("RunQueue");
		
		current.queueEvents.Clear();
		current.current_event_index = 0;
		current.queueIsPaused = false;
	}

	void OnDisable() {
		ClearQueue();
	}

	IEnumerator RunQueue() {
		queueIsRuning = true;
		while(queueIsRuning && queueEvents.Count>0) {
			if(queueEvents.Count == 0) yield break;
			//seach loop
			if(queueEvents[current_event_index].eventType == ESlotEvent.QueueEventFinishLoop) {
				queueEvents.ForEach(evn => {
					if(evn.eventType == ESlotEvent.QueueEventStartLoop) {
						current_event_index = queueEvents.IndexOf(evn);
					}
				});
			}
			//call event
			CallEvent(queueEvents[current_event_index].eventType, queueEvents[current_event_index].message);
			//check pause
			while(queueIsPaused) {
				yield return new WaitForSeconds(0.1f);
			}
			//check end
			if(current_event_index >= queueEvents.Count) {
				break;
			}
			//wait for timer
			yield return new WaitForSeconds(queueEvents[current_event_index].time);
			current_event_index++;
			if(current_event_index >= queueEvents.Count) break;
		}
		queueIsRuning = false;
	}

	#endregion
}
