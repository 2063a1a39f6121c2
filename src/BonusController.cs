/*
 * Shows a countdown for a repeating bonus and lets the player collect it when the countdown ends.
 * Bonus info events and collect responses restart TimerBonus. The result then goes to
 * OnBonusTimerStarted or OnBonusTimerFinished, depending on whether TimerBonus.current exists.
 * While the timer runs, the TikTimer coroutine rewrites the label every half second and the child
 * buttons are disabled. When it finishes, the label switches to the localized collect text and the
 * buttons are enabled. A collect click posts bonus/collect, and ParseRequest feeds the reply back
 * into the same timer path.
 */
using UnityEngine;
using System.Collections;

public class BonusController : MonoBehaviour 
{
    public static BonusController current;
	public UILabel bonusText;
	
	private bool timerStarted = false;
	private string KEY_COLLECT = "TEXT_DAILYBONUS_COLLECT";

	private void Awake()
	{
        // Buttons stay disabled until bonus info or a collect reply shows that the timer has
        // finished.
        SetActive(false);
		EventAggregator.AddListener(ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);		
		EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarted);				
		EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
		EventAggregator.AddListener(ESlotEvent.SlotEventPlayerReinited, Restart);
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarted);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventPlayerReinited, Restart);
	}
	
	private void Restart(EventMessage mes)
	{
		// On player reinit this restarts the ticking loop, which only keeps running if
		// timerStarted is already true.
		Start();	
	}
	
	private void OnGetBonusInfo(EventMessage mes)
	{
		MessageBonusInfo currMes = (MessageBonusInfo)mes;
		TimerBonus.StartTimer(currMes.bonusTimer);
		
		// A null TimerBonus.current after StartTimer means no countdown is running, so the bonus
		// is treated as ready to collect.
		if (TimerBonus.current == null)
		{
			OnBonusTimerFinished(null);
		}
		else
		{
			OnBonusTimerStarted(null);	
		}
	}

	// Use this for initialization
	private void Start () 
	{
		StartCoroutine("TikTimer");		
	}	
	
	void OnEnable()
	{
		// The label is filled at once so a re-enabled object does not show stale text for up to
		// half a second.
		bonusText.text = TimerBonus.GetTimerStr();
		StartCoroutine("TikTimer");
	}
	
	void OnDisable()
	{
		StopCoroutine("TikTimer");
	}
	
	private IEnumerator TikTimer()
	{		
		// The loop ends as soon as timerStarted is cleared, so starting it while no timer runs
		// does nothing.
		while(gameObject && timerStarted)
		{			
			bonusText.text = TimerBonus.GetTimerStr();
			yield return new WaitForSeconds(0.5f);		
		}
	}	
	
	public void OnCollectClick()
	{
		if (timerStarted)
		{
			return;
		}
        // Buttons are disabled before the request goes out. Only OnBonusTimerFinished enables them
        // again.
        SetActive(false);
        OnCollectBonus();
	}
    
    void OnCollectBonus()
    {
        GameServer.current.Request("bonus/collect", "POST", result => {
            if (result.isSuccess)
            {
                ParseRequest (result.Result);
                // ParseRequest runs first so the player data and timer are updated before
                // listeners hear of the collect.
                EventAggregator.CallEvent(ESlotEvent.SlotEventBonusCollect, null);
            }
        });
    }
    
	private void ParseRequest(JSON json)
	{
		JSON bonusJson = json.ToJSON("bonus");
		TimerBonus.StartTimer(bonusJson.ToInt("time_left"));
		
		if (json.fields.ContainsKey("player")) 
		{
			Player.UpdatePlayer(json.ToJSON("player"));
		}
		
		if (bonusJson.fields.ContainsKey("money1"))
		{
			float bonus = bonusJson.ToFloat("money1");
			// The amount is formatted with up to two decimals: 12.5 gives "12.5", 3 gives "3" and
			// 1.256 gives "1.26".
			DialogManager.ShowDialog(EDialogType.BonusBuyback, 
				new System.Collections.Generic.Dictionary<string, object>{{"bonus", string.Format("{0:0.##}", bonus)}});
		}
		
		if (TimerBonus.current == null)
		{
			OnBonusTimerFinished(null);
		}
		else
		{
			OnBonusTimerStarted(null);	
		}
	}

	private void OnBonusTimerStarted(EventMessage mes)
	{	
		// The flag must be set before the coroutine starts, or its while condition fails at once.
		timerStarted = true;
		StartCoroutine("TikTimer");
		
	    SetActive(false);
	}
	
	private void OnBonusTimerFinished(EventMessage mes)
	{
        SetActive(true);
		timerStarted = false;		
		StopCoroutine("TikTimer");
		
		// This needs a UILocalize component on the label's object; Refresh applies the new key to
		// the text.
		UILocalize local = bonusText.gameObject.GetComponent<UILocalize>();
		local.key = KEY_COLLECT;	
		local.Refresh();
	}

    private void SetActive(bool active)
    {
        // Without includeInactive, only buttons on active objects are found and toggled.
        UIButton[] buttons = GetComponentsInChildren<UIButton>();
        foreach (var button in buttons)
        {
            button.isEnabled = active;   
        }
        
    }
}
