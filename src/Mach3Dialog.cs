/*
 * Hosts the match-3 bonus game. The game reports its result through ShowWinDialog, and the player
 * either collects, which posts the parameters to games/bonus_choice, or pays money2 to replay. The
 * parameters are built once in Awake and updated in place, so the server receives the last result
 * and the summed retry price. The screen root is hidden while the dialog is open; when it closes,
 * the root is restored and queued slot events resume.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class Mach3Dialog : DialogBase
{
    public static Mach3Dialog current;
    public InGameDialog wonResultDialog;
    public UILabel coinsText;
    public UILabel scatterText;
    public UILabel wildText;

    /// <summary>
    /// Request body for games/bonus_choice; Init's own parameters argument hides this field and is
    /// not used.
    /// </summary>
    Dictionary<string, object> parameters = new Dictionary<string, object>();
    public override EDialogType GetDialogType()
    {
        return EDialogType.BonusGameMatch3;
    }

    private void Awake()
    {
        current = this;
        parameters = new Dictionary<string, object>();
        parameters.Add("game", "match3");
        // Game.current.currentGame must already be set when this dialog wakes.
        parameters.Add("game_id", Game.current.currentGame.game_id);
        parameters.Add("bonus_wild", 0);
        parameters.Add("bonus_scatter", 0);
        parameters.Add("bonus_money1", 0);
        parameters.Add("price_money2",0);
    }

    public override void ShowDialog()
    {
        ScreenBase.currentScreen.currentRoot.gameObject.SetActive(false);
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        
    }

    public void ShowWinDialog(int coinCount, int wildCount, int scatterCount, int replayCost)
    {
        parameters["bonus_wild"] = wildCount;
        parameters["bonus_scatter"] = scatterCount;
        parameters["bonus_money1"] = coinCount;

        coinsText.text = Localization.Get("TEXT_WIN_RESULT_MATCH3_COINS").Replace("&value", coinCount.ToString());
        scatterText.text = "+" + scatterCount;
        wildText.text = "+" + wildCount;

        wonResultDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// price_money2 keeps the running total, so retries bring it to 5, then 10, then 15. Each check
    /// compares money2 with that total, so a third retry needs at least 15. If money2 is too low,
    /// the current result is collected instead.
    /// </summary>
    public void OnMinuteClick()
    {
        int costRetry = (int)parameters["price_money2"];
        costRetry += 5;
        if (Player.current.money2 >= costRetry)
        {
            parameters["price_money2"] = costRetry;
            wonResultDialog.Hide();
            UIMatchDesk.current.StartCoroutine("RestartGame");
        }
        else
        {
            OnCollectClick();
        }
    }
    public void OnCollectClick()
    {
        GameServer.current.Request("games/bonus_choice", "POST", parameters, OnCollect);
        wonResultDialog.Hide();
    }

    /// <summary>
    /// The dialog hides whether or not the request succeeded.
    /// </summary>
    private void OnCollect(RequestData req)
    {
        if (req.isSuccess)
        {
            JSON jsonData = req.Result;
            if (jsonData.fields.ContainsKey("player"))
            {
                Player.UpdatePlayer(jsonData.ToJSON("player"));
            }
        }
        HideDialog();
    }

    public override bool OnBackPress()
    {
        return false;
    }

    public override void HideDialog()
    {
        ScreenBase.currentScreen.currentRoot.gameObject.SetActive(true);
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
        CloseDialog();
    }
}
