/*
 * Drives the daily wheel spin. Bonus info builds the WheelPrize and starts TimerDailyBonus. While
 * the countdown runs, the label ticks every half second and the buttons are disabled. When it
 * ends, the buttons are enabled, the spin text is shown, and bonus/info is asked for a fresh
 * prize. A spin click hands the prize to BonusWheel and locks the collider until the wheel stops.
 * A SlotEventDailyBonusCollect event posts bonus/collect and feeds the "daily_bonus" reply back
 * into the timer.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusController : MonoBehaviour 
{
    public static DailyBonusController current;
   	public UILabel bonusText;
	   	
	private bool timerStarted = false;
    public BonusWheel wheel;	
    private WheelPrize prize;
    	
    private string KEY_COLLECT = "BTN_LOBBY_WHEEL_SPIN";
       
	private void Awake()
	{
        SetActive(false);
		EventAggregator.AddListener(ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);		
		EventAggregator.AddListener(ESlotEvent.SlotEventDailyBonusCollect, OnCollectDailyBonus);		
		EventAggregator.AddListener(ESlotEvent.SlotEventDailyBonusTimerStarted, OnDailyBonusTimerStarted);				
		EventAggregator.AddListener(ESlotEvent.SlotEventDailyBonusTimerFinished, OnDailyBonusTimerFinished);	
		EventAggregator.AddListener(ESlotEvent.SlotEventPlayerReinited, Restart);			
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventDailyBonusCollect, OnCollectDailyBonus);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventDailyBonusTimerStarted, OnDailyBonusTimerStarted);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventDailyBonusTimerFinished, OnDailyBonusTimerFinished);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventPlayerReinited, Restart);
	}
	
	private void Restart(EventMessage mes)
	{
		Start();	
	}	
	
	private void OnGetBonusInfo(EventMessage mes)
	{
		MessageBonusInfo currMes = (MessageBonusInfo)mes;
		
		// The prize is built before the timer decides the state, so the spin button never becomes
		// usable without one from this message.
		prize = new WheelPrize();
		prize.id = currMes.dailyBonus_id;
		prize.prizeType = currMes.dailyBonus_type;
		prize.count = currMes.dailyBonus_count;
		
		TimerDailyBonus.StartTimer(currMes.dailyBonusTimer);
		if (TimerDailyBonus.current == null)
		{
			OnDailyBonusTimerFinished(null);
		}
		else
		{
			OnDailyBonusTimerStarted(null);	
		}
	}
	
	private void Start () 
	{
		StartCoroutine("TikTimer");
	}
	
	private void OnEnable()
	{
		// Stopping first keeps a re-enable from running two ticking loops at once.
		StopCoroutine("TikTimer");
		StartCoroutine("TikTimer");
	}
	
	private IEnumerator TikTimer()
	{
        while(gameObject && timerStarted)
		{							
			bonusText.text = TimerDailyBonus.GetTimerStr();
			yield return new WaitForSeconds(0.5f);		
		}
	}
     
    private void OnCollectDailyBonus(EventMessage mess)
    {
        GameServer.current.Request("bonus/collect", "POST", result =>
        {
            if (result.isSuccess)
            {
                ParseRequest(result.Result);
            }
        });
    }
    
	private void ParseRequest(JSON json)
	{
		// The player is updated before the timer restarts, so the state handlers see fresh player
		// data.
		if (json.fields.ContainsKey("player")) 
		{
			Player.UpdatePlayer(json.ToJSON("player"));
		}
		
		JSON dailyBonus = json.ToJSON("daily_bonus");		
		TimerDailyBonus.StartTimer(dailyBonus.ToInt("time_left"));
		
		if (TimerDailyBonus.current == null)
		{
			OnDailyBonusTimerFinished(null);
		}
		else
		{
			OnDailyBonusTimerStarted(null);	
		}
	}
	
	public void OnClickSpin()
	{
	    SetActive(false);
        // Spinning uses the prize from the latest bonus info or bonus/info reply.
        wheel.Rotate(prize);
        // The label is hidden while the wheel turns; OnDailyBonusTimerStarted shows it again.
        bonusText.enabled = false;
        Transition.SetLockCollider(true);
	}

	private void OnDailyBonusTimerStarted(EventMessage mes)
	{	
		SetActive(false);
		timerStarted = true;
        // The text is cleared so the spin text does not linger until the first tick.
        bonusText.text = string.Empty;
        bonusText.enabled = true;
		StartCoroutine("TikTimer");
	}
	
	private void OnDailyBonusTimerFinished(EventMessage mes)
	{	
		timerStarted = false;
		
		StopCoroutine("TikTimer");

		UILocalize local = bonusText.gameObject.GetComponent<UILocalize>();
		local.key = KEY_COLLECT;	
		local.Refresh();
		SetActive(true);
		
        // A failed request keeps the previous prize for the next spin.
        GameServer.current.Request("bonus/info", "POST", result =>
        {
            if (result.isSuccess)
            {
                MessageBonusInfo info = new MessageBonusInfo(result.Result);
		        prize = new WheelPrize();
		        prize.id = info.dailyBonus_id;
		        prize.prizeType = info.dailyBonus_type;
		        prize.count = info.dailyBonus_count;
            }
        });
	}

    private void SetActive(bool active)
    {
        UIButton[] buttons = GetComponentsInChildren<UIButton>();
        foreach (var button in buttons)
        {
            button.isEnabled = active;   
        }
    }
}
