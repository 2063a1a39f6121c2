/*
 * Runs the double-or-lose game after a win. The button colour flips between red and green every
 * 0.1 s until the player presses. Each press takes its outcome from the server's "double_bonus"
 * array: 1 wins and any other value loses. A win shows twice the current win and adds it to
 * money1. A loss takes back everything added and ends the game. The number of presses is posted to
 * games/bonus_choice once per game. A spin click or a win-animation skip ends the game early.
 */
using UnityEngine;
using System.Collections;

public class DoubleButtonControl : MonoBehaviour 
{
	public static DoubleButtonControl current;
    private string WIN_TEXT = "TEXT_SLOT_WIN",
                   DOUBLE_TEXT = "TEXT_DOUBLE";
    public UI2DSprite buttonSprite;			
    
    public UILabel labelWin;
    public BoxCollider2D collider;
    public WinControl winControl;

    private bool doubleProcess = false;			
    private bool doubleState = false;	
    private bool pause = false;	
   
    private int[] hits;

    private int currentHit;
    private int maxHit;

    
    private float lastWin = 0.0f;
	
	private void Awake () 
	{
		current = this;
		
		EventAggregator.AddListener(ESlotEvent.SlotEventStartDouble, OnStartDoubleGame);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpinClick, FinishDoubleGame);
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, FinishDoubleGame);
	}
	
	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStartDouble, OnStartDoubleGame);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpinClick, FinishDoubleGame);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, FinishDoubleGame);
	}
	
	private void Start()
	{
		SetDoubleEnable(false);
		buttonSprite.enabled = false;
		labelWin.text = Localization.Get(WIN_TEXT);
	}
	
	private void OnStartDoubleGame(EventMessage mes)
	{
		// No double game is offered during auto spins.
		if (UISpinButton.current.IsAutoMode)
		{
			return;	
		}
		
		MessageStartBonusGame currentMes = (MessageStartBonusGame)mes;		
        hits = currentMes.jsonBonusGameData.ToArray<int>("double_bonus");
			
        currentHit = 0;
        lastWin = 0;
        // With 0 or 1 entries, maxHit is at most 0 and the game never starts.
        maxHit = hits.Length - 1;

        if (maxHit <= 0)
        {
            return;
        }

        SetDoubleEnable(true);
        doubleProcess = true;
		StartCoroutine("StartDouble");
	}
	
	public void FinishDoubleGame(EventMessage mes)
	{
		if (doubleProcess)
		{
			// Sending only while the game runs avoids reporting a game that already ended.
			SendResult();
		}
		doubleProcess = false;
		StopCoroutine("StartDouble");
		SetDoubleEnable(false);
	}
	
	private IEnumerator StartDouble()
	{
		while (doubleProcess)
		{
			// Flashing halts while a result is shown; WaitAndContinue clears the pause.
			while (pause)
			{
				if (!pause)
				{
					break;	
				}
				yield return new WaitForSeconds(0.1f);	
			}		
			SetButtonColor();
			doubleState =!doubleState;
			yield return new WaitForSeconds(0.1f);
		}
		SetDoubleEnable(false);	
	}

    private void SetButtonColor()
    {
        buttonSprite.color = doubleState ? Color.green : Color.red;
    }
	
	public void OnClick()
	{
		// A press while a result is on show, or after the game has ended, reveals nothing.
		if (pause || !doubleProcess)
			return;
		pause = true;	
        // The sprite now shows the outcome, green for a win and red for a loss, instead of the
        // flashing colour.
        doubleState = (hits[currentHit] == 1) ? true : false;
        SetButtonColor();
        currentHit++;
        if (doubleState)
        {
			OnWin();
        }
        else
        {   
			OnLoose();
        }	
	}
	
	private void OnWin()
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventDoubleWin, null);
		float currentWin = winControl.lastWin;
		winControl.OnWinEvent(currentWin * 2);
		// lastWin collects every amount added to money1, so a later loss can subtract it all.
		lastWin += currentWin;
		
		Player.current.money1 += currentWin;
		// With four entries maxHit is 3, so presses read hits[0] to hits[2]. The third win ends
		// the game and sends the choice.
		StartCoroutine("WaitAndContinue", currentHit < maxHit);
		
		if (currentHit >= maxHit)
		{
			SendResult();
		}
	}
	
	private void OnLoose()
	{
		EventAggregator.CallEvent(ESlotEvent.SlotEventDoubleLoose, null);
		
		// For example, one win of 10 that added 10 to money1 is taken back here, and the shown win
		// drops to 0.
		Player.current.money1 -= lastWin;
		winControl.OnWinEvent(0.0f);
		SendResult();	
		StartCoroutine("WaitAndContinue", false);
	}
	
	private IEnumerator WaitAndContinue(bool withContinue)
	{
		// The result stays on screen for one second before flashing resumes or the game ends.
		yield return new WaitForSeconds(1);
		if (!withContinue)
		{
			doubleProcess = false;
		}
		pause = false;
	}	
    
     
    private void SetDoubleEnable(bool enable)
    {
       collider.enabled = enable;
	   buttonSprite.enabled = enable;
   	   labelWin.text = Localization.Get(enable ? DOUBLE_TEXT : WIN_TEXT);
    }
    
    private void SendResult()
    {
        // Nothing is sent when the game ends with no press made, or again once it has been sent.
        if (currentHit == 0)
            return;
            
        var data = new System.Collections.Generic.Dictionary<string, object>{
            {"game", "double"},
            {"choice", currentHit},
            {"game_id", Game.current.currentGame.game_id},
        };

        GameServer.current.Request("games/bonus_choice", "POST", data, OnChoice);
        // Resetting the counter makes any later SendResult call a no-op until a new game starts.
        currentHit = 0;
    }
    
    private void OnChoice(RequestData req)
    {
        if (req.isSuccess)
        {
			JSON answer = req.Result;
			
			if (answer.fields.ContainsKey("player")) 
			{
				Player.UpdatePlayer(answer.ToJSON("player"));
			}	        
        }
    }
}
