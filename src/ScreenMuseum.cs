/*
 * Shows one game at a time with two exposition panels that swap roles: the hidden one loads the
 * clicked game and slides in while the visible one slides out, and the background scrolls to
 * match. Clicks arrive through the static MuseumGameItem event, subscribed in OnAwake and removed
 * in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenMuseum : ScreenBase
{
    public static ScreenMuseum current;

    public Sprite unlockedSprite;
    public Sprite lockedSprite;

    public UI2DSprite background;

    public List<MuseumGameItem> items = new List<MuseumGameItem>();

    public MuseumExposition[] expositions;
    /// <summary>
    /// Index (0 or 1) of the visible exposition; the other panel takes the next game.
    /// </summary>
    int current_exposition_id;

    /// <summary>
    /// -1 means nothing is shown yet, so the first click loads in place without sliding.
    /// </summary>
    int current_game_id = -1;

    public override void OnAwake()
    {
        current = this;

        MuseumGameItem.onMuseumItemClick += OnMuseumItemClick;
    }

    void OnDestroy()
    {
        MuseumGameItem.onMuseumItemClick -= OnMuseumItemClick;
    }

    
    void Start()
    {
        foreach (MuseumGameItem item in items)
        {
            GameInfo game = Game.current.gameList.Find(g => g.id == item.id);
            item.Init(game);
        }

        // Restores the last played game, defaulting to id 1 when none was saved.
        int lastId = PlayerPrefs.GetInt("last_game_id", 1);
        OnMuseumItemClick(lastId);
        // For ids 8 and above the item strip is also sprung to its next position.
        if (lastId >= 8)
        {
            OnNextClick();
        }

        Transition.Set(false);
    }

    void OnMuseumItemClick(int id)
    {
        if (current_game_id == id)
        {
            return;
        }

        // Both panels are read before current_exposition_id flips at the end, so newExposition is
        // the hidden one.
        MuseumExposition newExposition = expositions[GetNextExpositionId()];
        MuseumExposition exposition = expositions[current_exposition_id];

        if (current_game_id == -1)//initial load
        {
            exposition.LoadGame(id);
            current_game_id = id;

            SetSelectionItem(id);

            ScrollBackground(id, id);

            return;
        }

        newExposition.LoadGame(id);

        ScrollBackground(current_game_id, id);

        //scroll
        if (id > current_game_id)//scroll to right
        {
            TweenPosition tpos = TweenPosition.Begin(newExposition.gameObject, 0.4f, new Vector2(0, -84));
            tpos.from = new Vector2(1280, -84);

            TweenPosition tcur = TweenPosition.Begin(exposition.gameObject, 0.4f, new Vector2(-1280, -84));
            tcur.from = new Vector2(0, -84);
        }
        else//scroll to left
        {
            TweenPosition tpos = TweenPosition.Begin(newExposition.gameObject, 0.4f, new Vector2(0, -84));
            tpos.from = new Vector2(-1280, -84);

            TweenPosition tcur = TweenPosition.Begin(exposition.gameObject, 0.4f, new Vector2(1280, -84));
            tcur.from = new Vector2(0, -84);
        }

        current_game_id = id;
        // Flipping only after the tweens keeps them aimed at the right panels.
        current_exposition_id = GetNextExpositionId();

        SetSelectionItem(id);
    }

    public void SetSelectionItem(int id)
    {
        items.ForEach(g => { if (g.isEnable) { g.SetSelection(id); } });
    }

    void ScrollBackground(int from, int to)
    {
        // Each id moves the background 50.6 units left of 380 at id 1; for example id 3 gives 380
        // - 101.2 = 278.8.
        var posFrom = 380f - 50.6f * (from - 1);
        var posTo = 380f - 50.6f * (to - 1);

        var tp = TweenPosition.Begin(background.gameObject, 0.4f, new Vector2(posFrom, 36));
        tp.to = new Vector2(posTo, 36);
    }

    int GetNextExpositionId()
    {
        return current_exposition_id == 0 ? 1 : 0;
    }

    [Space(10)] public UIScrollView scrollItems;
    public void OnNextClick()
    {
        // Reuses or adds a SpringPanel and springs the item strip to x -545; OnPrevClick does the
        // same toward x 133.
        SpringPanel sp = scrollItems.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = scrollItems.gameObject.AddComponent<SpringPanel>();
        }

        sp.target = new Vector3(-545, 0, 0);
        sp.enabled = true;
    }

    public void OnPrevClick()
    {
        SpringPanel sp = scrollItems.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = scrollItems.gameObject.AddComponent<SpringPanel>();
        }

        sp.target = new Vector3(133, 0, 0);
        sp.enabled = true;
    }

    void SetScrollItemsValue(float value)
    {

    }

    public void OnLobbyClick()
    {
        Game.current.LoadScene("lobby");
    }

    public override void OnBackPress()
    {
        Game.current.LoadScene("lobby");
    }
}
