using UnityEngine;

/// <summary>
/// Counts down in game time on its own object, kept across scenes. StartTimer keeps one timer of
/// the type while time is left and clears current when none is; at zero the timer raises its
/// finished event and current becomes null.
/// </summary>
public abstract class TimerBase<T> : MonoBehaviour where T : TimerBase<T>
{
	public static T current;

	public float timeLeft;

	protected abstract ESlotEvent finishedEvent { get; }

	void Awake()
	{
		current = (T)this;
		DontDestroyOnLoad(gameObject);
	}

	public static void StartTimer(int seconds)
	{
		if (seconds <= 0)
		{
			if (current != null)
				Destroy(current.gameObject);
			current = null;
			return;
		}
		if (current == null)
			new GameObject(typeof(T).Name).AddComponent<T>();
		current.timeLeft = seconds;
	}

	/// <summary>
	/// The time left as HH:MM:SS, whole seconds rounded up; 00:00:00 when no timer runs.
	/// </summary>
	public static string GetTimerStr()
	{
		int seconds = current == null ? 0 : Mathf.CeilToInt(current.timeLeft);
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			current = null;
			Destroy(gameObject);
			EventAggregator.CallEvent(finishedEvent, null);
		}
	}
}
