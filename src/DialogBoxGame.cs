/*
 * Runs a pick-a-box bonus. Init maps award entries keyed "1" to "6" onto the boxes in order, and a
 * click locks every box. A coroutine then reveals the chosen prize, then the rest, then posts the
 * choice to the server. A successful reply updates the player after a second and resumes the slot
 * event queue before the dialog hides. BoxPrize turns one award object into a currency type and a
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogBoxGame : DialogBase {

    public List<GameObject> boxes = new List<GameObject>();
    /// <summary>
    /// Keyed by the box GameObject, so a click sender can be looked up directly.
    /// </summary>
    public Dictionary<GameObject, BoxPrize> prizes = new Dictionary<GameObject, BoxPrize>();

    public Sprite box_close;
    public Sprite box_open;

    private GameObject selectedBox;

    public Sprite spriteCoin;
    public Sprite spriteGem;
    public Sprite spriteBonus;
    public Sprite spriteWild;
    public Sprite spriteScatter;

    [Space(10)]
    public Transform prizeContent;

    public override EDialogType GetDialogType() {
        return EDialogType.BonusGameBoxes;
    }

    public override void Init(Dictionary<string, object> parameters) {
        JSON json = (JSON)parameters["json"];
        JSON awardsJson = json.ToJSON("awards");

        // Keys are one-based and boxes zero-based, so award "3" goes to boxes[2]. A missing key
        // leaves that box with no entry.
        for (int i = 1; i <= 6; i++) {
            if (awardsJson.fields.ContainsKey(i.ToString())) {
                prizes.Add(boxes[i - 1], new BoxPrize(i, awardsJson.ToJSON(i.ToString())));
            }
        }

        // prizeContent is a hidden template, cloned once per revealed box.
        prizeContent.gameObject.SetActive(false);
    }

    public override bool OnBackPress() {
        return false;
    }

    public void OnBoxSelect(GameObject sender) {
        for (int i = 0; i < boxes.Count; i++) {
            // Disabling every button first keeps a second pick from starting another reveal.
            boxes[i].GetComponent<UIButton>().isEnabled = false;
        }

        selectedBox = sender;
        StartCoroutine(ShowPrizes());
    }

    IEnumerator ShowPrizes() {
        // The timeline is a 0.5 s pause, the selected prize, 2 s, the other boxes, 1 s, then the
        // request, about 3.5 s in all.
        yield return new WaitForSeconds(0.5f);

        ShowSinglePrize(true, selectedBox);

        yield return new WaitForSeconds(2f);

        foreach (GameObject boxObject in boxes) {
            if (boxObject != selectedBox)
                ShowSinglePrize(false, boxObject);
        }

        yield return new WaitForSeconds(1f);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("game", "boxes");
        // The choice sent is the BoxPrize id, which is the one-based award key.
        parameters.Add("choice", prizes[selectedBox].id);
        parameters.Add("game_id", Game.current.currentGame.game_id);

        GameServer.current.Request("games/bonus_choice", "POST", parameters, OnChoice);
    }

    void ShowSinglePrize(bool isSelected, GameObject boxObject) {
        EventAggregator.CallEvent(ESlotEvent.SlotEventBonusCollect, null);

        BoxPrize prize = prizes[boxObject];

        UI2DSprite box = boxObject.GetComponent<UI2DSprite>();
        box.sprite2D = box_open;

        Transform prizeClone = GameObject.Instantiate(prizeContent);
        prizeClone.gameObject.SetActive(true);

        UI2DSprite cloneImage = prizeClone.GetComponentInChildren<UI2DSprite>();
        UILabel cloneText = prizeClone.GetComponentInChildren<UILabel>();

        // Parenting and zero scale follow activation, so the clone starts invisible on the box and
        // the tween grows it.
        prizeClone.SetParent(boxObject.transform);
        prizeClone.localPosition = Vector2.zero;
        prizeClone.localScale = Vector2.zero;

        switch (prize.currencyType) {
            case ECurrencyType.coin:
                cloneImage.sprite2D = spriteCoin;
                break;
            case ECurrencyType.gem:
                cloneImage.sprite2D = spriteGem;
                break;
            case ECurrencyType.bonus:
                cloneImage.sprite2D = spriteBonus;
                break;
            case ECurrencyType.wild:
                cloneImage.sprite2D = spriteWild;
                break;
            case ECurrencyType.scatter:
                cloneImage.sprite2D = spriteScatter;
                break;
        }

        cloneImage.MakePixelPerfect();

        cloneText.text = prize.count.ToString();

        if (isSelected) {
            cloneText.color = new Color32(100, 255, 0, 255);
            cloneText.fontSize = 50;
        }

        // The chosen prize grows to 1.4 scale with a larger green label, while the others grow to
        // 1.
        TweenScale.Begin(prizeClone.gameObject, 0.5f, Vector2.one * (isSelected ? 1.4f : 1f));
    }

    private void OnChoice(RequestData req) {
        if (req.isSuccess) {
            JSON data = req.Result;

            StartCoroutine(WaitAndCloseDialog(data));

            return;
        }

        // On a failed request the dialog only hides, and no player update or queue resume runs.
        HideDialog();
    }

    private IEnumerator WaitAndCloseDialog(JSON jsonData) {
        yield return new WaitForSeconds(1);

        // The player is updated only when the reply has a "player" object.
        if (jsonData.fields.ContainsKey("player")) {
            Player.UpdatePlayer(jsonData.ToJSON("player"));
        }

        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);

        HideDialog();
    }
}

public class BoxPrize {
    public int id;
    public int count;
    public ECurrencyType currencyType;
    

    /// <summary>
    /// Each known key overwrites the previous result, so the last one checked wins: scatter over
    /// wild over bonus over gems over coins. With no key, count stays 0 and the type keeps its
    /// default.
    /// </summary>
    public BoxPrize(int id, JSON json) {
        this.id = id;

        if (json.fields.ContainsKey("money1")) {
            currencyType = ECurrencyType.coin;
            count = json.ToInt("money1");
        }
        
        if (json.fields.ContainsKey("money2")) {
            currencyType = ECurrencyType.gem;
            count = json.ToInt("money2");
        }

        if (json.fields.ContainsKey("bonus")) {
            currencyType = ECurrencyType.bonus;
            count = json.ToInt("bonus");
        }

        if (json.fields.ContainsKey("wild")) {
            currencyType = ECurrencyType.wild;
            count = json.ToInt("wild");
        }

        if (json.fields.ContainsKey("scatter")) {
            currencyType = ECurrencyType.scatter;
            count = json.ToInt("scatter");
        }
    }
}
