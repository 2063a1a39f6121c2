using UnityEngine;

/// <summary>
/// Counts down to the next spin of the daily wheel in game time. StartTimer keeps one timer on its
/// own object while time is left and clears current when none is; at zero the timer raises
/// SlotEventDailyBonusTimerFinished and current becomes null.
/// </summary>
public class TimerDailyBonus : MonoBehaviour
{
	public static TimerDailyBonus current;

	public float timeLeft;

	void Awake()
	{
		current = this;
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
			new GameObject("TimerDailyBonus").AddComponent<TimerDailyBonus>();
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
			EventAggregator.CallEvent(ESlotEvent.SlotEventDailyBonusTimerFinished, null);
		}
	}
}
