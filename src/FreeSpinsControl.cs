/*
 * Shows the free spins panel and remaining count. A start event tweens the count up to the new
 * total and slides the panel in. Each spin with current_free_spin above zero raises spin_counter,
 * which decides whether newly awarded spins are subtracted from the shown figure. When a
 * free-spins win is shown with none left, the panel waits one second, broadcasts the finish,
 * resets its counters and slides out.
 */
using UnityEngine;
using System.Collections;

public class FreeSpinsControl : MonoBehaviour 
{
    public Transform FreeSpinsPanel;
    public UILabel   freeSpinsCount;
    
    private bool freeSpinsIsEnabled = false;
    private int spin_counter = 0;
    private int spinRem = -1;

	// Use this for initialization
	private void Awake()
	{
		SlotGame.OnFreeSpinsChanged += OnFreeSpins;
		EventAggregator.AddListener(ESlotEvent.SlotEventStartFreeSpins, StartFreeSpins);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowFreeSpinsWin, FinishFreeSpins);
	}
    
    private void OnDestroy()
    {
        SlotGame.OnFreeSpinsChanged -= OnFreeSpins;
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStartFreeSpins, StartFreeSpins);      
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowFreeSpinsWin, FinishFreeSpins);      
    }
    
    public void OnFreeSpins()
    {
        if (freeSpinsIsEnabled)
        {
            // After the first counted spin, newly awarded spins are left out: 12 total with 5 new
            // shows 7.
            freeSpinsCount.text = (spin_counter == 0 ? SlotGame.current.free_spins : SlotGame.current.free_spins - SlotGame.current.new_free_spins).ToString();
        }
    }        
       
    
    private void StartFreeSpins(EventMessage mes)
    {
        if (Game.debug) Debug.LogWarning("####### OnFreeSpinsStart");
        // This runs before freeSpinsIsEnabled is set, so OnFreeSpins does not overwrite the label
        // while the tween starts.
        OnNewFreespins(null);                        
        freeSpinsIsEnabled = true;
        ShowPanel();
    }
    
    private void OnNewFreespins(EventMessage mes)
    {
        if (SlotGame.current.new_free_spins > 0)
        {
		    int startFreeSpins = spin_counter == 0 ? SlotGame.current.free_spins : SlotGame.current.free_spins - SlotGame.current.new_free_spins;	        
		   // If a tween is still running, it is removed and the final total is shown instead of
		   // stacking a second tween.
		   if (freeSpinsCount.GetComponent<TweenValue>() == null)
		   {
            TweenValue.BeginLabel(freeSpinsCount, 1.0f, startFreeSpins, SlotGame.current.free_spins, "{0:0}").onFinishAction = OnFinishTweenLabel;
		   }
		   else
		   {
            Destroy(freeSpinsCount.GetComponent<TweenValue>());
			freeSpinsCount.text = SlotGame.current.free_spins.ToString();
		   }
        }
    }
    
    private void OnFinishTweenLabel()
    {
    	freeSpinsCount.text = SlotGame.current.free_spins.ToString();	
    	// The tween component is removed so the next award can start a fresh one.
    	Destroy(freeSpinsCount.GetComponent<TweenValue>());
    }
    
    private void OnSpin(EventMessage mes)
    {
        if (SlotGame.current.current_free_spin > 0)
        {
            spin_counter++;
        }
    }
    

    private void FinishFreeSpins(EventMessage mes)
    {
        if (freeSpinsIsEnabled && SlotGame.current.free_spins == 0)
        {
        	// The flag is cleared first so a repeated event does not start a second finishing
        	// coroutine.
        	freeSpinsIsEnabled = false;
            StartCoroutine(WaitAndFinishFreeSpins());
        }
    }
    
    private IEnumerator WaitAndFinishFreeSpins()
    {
        yield return new WaitForSeconds(1);
        
        EventAggregator.CallEvent(ESlotEvent.SlotEventFinishFreeSpins, null);
        OnFreeSpinsFinish();
    }
    
    public void OnFreeSpinsFinish()
    {
        if (Game.debug) Debug.LogWarning("####### OnFreeSpinsFinish");
        spin_counter = 0;
        freeSpinsIsEnabled = false;
        HidePanel();
        spinRem = -1;
        freeSpinsCount.text = "0";
    }    
    
    private void ShowPanel()
    {
        // Both moves use fixed local positions and differ only in y.
        TweenPosition.Begin(FreeSpinsPanel.gameObject, 0.5f, new Vector3(370, -264, 0)).method = UITweener.Method.EaseOut;                
    }
    
    private void HidePanel()
    {
        TweenPosition.Begin(FreeSpinsPanel.gameObject, 0.5f, new Vector3(370, -500, 0)).method = UITweener.Method.EaseIn;                
    }
}
