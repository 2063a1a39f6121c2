/*
 * Runs a three-round coin bonus game. Init reads the prize tables from the server JSON. Each round
 * fills ten prize slots and unlocks the coins, and each slot pick reported through
 * PrizeSlotObject.OnPrizeSelect advances currentStage. Round 1 adds a prize to winSum, and rounds
 * 2 and 3 multiply it. A zero multiplier in round 3 opens the loss dialog, which offers a paid
 * retry of round 3. Picked slot indices and the money2 spent on retries build up over the whole
 * game and are posted to games/bonus_choice when the player collects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Unibill;

public class DialogCoinGame : DialogBase
{
    public UILabel textRound;
    public UILabel textWinCount;

    /// <summary>
    /// Set in Awake to the instance that woke most recently.
    /// </summary>
    public static DialogCoinGame current;

    [Space(10)]
    public List<CoinObject> coins;
    public List<PrizeSlotObject> slots;

    /// <summary>
    /// Base prize from the coins_bonus JSON field; each round 1 slot prize is this value divided by
    /// that slot's stage1 coefficient.
    /// </summary>
    public int coinsBonusSum;

    /// <summary>
    /// Slot indices in the order they were picked; a round 3 retry appends another entry instead of
    /// replacing the last one.
    /// </summary>
    public List<int> selectionInGame = new List<int>();
    /// <summary>
    /// Maps round numbers 1 to 3 to their coefficient arrays; each array is read at indices 0 to 9.
    /// </summary>
    private Dictionary<int, int[]> stageCoeffs = new Dictionary<int, int[]>();
    private int currentStage = 1;

    [Space(10)]
    public GameObject startDialog;
    public GameObject riskDialog;
    public GameObject looseDialog;
    public GameObject collectDialog;

    [Space(10)]
    public UILabel bigRoundText;

    [Space(10)]
    public AudioClip round1;
    public AudioClip round2;
    public AudioClip round3;

    [Space(10)]
    public UILabel winLabel;
    public UILabel looseLabel;
    public UILabel againCostLabel;

    [Space(10)]
    public UIButton againButton;
    public UIButton exitButton;
    public UIButton startButton;
    public UIButton riskButton;
    public UIButton takeMoneyButton;
    public UIButton collectButton;

    /// <summary>
    /// The setter starts a one-second tween of textWinCount from the old value to the new one, then
    /// stores the new value.
    /// </summary>
    public int winSum
    {
        get { return m_winSum; }
        set
        {
            TweenValue.BeginLabel(textWinCount, 1f, m_winSum, value, "{0:0}");
            m_winSum = value;
        }
    }

    private int m_winSum;
    /// <summary>
    /// Total after round 2; a retry restarts round 3 from it, and OnLoose bases the retry cost on
    /// it.
    /// </summary>
    private int m_winSum2Stage;
    private int costForPlayAgain;
    /// <summary>
    /// Running sum of all retry costs paid, sent as price_money2 when collecting.
    /// </summary>
    private int money2sum;

    public override EDialogType GetDialogType()
    {
        return EDialogType.BonusGameCoin;
    }

    void Awake()
    {
        current = this;
        // These are static events, so OnDestroy unsubscribes from them; otherwise a destroyed
        // dialog would still receive them.
        CoinObject.OnCoinClick += OnCoinClick;
        PrizeSlotObject.OnPrizeSelect += OnPrizeSelect;
    }

    void OnDestroy()
    {
        CoinObject.OnCoinClick -= OnCoinClick;
        PrizeSlotObject.OnPrizeSelect -= OnPrizeSelect;
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
    }

    /// <summary>
    /// When any coin raises OnCoinClick, every coin is disabled, so a round accepts one pick; the
    /// stage coroutines enable the coins again.
    /// </summary>
    private void OnCoinClick()
    {
        coins.ForEach(delegate (CoinObject obj)
        {
            obj.interactable = false;
        });
    }

    /// <summary>
    /// Example: a round 1 prize of 250, a round 2 slot of 3 and a round 3 slot of 2 give 250, then
    /// 750, then 1500 and a win; a round 3 slot of 0 gives 0 and the loss dialog.
    /// </summary>
    private void OnPrizeSelect(PrizeSlotObject sender)
    {
        sender.ShowPrize();
        switch (currentStage)
        {
            case 1:
                winSum += sender.winCoin;
                currentStage = 2;
                selectionInGame.Add(slots.IndexOf(sender));
                StartCoroutine(StartStage2());
                // The round 2 banner appears after 2.5 s, and StartStage2 refills the slots after
                // 2 s.
                StartCoroutine(WaitAndShowRoundText(2, 2.5f));
                break;
            case 2:
                winSum *= sender.winCoin;
                m_winSum2Stage = winSum;
                currentStage = 3;
                selectionInGame.Add(slots.IndexOf(sender));
                StartCoroutine(StartStage3());
                break;
            case 3:
                winSum *= sender.winCoin;
                // currentStage stays 3, so a pick made after a retry is handled as round 3 again.
                currentStage = 3;
                selectionInGame.Add(slots.IndexOf(sender));
                // winSum has already been multiplied here, so a loss leaves it at 0 until a retry
                // restores the round 2 total.
                if (sender.winCoin > 0)
                {
                    OnWin();
                }
                else
                {
                    OnLoose();
                }
                break;
        }
    }

    /// <summary>
    /// Expects parameters["json"] with coins_bonus and the stage1 to stage3 arrays. Dictionary.Add
    /// throws on a key that already exists, so Init can run only once per instance.
    /// </summary>
    public override void Init(Dictionary<string, object> parameters)
    {
        JSON json = (JSON) parameters["json"];
        coinsBonusSum = json.ToInt("coins_bonus");
        stageCoeffs.Add(1, json.ToArray<int>("stage1"));
        stageCoeffs.Add(2, json.ToArray<int>("stage2"));
        stageCoeffs.Add(3, json.ToArray<int>("stage3"));
        StartCoroutine(StartStage1());
    }

    IEnumerator StartStage1()
    {
        startDialog.SetActive(true);

        currentStage = 1;
        SetRoundText(1);
        int[] coeffs = stageCoeffs[1];
        for (int i = 0; i < 10; i++)
        {
            // Uses integer division: coins_bonus 1000 and a coefficient of 4 give a prize of 250.
            // Every stage1 entry must be nonzero.
            slots[i].SetPrize(coinsBonusSum/coeffs[i], 1);
        }

        coins.ForEach(delegate(CoinObject coin)
        {
            coin.ResetCoin();
        });

        yield return new WaitForSeconds(1);

        coins.ForEach(delegate(CoinObject coin)
        {
            coin.interactable = true;
        });
    }

    /// <summary>
    /// Waits two seconds so the round 1 prize stays visible, then uses the stage2 entries as
    /// multipliers.
    /// </summary>
    IEnumerator StartStage2()
    {
        yield return new WaitForSeconds(2);

        currentStage = 2;
        SetRoundText(2);
        int[] coeffs = stageCoeffs[2];
        for (int i = 0; i < 10; i++)
        {
            slots[i].SetPrize(coeffs[i], 2);
        }

        coins.ForEach(delegate (CoinObject coin)
        {
            coin.ResetCoin();
        });

        yield return new WaitForSeconds(1);

        coins.ForEach(delegate (CoinObject coin)
        {
            coin.interactable = true;
        });
    }

    /// <summary>
    /// withDialog is false on a retry, which skips the take-or-risk choice.
    /// </summary>
    IEnumerator StartStage3(bool withDialog = true)
    {
        if (withDialog)
        {
            riskDialog.SetActive(true);
        }
        yield return new WaitForSeconds(2);

        currentStage = 3;
        SetRoundText(3);
        int[] coeffs = stageCoeffs[3];
        for (int i = 0; i < 10; i++)
        {
            slots[i].SetPrize(coeffs[i], 3);
        }

        coins.ForEach(delegate(CoinObject coin)
        {
            coin.ResetCoin();
        });

        yield return new WaitForSeconds(1);

        coins.ForEach(delegate (CoinObject coin)
        {
            coin.interactable = true;
        });
    }

    IEnumerator StartFinishGame()
    {
        yield return new WaitForSeconds(2);
        startDialog.SetActive(true);
    }

    private void OnWin()
    {
        collectButton.isEnabled = true;
        winLabel.text = Localization.Get("TEXT_COIN_GAME_WIN").Replace("&value", winSum.ToString());
        collectDialog.SetActive(true);
    }

    /// <summary>
    /// Retry cost is ceil(round 2 total * 28 / 1000 / 3), at least 1; e.g. a total of 500 gives ceil(14 / 3) =
    /// 5.
    /// </summary>
    private void OnLoose()
    {
        float val = m_winSum2Stage*28f;
        costForPlayAgain = Mathf.Max(1, Mathf.CeilToInt((val/10000f*10)/3));
        // A retry is offered only when the player has at least the cost in money2; for example, a
        // round 2 total of 750 gives a cost of 7.
        againButton.isEnabled = Player.current.money2 >= costForPlayAgain;
        exitButton.isEnabled = true;
        againCostLabel.text = costForPlayAgain.ToString();
        looseDialog.SetActive(true);
    }

    /// <summary>
    /// Charges the cost on the local player and restores winSum to the round 2 total, then replays
    /// round 3 without the risk dialog. The server learns the summed cost through price_money2 at
    /// collect time.
    /// </summary>
    public void OnAgainClick()
    {
        againButton.isEnabled = false;
        exitButton.isEnabled = false;
        looseDialog.SendMessage("Hide");
        money2sum += costForPlayAgain;
        Player.current.money2 -= costForPlayAgain;
        winSum = m_winSum2Stage;
        StartCoroutine(StartStage3(false));
        StartCoroutine(WaitAndShowRoundText(3, 0.5f));
    }

    void ResetCoins()
    {
        coins.ForEach(delegate (CoinObject coin)
        {
            coin.ResetCoin();
        });
    }

    void SetRoundText(int round)
    {
        textRound.text = Localization.Get("TEXT_COIN_ROUND") + " : " + round;
    }

    IEnumerator WaitAndShowRoundText(int round, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        AnimateBigRoundText(round);
    }

    /// <summary>
    /// Plays a sound chosen by round, where any round other than 1 or 2 uses round3. The scale
    /// bounces from 0 to 1 over 0.8 s, and after a 1 s delay the alpha fades to 0 over 0.5 s.
    /// </summary>
    void AnimateBigRoundText(int round)
    {
        GameSound.PlayFX(round == 1 ? round1 : round == 2 ? round2 : round3, false, true);

        bigRoundText.transform.localScale = Vector2.zero;
        bigRoundText.alpha = 1;
        bigRoundText.text = Localization.Get("TEXT_COIN_ROUND") + " : " + round;
        bigRoundText.depth = 20;
        TweenScale tweenScale = TweenScale.Begin(bigRoundText.gameObject, 0.8f, Vector2.one);
        tweenScale.method = UITweener.Method.BounceIn;

        TweenAlpha tweenAlpha = TweenAlpha.Begin(bigRoundText.gameObject, 0.5f, 0);
        tweenAlpha.delay = 1f;
        tweenAlpha.onFinishAction = OnFinishAnimate;
    }

    private void OnFinishAnimate()
    {
        // Shrinks the faded banner back to zero scale so it is ready for the next bounce-in.
        bigRoundText.transform.localScale = Vector2.zero;
    }

    #region dialogs buttons callbacks
    public void OnStartClick()
    {
        startButton.isEnabled = false;
        startDialog.SendMessage("Hide");
        StartCoroutine(WaitAndShowRoundText(1, 0.5f));
    }

    /// <summary>
    /// Taking the money ends the game with the round 2 total by going straight to the collect
    /// request.
    /// </summary>
    public void OnTakeMoneyClick()
    {
        takeMoneyButton.isEnabled = false;
        riskButton.isEnabled = false;
        OnCollectClick();
    }

    /// <summary>
    /// Hides the risk choice and shows the round 3 banner; StartStage3 enables the coins on its own
    /// timer.
    /// </summary>
    public void OnRiskClick()
    {
        takeMoneyButton.isEnabled = false;
        riskButton.isEnabled = false;
        riskDialog.SendMessage("Hide");
        StartCoroutine(WaitAndShowRoundText(3, 0.5f));
    }

    public void OnCollectClick()
    {
        // The buttons are disabled before the request so it cannot be sent twice.
        collectButton.isEnabled = false;
        exitButton.isEnabled = false;

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("game", "coins");
        parameters.Add("choice", selectionInGame.ToArray());
        parameters.Add("game_id", Game.current.currentGame.game_id);
        parameters.Add("price_money2", money2sum);

        GameServer.current.Request("games/bonus_choice", "POST", parameters, OnChoice);
    }

    /// <summary>
    /// The dialog closes on either outcome; only a successful response applies the returned player
    /// and game state.
    /// </summary>
    private void OnChoice(RequestData req)
    {
        if (req.isSuccess)
        {
            StartCoroutine(WaitAndCloseDialog(req.Result));
        }
        else
        {
            GamePanelController.current.UpdateCounter();
            HideDialog();
        }
    }

    /// <summary>
    /// Waits one second, applies the optional player and state fields, refreshes the counter, then
    /// waits a frame before hiding.
    /// </summary>
    private IEnumerator WaitAndCloseDialog(JSON jsonData)
    {
        yield return new WaitForSeconds(1f);

        if (jsonData.fields.ContainsKey("player"))
        {
            Player.UpdatePlayer(jsonData.ToJSON("player"));
        }

        if (jsonData.fields.ContainsKey("state"))
        {
            SlotGame.current.ParseGameState(jsonData.ToJSON("state"));
        }

        GamePanelController.current.UpdateCounter();
        yield return 0;

        HideDialog();
    }
    #endregion

    /// <summary>
    /// Back press is ignored, so the game can only end through its own dialogs.
    /// </summary>
    public override bool OnBackPress()
    {
        return false;
    }

    /// <summary>
    /// Hides the underlying screen root while the bonus game is open; HideDialog turns it back on
    /// before closing.
    /// </summary>
    public override void ShowDialog()
    {
        ScreenBase.currentScreen.currentRoot.gameObject.SetActive(false);
    }

    public override void HideDialog()
    {
        ScreenBase.currentScreen.currentRoot.gameObject.SetActive(true);
        CloseDialog();
    }
}
