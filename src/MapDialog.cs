/*
 * World map of slot games. With no parameters, it centres on the player's last opened game. With a
 * new_game message, Update moves the view along the bezier path from the previous game to the new
 * one, point by point from SetNextTarget, while the map scrolls to follow. At the end it fades in
 * the new icon and shows the UnlockNewSlot dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapDialog : DialogBase
{
    public static MapDialog current;
    public List<MapObject> mapObjects = new List<MapObject>();

    public UIBezierLine ui_line;

    public UIButton buttonLobby;
    public Transform mapTransform;

    public bool onlyViewMode;
    public int cur_game_id;
    public int new_game_id;
    
    /// <summary>
    /// Scroll speed in local units per second.
    /// </summary>
    float speed = 100;
    MapObject currentGame;
    bool openNewGameProcess;
    Vector2 currentPosition, targetPosition;
    BezierSegment current_segment;

    int start_segment_id, finish_segment_id;
    int current_segment_id;
    int current_step_in_segment;

    public override EDialogType GetDialogType()
    {
        return EDialogType.MapDialog;
    }
    void Awake()
    {
        current = this;
    }

    public override void ShowDialog()
    {
        ScreenBase.currentScreen.currentRoot.gameObject.SetActive(false);
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        if (parameters != null)
        {
            MessageGameAvailable md = (MessageGameAvailable)parameters["new_game"];
            onlyViewMode = true;
            buttonLobby.gameObject.SetActive(false);
            // game_id counts from one and mapObjects from zero, so game_id 5 gives index 4 and a
            // path that starts at index 3.
            new_game_id = md.game_id - 1;
            cur_game_id = new_game_id-1;
            InitMap();
            OpenNewGame();
        }
        else
        {
            cur_game_id = Player.current.lastOpenedGame;
            cur_game_id = Mathf.Clamp(cur_game_id, 0, 14);
            InitMap();
        }
    }

    /// <summary>
    /// Each marker gets the GameInfo with its id, or null if there is none, which hides its icon.
    /// The line is then filled up to the current game, and the map is centred on that game.
    /// </summary>
    private void InitMap()
    {
        foreach (MapObject item in mapObjects)
        {
            GameInfo info = Game.current.gameList.Find(g => g.id == item.id);
            item.Init(info);
        }
        ui_line.FillLine(cur_game_id);
        currentGame = mapObjects[cur_game_id];
        SetMapPosition(currentGame.transform.localPosition);
    }

    /// <summary>
    /// Moves the map opposite to the target so the target sits at the centre, clamped to ±290
    /// across and ±200 up and down; a target at (400, -50) sets the map to (-290, 50).
    /// </summary>
    void SetMapPosition(Vector2 target)
    {
        Vector2 pos = Vector2.zero;
        pos.x = Mathf.Clamp(-target.x, -290f, 290f);
        pos.y = Mathf.Clamp(-target.y, -200f, 200f);
        mapTransform.localPosition = pos;
    }

    void OpenNewGame()
    {
        // Start and finish are the same segment, so exactly one segment is walked: the one from
        // the previous game to the new one.
        start_segment_id = cur_game_id;
        finish_segment_id = cur_game_id;

        current_segment_id = start_segment_id;
        current_segment = ui_line.line.GetSegment(current_segment_id);

        SetNextTarget();
        currentPosition = currentGame.transform.localPosition;
        openNewGameProcess = true;
    }

    void Update()
    {
        if (openNewGameProcess)
        {
            currentPosition = Vector3.MoveTowards(currentPosition, targetPosition, speed * Time.deltaTime);
            if (currentPosition == targetPosition) SetNextTarget();
            SetMapPosition(currentPosition);
        }
    }

    /// <summary>
    /// Moves one point along the segment, with t going from 0 to 1. With segments_per_line 5, steps
    /// 1 to 5 give t values of 0, 0.25, 0.5, 0.75 and 1. Step 6 leaves the last segment, which
    /// stops the walk and runs FinishProcess.
    /// </summary>
    void SetNextTarget()
    {
        current_step_in_segment++;
        if (current_step_in_segment > current_segment.segments_per_line)
        {
            current_segment_id++;
            if (current_segment_id > finish_segment_id)
            {
                openNewGameProcess = false;
                FinishProcess();
                return;
            }
            current_step_in_segment = 1;
            current_segment = ui_line.line.GetSegment(current_segment_id);
        }

        float t = ((float)current_step_in_segment - 1) / (current_segment.segments_per_line - 1);
        targetPosition = ui_line.line.Evaluate(t, current_segment) + ui_line.transform.localPosition;

        // The drawn line grows by one sub-segment for each point, except at the segment's final
        // point.
        if (current_step_in_segment < current_segment.segments_per_line)
        {
            ui_line.FillSubSegment(ui_line.line, current_segment, current_step_in_segment);
            ui_line.depth = 1;
            ui_line.MarkAsChanged();
            ui_line.depth = 2;
        }
    }

    void FinishProcess()
    {
        mapObjects[new_game_id].OpenGame();
        StartCoroutine(FinishOpenProcess());
    }

    IEnumerator FinishOpenProcess()
    {
        yield return new WaitForSeconds(1);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // new_game_id + 1 turns the index back into the one-based game id used in the title key.
        parameters.Add("locationName", Localization.Get("MUSEUM_GAME_TITLE_" + (new_game_id+1)));

        DialogManager.ShowDialog(EDialogType.UnlockNewSlot, parameters);
    }

    public override bool OnBackPress()
    {
        return false;
    }

    /// <summary>
    /// Does not call base CloseDialog; it destroys its own GameObject directly.
    /// </summary>
    public override void CloseDialog()
    {
        ScreenBase.currentScreen.currentRoot.gameObject.SetActive(true);
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
        Destroy(gameObject);
    }
}
