/*
 * Drives one slot reel of UISymbol objects that scroll along delta and wrap from finish_pos back
 * to start_pos. Events set its mode: SlotEventReceiveReels loads the symbol strip, SlotEventSpin
 * starts rotation after a per-reel delay, SlotEventStop feeds the winning symbols in as symbols
 * wrap, and SlotEventShiftReel feeds a separate list. MLateUpdate must be called each frame with
 * the time step and moves symbols by reelMode. Once the last winning symbol is placed, it builds
 * symbols_on_reel (row to symbol), snaps symbols to rows and raises SlotEventReelStop. Win,
 * highlight and skip events then animate symbols through that row map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIReel : MonoBehaviour
{
    public int id;
    /// <summary>
    /// Also the number of visible rows: rows 0 to count - 1 are the ones animated at stop and
    /// placed by GetSymbolPosition.
    /// </summary>
    public int count = 3;                // and reel type
    private int list_position;                                                    // last position in list
    /// <summary>
    /// Offset of one row; symbols move by -delta per unit of speed, so delta.y &gt; 0 scrolls down,
    /// and the sign also flips the row order used by the win handlers.
    /// </summary>
    public Vector2 delta = new Vector2(0, 220);                                // move
    public UISymbol[] symbols = new UISymbol[0];                            // symbols on scene

	/// <summary>
	/// Reel strip from SlotEventReceiveReels; list_position walks it and wraps to 0 at the end.
	/// </summary>
	List<SymbolInfo> list = new List<SymbolInfo>();                                // list of symbols 
    /// <summary>
    /// Winning symbols still to place, consumed from the front in SetNextSymbol.
    /// </summary>
    List<SymbolInfo> win_list = new List<SymbolInfo>();                            // list of symbols for current win

    List<SymbolInfo> shift_list = new List<SymbolInfo>();                        //list for shift
    /// <summary>
    /// Row key to symbol, filled by SetSymbolsOnReel; keys start at -1 for the symbol above row 0.
    /// </summary>
    internal Dictionary<int, UISymbol> symbols_on_reel = new Dictionary<int, UISymbol>();
    public Vector3 start_pos = Vector3.zero;                                    // start pos 
    public Vector3 finish_pos = Vector3.zero;                                    // finish pos 
    /// <summary>
    /// -1 while no stop is requested; set to 1 to start placing win_list symbols, one per wrapped
    /// symbol.
    /// </summary>
    int stop_position = -1;                                                        // position after which will be reel stop
    /// <summary>
    /// Defaults, replaced from stopScenario on each stop.
    /// </summary>
    float rollBackDistance = 0.2f;
    float RollBackTime = 0.2f;
    float speed = 1;                                                            // current speed of reel
    Vector3 last_delta = Vector3.zero;                                            // delta for last frame
    /// <summary>
    /// Distance run since reelMode became stop, compared with rollBackDistance.
    /// </summary>
    Vector3 delta_in_stop_mode = Vector3.zero;
    float direction = 1;                                                        // direction for spin mode

    List<UISymbol> activeSymbols = new List<UISymbol>();

    internal EReelMode reelMode;
    public ReelStopScenario stopScenario;


    // MONOBEHAVIOUR METHODS --->
    void Awake()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventReceiveReels, OnReceiveInitReels);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, OnReceiveWinCombination);
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnReceiveSkipAnimation);
        EventAggregator.AddListener(ESlotEvent.SlotEventSpin, SpinReel);
        EventAggregator.AddListener(ESlotEvent.SlotEventStop, StopReel);
        EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols, OnReceiveHightLightCombination);
        EventAggregator.AddListener(ESlotEvent.SlotEventSpinModeChanged, OnSpinModeChanged);
        EventAggregator.AddListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
        EventAggregator.AddListener(ESlotEvent.SlotEventShiftReel, OnShiftReel);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventReceiveReels, OnReceiveInitReels);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, OnReceiveWinCombination);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnReceiveSkipAnimation);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, SpinReel);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStop, StopReel);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols, OnReceiveHightLightCombination);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpinModeChanged, OnSpinModeChanged);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShiftReel, OnShiftReel);
    }
    // <--- MONOBEHAVIOUR METHODS

    void OnSpinModeChanged(EventMessage mes)
    {
        direction = SlotGame.CurrentSpinMode.directions[id];
    }
    // SPIN  -->

    void SpinReel(EventMessage mes)
    {
        // A null message spins every reel; otherwise only the reels listed in MessageSpin.reels
        // spin.
        if ((mes == null) || ((mes != null)) && (((MessageSpin)mes).reels.Contains(id)))
        {
            stop_position = -1;
            // A fresh map, so rows from the previous stop are not reused while spinning.
            symbols_on_reel = new Dictionary<int, UISymbol>();
            StartCoroutine(WaitAndSpin());
        }
    }

    IEnumerator WaitAndSpin()
    {
        yield return new WaitForSeconds(SlotGame.CurrentSpinMode.spinStartDelay[id]);
        reelMode = EReelMode.rotate;
        // Speed starts at zero and is raised by the tween through SetSpeed.
        speed = 0;
        float reel_speed = SlotGame.CurrentSpinMode.spinSpeed;
        TweenValue TV = TweenValue.Begin(gameObject, SlotGame.CurrentSpinMode.spinStartAcceleration, reel_speed * SlotGame.CurrentSpinMode.spinAccelerationRatio, reel_speed);
        TV.OnValueChange = SetSpeed;
    }
    // <--  SPIN

    //  STOP -->
    void StopReel(EventMessage mes)
    {
        // Only a spinning reel can be stopped; repeated stop events are ignored.
        if (this.reelMode != EReelMode.rotate)
            return;

        reelMode = EReelMode.start_stop;
        rollBackDistance = stopScenario.bounceImpositionPxl;
        RollBackTime = stopScenario.bounceDuration;

        // A stop-button press without anticipation starts placing win symbols on the next wrap;
        // otherwise WaitAndStop adds the delay and extra rotation first.
        if (stopScenario.byStopButton && !stopScenario.anticipationActive)
        {
            stopScenario.canUseStopSingleSound = false;
            stop_position = 1;
        }
        else
        {
            stopScenario.canUseStopSingleSound = true;
            StartCoroutine(WaitAndStop());
        }

        if (stopScenario.anticipationActive)
        {
            EventAggregator.CallEvent(ESlotEvent.AnticipationBegin, null);    
        }

        if (mes != null && ((MessageStop)mes).reels.ContainsKey(id))
        {
            // The message's list is used directly, not copied, so the reversal and the removals in
            // SetNextSymbol act on it.
            win_list = ((MessageStop)mes).reels[id];
            // When scrolling down, the first symbol fed in ends up lowest, so the list is reversed
            // to land in the reverse of its given order.
            if (delta.y > 0)
                win_list.Reverse();
        }
    }


    IEnumerator WaitAndStop()
    {
        // A stop-button press with no addTimeRotation skips the stop delay.
        float stopDelay = stopScenario.byStopButton && stopScenario.addTimeRotation == 0 ? 0 : stopScenario.spinStopDelay;

        yield return new WaitForSeconds(stopDelay);
        // reelSpeed is added on top of the current spin speed for the remaining rotation.
        speed += stopScenario.reelSpeed;
        yield return new WaitForSeconds(stopScenario.addTimeRotation);
        stop_position = 1;
    }

    void OnReceiveInitReels(EventMessage mes)
    {
        MessageInitReels messageInitReels = ((MessageInitReels)mes);
        // A cast of null gives null, so a missing message is skipped.
        if (messageInitReels != null)
        {
            if (messageInitReels.reels.ContainsKey(id))
                list = messageInitReels.reels[id];                    // get reel from message

            if (messageInitReels.start_positions.Length > id)
            {
                list_position = messageInitReels.start_positions[id];    // get position from message
                for (int i = 0; i < symbols.Length; i++)
                    SetNextSymbol(i, symbols[i]);
            }
        }
    }
    // <--  STOP

    void SetNextSymbol(int i, UISymbol currentSymbol)
    {
        // Countdown: with stop_position at 1, each wrap lowers it to 0 and then resets it to 1, so
        // every wrapped symbol takes the next win_list entry until the list is empty.
        if (stop_position > 0)
        {
            stop_position--;
            // With no win symbols left, the row map is built and the reel enters stop mode; the
            // wrapped symbol still falls through and takes the next strip entry.
            if (win_list.Count == 0 && stop_position == 0)                // if we dont have symbols for current win
            {
                stop_position = 1;
                SetSymbolsOnReel();
                reelMode = EReelMode.stop;                            // stopping the reel
            }

            if (win_list.Count > 0 && stop_position == 0)
            {
                stop_position = 1;
                SymbolInfo symbol_to_stop = win_list[0];
                win_list.RemoveAt(0);
                // and put it at start position
                currentSymbol.symbol = symbol_to_stop;
                currentSymbol.SetNormal(true);
                return;
            }
        }

        // not stopping, continue rotating
        list_position++;
        list_position = (list_position >= list.Count ? 0 : list_position);
        currentSymbol.symbol = list[list_position];
        currentSymbol.SetNormal(true);
    }

    void SetSymbolsOnReel()
    {
        symbols_on_reel.Clear();
        // Sorted ascending by y, the loop goes from the highest symbol down, giving keys -1, 0, 1
        // and so on; with five symbols the keys run from -1 to 3.
        int j = -1;
        SortSymbols();
        for (int z = symbols.Length - 1; z >= 0; z--)
            symbols_on_reel.Add(j++ , symbols[z]);
    }

    // SHIFT -->
    void OnShiftReel(EventMessage mes)
    {
        MessageShiftReel mess = (MessageShiftReel)mes;
        if (mess.reel_id != id)
            return;
        // Copied, so consuming it leaves the message's list untouched.
        shift_list = new List<SymbolInfo>(mess.symbols);
        // A negative direction runs the reel backward in MLateUpdate.
        reelMode = mess.direction < 0 ? EReelMode.shift_back : EReelMode.shift;
    }

    void SetNextSymbolShift(int i, UISymbol currentSymbol)
    {

        // A shift ends at the first wrap after the list runs out: rows are rebuilt, symbols snap
        // to them almost at once (0.01) and the stop is reported.
        if (shift_list.Count == 0)
        {
            SetSymbolsOnReel();
            for (int z = 0; z < symbols_on_reel.Count; z++)
            {
                KeyValuePair<int, UISymbol> symbol_pair = symbols_on_reel.ElementAt(z);
                // Row key k goes to finish_pos + delta * (count - k): with count 3 and delta (0,
                // 220), key -1 sits at +880, key 0 at +660 and key 3 at finish_pos.
                symbol_pair.Value.MoveToPosition(finish_pos + (Vector3)delta * (count - symbol_pair.Key), null, 0.01f);
            }
                
            OnReelStopSingle();
        }

        if (shift_list.Count > 0)
        {
            SymbolInfo symbol_for_shift = shift_list[0];
            shift_list.RemoveAt(0);
            currentSymbol.symbol = symbol_for_shift;
            currentSymbol.SetNormal(true);
            return;
        }
    }
    // <--  SHIFT

    void SetSpeed(float s)
    {
        speed = s;
    }

    

    void SortSymbols()
    {
        var list = symbols.ToList();
        // Ascending localPosition.y, so symbols[0] is the lowest.
        list.Sort((symbol1, symbol2) => symbol1.transform.localPosition.y.CompareTo(symbol2.transform.localPosition.y));
        symbols = list.ToArray();
    }

    /// <summary>
    /// Called from outside with the time step t; reelMode decides how symbols move.
    /// </summary>
    public void MLateUpdate(float t)
    {
        // rotating
        if (reelMode == EReelMode.rotate || reelMode == EReelMode.start_stop)
        {
            // Per-frame move: delta (0, 220), speed 2 and t 0.02 give 8.8 units.
            last_delta = delta * speed * t;
            for (int i = 0; i < symbols.Length; i++)
                symbols[i].transform.localPosition -= last_delta;

            // search symbols which left the frame
            bool sort = false;
            // A symbol past finish_pos jumps back by start_pos - finish_pos and is given a new
            // symbol.
            for (int i = symbols.Length - 1; i >= 0; i--)
            {
                
                if (delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y)
                {
                    symbols[i].transform.localPosition += start_pos - finish_pos;
                    SetNextSymbol(i, symbols[i]);
                    sort = true;
                    continue;
                }

                if (delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y)
                {
                    symbols[i].transform.localPosition += start_pos - finish_pos;
                    SetNextSymbol(i, symbols[i]);
                    sort = true;
                    continue;
                }
            }

            // Keeps symbols ordered by height after wraps.
            if (sort)
            {
                SortSymbols();
            }
        }

        // stopping
        else if (reelMode == EReelMode.stop)
        {
            last_delta = delta * speed * t;
            // With 8.8 units per frame and rollBackDistance 20, the snap starts on the third
            // frame, at 26.4.
            delta_in_stop_mode += last_delta;
            // After locking, the reel runs on by rollBackDistance (stopScenario.bounceImpositionPxl)
            // and then tweens back to its rows.
            if (delta_in_stop_mode.magnitude > rollBackDistance)
            {
                reelMode = EReelMode.rotate_back;
                System.Action callback = OnReelStopSingle;

                delta_in_stop_mode = Vector3.zero;

                for (int i = 0; i < symbols_on_reel.Count; i++)
                {
                    KeyValuePair<int, UISymbol> symbol_pair = symbols_on_reel.ElementAt(i);
                    symbol_pair.Value.MoveToPosition(finish_pos + (Vector3)delta * (count - symbol_pair.Key), callback, RollBackTime);
                    // Only the first symbol's move carries the callback, so OnReelStopSingle runs
                    // once per stop.
                    callback = null;
                }
            }
            else
            {
                // Until then the reel keeps moving and wrapping, without re-sorting.
                for (int i = 0; i < symbols.Length; i++)
                {
                    symbols[i].transform.localPosition -= last_delta;

                    if (delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y)
                    {
                        symbols[i].transform.localPosition += start_pos - finish_pos;
                        SetNextSymbol(i, symbols[i]);
                        continue;
                    }

                    if (delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y)
                    {
                        symbols[i].transform.localPosition += start_pos - finish_pos;
                        SetNextSymbol(i, symbols[i]);
                        continue;
                    }
                }

            }
        }

        // removing symbols - SHIFT
        else if (reelMode == EReelMode.shift)
        {
            // Shifts move at half the spin speed.
            last_delta = delta * speed * t * 0.5f;
            for (int i = 0; i < symbols.Length; i++)
            {
                symbols[i].transform.localPosition -= last_delta;

                if (delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y)
                {
                    symbols[i].transform.localPosition += start_pos - finish_pos;
                    SetNextSymbolShift(i, symbols[i]);
                    continue;
                }

                if (delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y)
                {
                    symbols[i].transform.localPosition += start_pos - finish_pos;
                    SetNextSymbolShift(i, symbols[i]);
                    continue;
                }
            }
        }

        // removing symbols - SHIFT_BACK
        else if (reelMode == EReelMode.shift_back)
        {
            last_delta = delta * speed * t * 0.5f;
            for (int i = 0; i < symbols.Length; i++)
            {
                // Moves opposite to spinning; only the delta.y > 0 case wraps, from above
                // start_pos back by start_pos - finish_pos.
                symbols[i].transform.localPosition += last_delta;

                if (delta.y > 0 && symbols[i].transform.localPosition.y > start_pos.y)
                {
                    symbols[i].transform.localPosition -= start_pos - finish_pos;
                    SetNextSymbolShift(i, symbols[i]);
                    continue;
                }
            }
        }
    }

    

    

    void OnReelStop()
    {
        // Visible rows 0 to count - 1 that hold a listed symbol id play a short frame1 animation
        // at stop.
        if (stopScenario.activateSymbols.Length > 0)
        {
            for (int i = 0; i < symbols_on_reel.Count; i++)
            {
                KeyValuePair<int, UISymbol> symbol_pair = symbols_on_reel.ElementAt(i);
                if ((symbol_pair.Key >= 0) && (symbol_pair.Key < count) && stopScenario.activateSymbols.Contains(symbol_pair.Value.symbol.id))
                    symbol_pair.Value.SetActive(10, Color.white, false, EAnimationType.frame1);
            }
        }   

        this.reelMode = EReelMode.none;
        // Announces this reel in a MessageStopReel.
        EventAggregator.CallEvent(ESlotEvent.SlotEventReelStop, new MessageStopReel(this));
    }

    void OnReelStopSingle()
    {
        // Both paths report the reel stop; only a spin stop, not a shift, also raises
        // SlotEventReelStopSingle.
        if (reelMode != EReelMode.shift && reelMode != EReelMode.shift_back)
        {
            OnReelStop();
            EventAggregator.CallEvent(ESlotEvent.SlotEventReelStopSingle, null);    
        }
        else {
            OnReelStop();
        }
        reelMode = EReelMode.none;
        
    }

    void OnAllReelsStop(EventMessage mes)
    {
        if (stopScenario.activateSymbols.Length > 0)
        {
            for (int i = 0; i < symbols.Length; i++)
            {
                // Every symbol with a listed id, including those outside the rows, goes back to
                // normal once all reels have stopped.
                if (stopScenario.activateSymbols.Contains(symbols[i].symbol.id))
                {
                    symbols[i].SetNormal(false);
                }
            }
        }
    }

    public Vector3 GetSymbolPosition(int row)
    {
        // Relative to the reel's own position: with count 3 and delta (0, 220), row 0 is at +440
        // and row 2 at +0.
        return transform.localPosition + (Vector3)delta * (count - 1 - row);
    }

    void OnReceiveWinCombination(EventMessage mes)
    {
        MessageWinCombination combMessage = (MessageWinCombination)mes;

        // GetUpperBound(0) >= id checks that the per-reel array has an entry for this reel.
        if (combMessage.combination.win_symbols.GetUpperBound(0) >= this.id)
        {
            int[] rows = (int[])combMessage.combination.win_symbols.GetValue(this.id);
            for (int i = 0; i < rows.Length; i++)
            {
                int row = rows[i];
                // Rows flip when symbols scroll up: with count 3, row 0 becomes key 2.
                if (delta.y < 0) { row = (count - 1) - row; }
                symbols_on_reel[row].SetActive(combMessage.playingTime, combMessage.combination.color, false, combMessage.combination.animationFrame);
                // Kept so that a skip can return these symbols to normal.
                activeSymbols.Add(symbols_on_reel[row]);
            }
        }
    }

    void OnReceiveHightLightCombination(EventMessage mes)
    {
        MessageHightLightSymbols mess = (MessageHightLightSymbols)mes;

        if (mess.win_symbols.GetUpperBound(0) >= this.id)
        {
            int[] rows = (int[])mess.win_symbols.GetValue(this.id);

            for (int i = 0; i < rows.Length; i++)
            {
                int row = rows[i];
                if (delta.y < 0) { row = (this.count - 1) - row; }
                symbols_on_reel[row].SetActive(mess.hightLightTime, Color.white, false, EAnimationType.frame1);
                activeSymbols.Add(symbols_on_reel[row]);
            }
        }
    }

    void OnReceiveSkipAnimation(EventMessage mes)
    {
        // A locked reel keeps its animations through a skip.
        if (SlotGame.current.ReelIsLocked(id))
            return;

        for (int i = 0; i < activeSymbols.Count; i++)
        {
            activeSymbols[i].SetNormal(false);
        }
    }

    public void AnimateSymbolWhileReelIsLocked(int row)
    {
        if (Game.debug)
            Debug.LogWarning("####   AnimateSymbolWhileReelIsLocked");

        // Rows with no mapped symbol are ignored.
        if (symbols_on_reel.ContainsKey(row))
            symbols_on_reel[row].SetActive(10000, Color.white, true, EAnimationType.frame1);
    }
}
