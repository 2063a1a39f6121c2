/*
 * Offers three boosts on a panel that slides between two heights. Prices and values come from
 * boost/list and fill the label lists by index. A purchase checks money2, then posts boost/buy.
 * Player boost changes feed OnBoostStateChanged. While a boost is active, the base class locks the
 * buttons and the boost icon is shown. The unlock override keeps the buttons locked while a boost
 * is active or a request is pending, because isInited is false in that case.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostControl : GameBaseControl 
{
	public Transform panelBoost;
	private bool panelIsVisible;
	public List<UILabel> costTexts;
	public List<UILabel> valueTexts;
	private Dictionary<int, int> costs = new Dictionary<int, int>();
	
	private bool isInited;
    private bool boostMode = false;
	public UI2DSprite iconBoost;

	public override void RegisterListeners()
	{
	    Player.OnBoostChanged += OnBoostStateChanged;
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
		// The base Awake calls this, so the panel starts hiding before Start runs.
		HidePanel();
	}
	
	public override void UnregisterListeners()
	{
		Player.OnBoostChanged -= OnBoostStateChanged;
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
	}
	
	private void OnSkipAnimation(EventMessage mes)
	{
		HidePanel();	
	}

	// Use this for initialization
	private void Start () 
	{
		panelBoost.gameObject.SetActive(false);
        // Passing active_boost - 1 as the old value forces SetMode to run once. For example,
        // active boost 0 gives old -1 and new 0, so boost mode is off and the unlock is attempted.
        OnBoostStateChanged(Player.current.active_boost - 1, Player.current.active_boost);
        
        GameServer.current.Request("boost/list", "POST", OnGetBoostList);
	}

    private void OnBoostStateChanged(int old_boost, int new_boost)
    {
        boostMode = new_boost > 0;
        if (old_boost != new_boost)
        {
            SetMode();
        }
    }
    
    private void SetMode()
    {
        if (boostMode)
        {
		    // Locking goes straight to the base class, while unlocking goes through the override
		    // and its isInited/boostMode check.
		    base.OnLockButtons(null);
            iconBoost.gameObject.SetActive(true);
        }
        else
        {
		    OnUnlockButtons(null);
            iconBoost.gameObject.SetActive(false);
        }
    }
	
	void OnGetBoostList(RequestData req)
	{
	    // Costs are cleared before the success check, so a failed list request leaves no prices
	    // and isInited stays false.
	    costs = new Dictionary<int,int>();
	    
	    if (!req.isSuccess)
	        return;

		JSON json = req.Result.ToJSON("boosts_list");
		// Keys "1" to "3" fill costTexts and valueTexts at indexes 0 to 2 and costs under ids 1 to
		// 3. The buy buttons use the same ids.
		for (int i = 1; i <= 3; ++i)
		{
			JSON one_boost = json.ToJSON(i.ToString());

			costTexts[i-1].text = one_boost.ToInt("price_money2").ToString();
			valueTexts[i-1].text = one_boost.ToInt("value").ToString();
			costs.Add(i, one_boost.ToInt("price_money2"));
		}
        // Equal old and new values only refresh boostMode; SetMode is not called.
        OnBoostStateChanged(Player.current.active_boost, Player.current.active_boost);
		isInited = true;
	}
	
	
	public void OnBoostClick()
	{
		// panelIsVisible changes only when a tween finishes, so a click during a tween repeats the
		// last direction.
		if (panelIsVisible)
		{
			HidePanel();
		}
		else
		{
			ShowPanel();
		}
	}
	
	private void ShowPanel()
	{
		if (!isInited)
		{
			return;	
		}
		
		panelBoost.gameObject.SetActive(true);
		Vector3 newPos = panelBoost.localPosition;
		newPos.y = -70;
		TweenPosition tw = TweenPosition.Begin(panelBoost.gameObject, 0.5f, newPos);
		tw.method = UITweener.Method.EaseOut;
		tw.onFinishAction = OnShow;
	}
	
	private void OnShow()
	{
		panelIsVisible = true;
	}
	
	private void HidePanel()
	{
		Vector3 newPos = panelBoost.localPosition;
		newPos.y = -700;
		TweenPosition tw = TweenPosition.Begin(panelBoost.gameObject, 0.5f, newPos);
		tw.method = UITweener.Method.EaseOut;
		tw.onFinishAction = OnHide;
	}
	
	private void OnHide()
	{
		panelIsVisible = false;
		// The panel object is deactivated only after the hide tween ends, so it stays visible
		// while sliding.
		panelBoost.gameObject.SetActive(false);
	}
	
	public void OnBuy1Click()
	{
		OnBuyClick(1);
	}
	
	public void OnBuy2Click()
	{
		OnBuyClick(2);
	}
	
	public void OnBuy3Click()
	{
		OnBuyClick(3);
	}
	
	private void OnBuyClick(int id)
	{
		HidePanel();
		
		// Ids come only from the three buy handlers, so the key is one of the three loaded by the
		// list request.
		if (costs[id] > Player.current.money2)
		{
			DialogManager.ShowDialog(EDialogType.MoneyFinishDialog, 
				new System.Collections.Generic.Dictionary<string, object>{{"type", "gem"}});
			return;
		}
		
		var param = new Dictionary<string, object>{{"boost", id}};
		// Clearing isInited blocks ShowPanel and button unlocking until OnBuyBoost answers.
		isInited = false;
        GameServer.current.Request("boost/buy", "POST", param, OnBuyBoost);
	}
	
	public void OnBuyBoost(RequestData req)
	{
		if (req.isSuccess && req.Result.fields.ContainsKey("player"))
		{
			Player.UpdatePlayer(req.Result.ToJSON("player"));
		}
		// This is restored whether or not the purchase succeeded.
		isInited = true;
	}

    public override void OnUnlockButtons(EventMessage mes)
    {
        if (isInited && !boostMode)
        {
            base.OnUnlockButtons(null);
        }
    }
}
