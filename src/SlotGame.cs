/*
 * Runs one slot machine scene: it loads the game's asset bundle, gets config and state from the
 * game server, and drives each spin through the event aggregator. Start loads the resources, and
 * start_game's reply goes to OnGetGameConfig, which parses the config and then either parses the
 * state in the same reply or requests it. A spin goes OnSpin, then the server spin request, then
 * the stop, then the per-reel stop events, then a queue of win, bonus and follow-up events built
 * by FillQueueEvents. Bet, lines and free-spin counts live here and raise static change callbacks,
 * and other code reaches this instance through the static current set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SlotGame : MonoBehaviour {
	/// <summary>
	/// Set in Awake; CurrentSpinMode, CurrentAnticipation and the spin coroutines read through it,
	/// so they need an instance that has woken.
	/// </summary>
	public static SlotGame current;
	public UIRoot root;
	private bool m_boostEnable = false;
	public UI2DSprite background1;
	public UI2DSprite background2;

	public static Action<int> OnLinesChange;
	public static Action<float> OnBetChange;
	public static Action OnFreeSpinsChanged;


	private int m_free_spins = 0;
	private int m_current_free_spin = 0;
	private int m_new_free_spins = 0;
	private float m_free_spins_win = 0;
	private int m_coins = 0;
	[System.NonSerialized]
	public int activeExDepth = 0;

	/// <summary>
	/// An equal value does nothing; a new value fires OnLinesChange and then redraws the lines
	/// through SlotLineController.
	/// </summary>
	public int lines {
		get { 
			return m_lines;
		}
		set {
			if (m_lines != value) {
				m_lines = value;
				if(OnLinesChange != null)
					OnLinesChange(value);

				SlotLineController.current.ShowLines(lines);			
			}
		}
	}

	/// <summary>
	/// Unlike lines, every assignment fires OnBetChange, even with an unchanged value.
	/// </summary>
	public float bet {
		get { 
			return m_bet;
		}
		set {
			m_bet = value;
			if(OnBetChange != null)
				OnBetChange(value);
		}
	}

	/// <summary>
	/// Stake per spin: 20 lines at a bet of 0.5 gives 10. CanSpin compares the same product with
	/// the player's money.
	/// </summary>
	public float totalBet {
		get {
			return m_lines * m_bet;
		}
	}

	public int free_spins {
		get { 
			return m_free_spins;
		}
		set {
			if (m_free_spins != value) {
				m_free_spins = value;
				if(OnFreeSpinsChanged != null)
					OnFreeSpinsChanged();
			}
		}
	}

	public int current_free_spin {
		get { 
			return m_current_free_spin;
		}
		set {			
			m_current_free_spin = value;					
		}
	}

	public int new_free_spins {
		get { 
			return m_new_free_spins;
		}
		set {
			if (m_new_free_spins != value) {
				m_new_free_spins = value;				
			}
		}
	}

	public float free_spins_win {
		get { 
			return m_free_spins_win;
		}
	}

	public int coins {
		get { 
			return m_coins;
		}
		set { 			
			m_coins = value;
		}
	}


	/// <summary>
	/// Allowed line and bet steps; these defaults hold until ParseGameConfig replaces them with the
	/// server's increments.
	/// </summary>
	private int[] line_array = new int[]{ 1 };
	private float[] bets_array = new float[]{ 1 };


	public GameResourcesPack resourcesPack;

	internal Dictionary<int, SymbolInfo> symbols = new Dictionary<int, SymbolInfo>();


	public UIReel[] reels = new UIReel[0];
	/// <summary>
	/// Filled once from config and keyed by mode name, such as the "autoSpin" that SetSpinMode
	/// looks up.
	/// </summary>
	internal Dictionary<string, SpinMode> spinModeDic = new Dictionary<string ,SpinMode>  ();
	private SpinMode m_spinMode = new SpinMode();
	private SpinAnticipation m_anticipation =  new SpinAnticipation();

	/// <summary>
	/// Ids of reels held still for the next spin; OnSpin clears it and OnLockReels refills it.
	/// </summary>
	private List<int> lockedReels = new List<int>();

	/// <summary>
	/// Null from OnSpin until the server's spin reply arrives; the stop and can-stop coroutines
	/// poll it for that.
	/// </summary>
	private MessageSpinResult currentSpinResult;

	AssetBundle bundle;

	public static SpinMode CurrentSpinMode {
		get { 
			return current.m_spinMode;
		}
	}
	public static SpinAnticipation CurrentAnticipation {
		get { 
			return current.m_anticipation;
		}
	}

	private int m_lines = 1;
	private float m_bet = 1;

	[System.NonSerialized]
	public  int normalDepth = -10;
	[System.NonSerialized]
	public  int activeDepth = -6;

		

	public List<FrameInfo> frames = new List<FrameInfo>();



	/// <summary>
	/// Each listener added here is removed one for one in OnDestroy, so a handler added to one list
	/// must be added to the other too.
	/// </summary>
	private void Awake() {
		current = this;			

		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventTrySpin, OnTrySpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventReelStopSingle, OnReelStop);
		EventAggregator.AddListener(ESlotEvent.SlotEventStopClick, StopClick);
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, StopEventQueue);
		EventAggregator.AddListener(ESlotEvent.SlotEventBigWin, OnBigWin);
		EventAggregator.AddListener(ESlotEvent.SlotEventMegaWin, OnMegaWin);
		EventAggregator.AddListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
		EventAggregator.AddListener(ESlotEvent.SlotEventStartBonusGame, OnStartBonusGame);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowArtefact, OnNewArtefact);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowRateUsWin, OnRateUs);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowGameAvailableWin, OnNewGame);
		EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols, OnHighlightSymbols);
		EventAggregator.AddListener(ESlotEvent.SlotEventLockReels, OnLockReels);
		EventAggregator.AddListener(ESlotEvent.SlotEventHighlightBigSymbolStart, OnHighlightBigSymbolStart);
		EventAggregator.AddListener(ESlotEvent.SlotEventHighlightBigSymbolFinish, OnHighlightBigSymbolFinish);
	}

	/// <summary>
	/// Tears down in order: set the transition, unload the bundle together with its loaded assets,
	/// detach the handlers, drop pending queued events before announcing the unload, and store this
	/// game's id under last_game_id.
	/// </summary>
	void OnDestroy() {
		Transition.Set (true);
		if (bundle != null) {
			bundle.Unload(true);		
		}
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventTrySpin, OnTrySpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventReelStopSingle, OnReelStop);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStopClick, StopClick);	
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, StopEventQueue);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventBigWin, OnBigWin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventMegaWin, OnMegaWin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStartBonusGame, OnStartBonusGame);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowArtefact, OnNewArtefact);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowRateUsWin, OnRateUs);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowGameAvailableWin, OnNewGame);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols, OnHighlightSymbols);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockReels, OnLockReels);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightBigSymbolStart, OnHighlightBigSymbolStart);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightBigSymbolFinish, OnHighlightBigSymbolFinish);
		EventAggregator.ClearQueue ();
		EventAggregator.CallEvent(ESlotEvent.SlotEventOnSlotUnloaded, null);
		PlayerPrefs.SetInt ("last_game_id", Game.current.currentGame.id);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Takes the first asset in the bundle as the resource pack root, and runs Init before its
	/// background and symbols are read. A download error is only logged, so nothing here goes on to
	/// StartGame.
	/// </summary>
	private IEnumerator LoadResources() {
		WWW www = new WWW(Game.current.currentGame.cacheUrl);
		yield return www;
		if(www.error != null) {
			if(Game.debug) Debug.LogWarning(www.error);
		} else {
			bundle = www.assetBundle;
			GameObject go = bundle.LoadAsset<GameObject>(bundle.GetAllAssetNames()[0]);
			resourcesPack = go.GetComponent<GameResourcesPack>();

			resourcesPack.Init();
			background1.sprite2D = resourcesPack.background;
			background1.border = resourcesPack.background.border;
			background2.sprite2D = resourcesPack.background;
			// Keyed by symbol id for ParseGameConfig's reel lookups; Dictionary.Add throws if two
			// symbols share an id.
			foreach(SymbolInfo info in resourcesPack.symbols) {
				symbols.Add(info.id, info);
			}
			OnResourcesLoaded();
		}
		// Disposed whether or not the download succeeded.
		www.Dispose();
		www = null;
		yield return 0;
	}



	private void OnResourcesLoaded() {
		StartGame();
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(LoadResources());
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// Its reply goes to the same handler as GetGameConfig, so the start request both configures
	/// the game and may carry the first state.
	/// </summary>
	private void StartGame() {
		var options = new Dictionary<string, object> {
			{"game_id", Game.current.currentGame.game_id}
		};
		GameServer.current.Request("games/start_game", "POST", options, OnGetGameConfig);
	}

	private void GetGameConfig() {
		Dictionary<string, object> options;
		
		options = new Dictionary<string, object>{
			{"game_id", Game.current.currentGame.game_id}
		};
		GameServer.current.Request("games/config", "POST", options, OnGetGameConfig);
	}

	/// <summary>
	/// For example, a reply with both config and state is parsed fully with no further request,
	/// while one with config alone is parsed and then followed by a games/state request.
	/// </summary>
	private void OnGetGameConfig(RequestData result) {
		if(result.isSuccess) {
			JSON data = result.Result;
			if(data.fields.ContainsKey("config")) {
				ParseGameConfig(data.ToJSON("config"));
			}
			// A reply that also holds the state is handled as a state reply.
			if(data.fields.ContainsKey("config") && data.fields.ContainsKey("state")) {
				OnGetGameState(result);
				return;
			}
		}
		// Reached on failure or when the reply lacks config or state; falls back to a separate
		// state request.
		GetGameState();
	}

	internal void GetGameState() {
		Dictionary<string, object> options;
		
		options = new Dictionary<string, object>{
			{"game_id", Game.current.currentGame.game_id}
		};
		GameServer.current.Request("games/state", "POST", options, OnGetGameState);
	}

	/// <summary>
	/// A failed reply returns before Transition.Set(false) is reached.
	/// </summary>
	private void OnGetGameState(RequestData result) {
		if(!result.isSuccess)
			return;
		JSON data = result.Result;
		if(data.fields.ContainsKey("state")) {
			ParseGameState(data.ToJSON("state"));
		}

		if(data.fields.ContainsKey("player")) {
			Player.UpdatePlayer(data.ToJSON("player"));
		}				
			

		// Called directly because the free_spins setter stays silent when the parsed count equals
		// the old one.
		if (free_spins > 0) {
			EventAggregator.CallEvent(ESlotEvent.SlotEventStartFreeSpins, null);
			if (OnFreeSpinsChanged != null)
				OnFreeSpinsChanged ();
		}

		Transition.Set (false);

	}

	private bool gameIsInited = false;

	/// <summary>
	/// The increments are refreshed on every call, as after OnLevelUp's GetGameConfig. Reels, spin
	/// modes and anticipation are read only on the first call, guarded by gameIsInited, which also
	/// keeps spinModeDic.Add from meeting duplicate keys.
	/// </summary>
	public void ParseGameConfig(JSON json) {
		line_array = json.ToArray<int>("line_increment");
		bets_array = json.ToArray<float>("bet_increment");
		if(gameIsInited)
			return;

		if(json.fields.ContainsKey("reels")) {
			MessageInitReels mess = new MessageInitReels();

			JSON[] jsonReels = json.ToArray<JSON>("reels");
			mess.reels = new Dictionary<int, List<SymbolInfo>>();
			for(int i = 0; i < jsonReels.Length; i++) {
				int reelId = jsonReels[i].ToInt("id");
				int[] reelSlotIds = jsonReels[i].ToArray<int>("slot");
				List<SymbolInfo> symbols = new List<SymbolInfo>();
				for(int j = 0; j < reelSlotIds.Length; j++) {
					// this.symbols is the loaded field, shadowed by the local list; an id missing
					// from the pack throws. After the reverse, slots [3, 7, 1] leave the reel
					// holding symbols 1, 7, 3.
					symbols.Add(this.symbols[reelSlotIds[j]]);
				}
				symbols.Reverse();
				mess.reels.Add(reelId, symbols);
			}

			mess.start_positions = json.ToArray<int>("start_positions");
			EventAggregator.CallEvent(ESlotEvent.SlotEventReceiveReels, mess);
		}

		if(json.fields.ContainsKey("spinModes")) {
			JSON[] jsonSpinModes = json.ToArray<JSON>("spinModes");
			foreach(JSON spinModeListItem in jsonSpinModes) {
				foreach(KeyValuePair<string, object> spinModesItem in spinModeListItem.fields) {
					spinModeDic.Add(spinModesItem.Key, new SpinMode((JSON)spinModesItem.Value) );
				}
			}
		}

		if (json.fields.ContainsKey ("anticipationParameters")) {
			m_anticipation = new SpinAnticipation (json.ToJSON ("anticipationParameters"));
		}

		gameIsInited = true;

		// Sent once, after the first full parse, carrying the resource pack set by LoadResources.
		EventAggregator.CallEvent(ESlotEvent.SlotEventOnSlotLoaded, new MessageOnSlotLoaded(resourcesPack));
	}

	/// <summary>
	/// Each setter fires its own events as it runs: the bet always fires, the lines redraw only if
	/// the count differs, and the mode is applied last.
	/// </summary>
	public void ParseGameState(JSON json) {

		new_free_spins = json.ToInt("new_free_spins");

		current_free_spin = json.ToInt("current_free_spin");		
		free_spins = json.ToInt("free_spins");
		m_free_spins_win = json.ToFloat ("free_spins_win");

		coins = json.ToInt("coins");
		bet = json.ToFloat("last_bet");
		lines = json.ToInt("last_lines");

		SetSpinMode(json.ToString("mode"));
	}

	/// <summary>
	/// Auto mode overrides the requested name when an "autoSpin" mode exists. An unknown name keeps
	/// the current mode, and SpinModeChanged fires only when the mode differs.
	/// </summary>
	public void SetSpinMode(string spinModeName) {
		if (UISpinButton.current.IsAutoMode && spinModeDic.ContainsKey ("autoSpin")) {
			spinModeName = "autoSpin";
		}
		if(spinModeDic.ContainsKey(spinModeName) && m_spinMode != spinModeDic[spinModeName]) {
			m_spinMode = spinModeDic[spinModeName];
			EventAggregator.CallEvent(ESlotEvent.SlotEventSpinModeChanged, null);
		}
	}

	/// <summary>
	/// Steps to the next line count and wraps from the last entry to the first. A count not in the
	/// array gives IndexOf -1, so it goes to entry 0.
	/// </summary>
	public void IncrementLines() {
		int currentLinesIndex = Array.IndexOf(line_array, m_lines) + 1;
		currentLinesIndex = currentLinesIndex >= line_array.Length ? 0 : currentLinesIndex;
		lines = line_array[currentLinesIndex];
	}

	/// <summary>
	/// Mirror of IncrementLines: from entry 0 it wraps to the last entry. An unknown count gives -1
	/// - 1 = -2 and also lands on the last entry.
	/// </summary>
	public void DecrementLines() {
		int currentLinesIndex = Array.IndexOf(line_array, m_lines) - 1;
		currentLinesIndex = currentLinesIndex < 0 ? line_array.Length - 1 : currentLinesIndex;
		lines = line_array[currentLinesIndex];
	}

	/// <summary>
	/// Wraps the same way as the lines, but matches by exact float equality, so a bet not exactly
	/// in bets_array restarts at the first entry.
	/// </summary>
	public void IncrementBet() {
		int currentBetIndex = Array.IndexOf(bets_array, m_bet) + 1;
		currentBetIndex = currentBetIndex >= bets_array.Length ? 0 : currentBetIndex;
		bet = bets_array[currentBetIndex];
	}

	public void DecrementBet() {
		int currentBetIndex = Array.IndexOf(bets_array, m_bet) - 1;
		currentBetIndex = currentBetIndex < 0 ? bets_array.Length - 1 : currentBetIndex;
		bet = bets_array[currentBetIndex];
	}

	/// <summary>
	/// Takes the last entry of each array, setting the bet before the lines.
	/// </summary>
	public void SetMaxBet() {
		bet = bets_array[bets_array.Length - 1];
		lines = line_array[line_array.Length - 1];
	}

	public bool ReelIsLocked(int reel_id) {
		return lockedReels.Contains(reel_id);
	}

	/// <summary>
	/// Keeps the reels array order: ids 0-4 with 1 and 3 locked give [0, 2, 4].
	/// </summary>
	public List<int> GetReelsForSpin() {
		List<int> list = new List<int>();
		for(int i = 0; i < reels.Length; i++) {
			if(!lockedReels.Contains(reels[i].id)) {
				list.Add(reels[i].id);
			}
		}
		return list;
	}

	/// <summary>
	/// Linear search; returns null when no frame has the id.
	/// </summary>
	public FrameInfo GetFrameInfo(int id) {
		foreach(FrameInfo info in frames) {
			if(info.id == id) {
				return info;
			}
		}
		return null;
	}


	/// <summary>
	/// Free spins skip the money check. Otherwise money1 must cover bet × lines, for example 40 for
	/// 20 lines at 2. When it does not, the out-of-money dialog opens before false is returned.
	/// </summary>
	public bool CanSpin() {
		
		if (free_spins > 0)
			return true;

		if (Player.current.money1 >= m_bet * m_lines)
			return true;	

		var options = new Dictionary<string, object> { { "type", "coin" } };
		DialogManager.ShowDialog(EDialogType.MoneyFinishDialog, options);

		return false;

	}

	private int stop_reels_counter = 0;
	#region Spin and events

	/// <summary>
	/// Resets the per-spin state before the two coroutines start, so both wait on a fresh null
	/// result.
	/// </summary>
	private void OnSpin(EventMessage mes) {
		lockedReels.Clear();
		currentSpinResult = null;
		stop_reels_counter = reels.Length;
		StartCoroutine(WaitAndSendSpin());
		StartCoroutine(WaitAndCanStop());
	}

	/// <summary>
	/// The request goes out 0.2 s after the spin starts, with the bet and lines as they are at that
	/// moment.
	/// </summary>
	private IEnumerator WaitAndSendSpin() {
		yield return new WaitForSeconds(0.2f);
		var parameters = new Dictionary<string, object>{
			{"game_id", Game.current.currentGame.game_id},			
			{"bet", current.bet},
			{"lines", current.lines}
		};

		GameServer.current.Request("games/spin", "POST", parameters, OnGetResultSpin);
		yield return 0;
	}

	/// <summary>
	/// Stopping is offered no sooner than 0.6 s after the spin, and only once a result exists,
	/// checked every 0.1 s.
	/// </summary>
	private IEnumerator WaitAndCanStop() {
		yield return new WaitForSeconds(0.6f);
		while(currentSpinResult == null) {
			yield return new WaitForSeconds(0.1f);
		}

		EventAggregator.CallEvent(ESlotEvent.SlotEventCanStop, null);
		yield return 0;
	}

	private void OnGetResultSpin(RequestData result) {
		if(Game.debug) Debug.LogWarning("## OnGetResultSpin = "+result.isSuccess);	
		if(result.isSuccess) {
			currentSpinResult = new MessageSpinResult(result.Result);
			EventAggregator.CallEvent(ESlotEvent.SlotEventReceiveSpinResult, currentSpinResult);

			// Started by name so StopClick can cancel it with StopCoroutine under the same name.
			StartCoroutine("WaitAndStopReels");
		}
	}

	/// <summary>
	/// Automatic stop after the mode's spinDuration. It raises StopClick with a null message, so
	/// the reels are not marked as stopped by the button.
	/// </summary>
	private IEnumerator WaitAndStopReels() {
		yield return new WaitForSeconds(CurrentSpinMode.spinDuration);
		if (currentSpinResult != null) {
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, null);
		} else {
			while(currentSpinResult == null) {
				yield return new WaitForSeconds(0.1f);
			}
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, null);
		}
		yield return 0;
	}

	/// <summary>
	/// Ignored until a result exists. A non-null message marks every reel as stopped by the button.
	/// In both cases the automatic stop is cancelled and the server's winResult is sent with the
	/// stop.
	/// </summary>
	private void StopClick(EventMessage mes) {

		if(currentSpinResult != null) {
			if(mes != null) {
				foreach(UIReel r in reels) {
					r.stopScenario.byStopButton = true;
				}
			}
			StopCoroutine("WaitAndStopReels");

			MessageStop messageStop = new MessageStop();			
			messageStop.reels = currentSpinResult.winResult;
			EventAggregator.CallEvent(ESlotEvent.SlotEventStop, messageStop);
		}
	}

	/// <summary>
	/// Each single-reel stop rechecks all the reels. Only when every reel's mode is none are the
	/// all-stop event sent and the follow-up queue built and run.
	/// </summary>
	private void OnReelStop(EventMessage mes) {
		stop_reels_counter--;
		bool allStop = true;
		for(int i = 0; i < reels.Length; i++) {
			if(reels[i].reelMode != EReelMode.none)
				allStop = false;
		}

		if(allStop) {
			EventAggregator.CallEvent(ESlotEvent.SlotEventAllReelsStop, this.currentSpinResult);
			FillQueueEvents();
			EventAggregator.ExecuteQueue();
		}
	}

	/// <summary>
	/// FillQueueEvents queues this event last in the free-spin and auto path, so the queue empties
	/// itself right after the chained spin is raised.
	/// </summary>
	private void StopEventQueue(EventMessage mes) {
		EventAggregator.ClearQueue();
	}

	/// <summary>
	/// Each entry waits 0.1 s or its message's playingTime. The order is win, shift commands, show
	/// lines, big and mega win each followed by a pause, server commands, unlock buttons, then the
	/// looped win combinations. CanSpin comes right after the shift commands when there are no
	/// commands, and after the unlock otherwise.
	/// </summary>
	private void FillQueueEvents() {
		EventAggregator.AddEventToQueue(ESlotEvent.SlotEventWin, currentSpinResult, 0.1f);

		
		foreach(EventInQueue command in currentSpinResult.shiftCommands) {
			EventAggregator.AddEventToQueue(command.eventType, command.message, command.message == null ? 0.1f : command.message.playingTime);
		}

		if(currentSpinResult.commands.Count == 0) {	
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventCanSpin, null, 0.1f);	
		}

		if(currentSpinResult.lines.Length > 0) {
			MessageShowLines linesMes =  new MessageShowLines(currentSpinResult.lines);
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventShowLines, linesMes, linesMes.playingTime);
		}

		if(currentSpinResult.big_win) {
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventBigWin, null, 0.1f);	
			EventAggregator.AddEventToQueue(ESlotEvent.QueueEventPause, null, 0.1f);	
		}

		if (currentSpinResult.mega_win) {
			EventAggregator.AddEventToQueue (ESlotEvent.SlotEventMegaWin, null, 0.1f);
			EventAggregator.AddEventToQueue (ESlotEvent.QueueEventPause, null, 0.1f);
		}

		foreach(EventInQueue command in currentSpinResult.commands) {
			EventAggregator.AddEventToQueue(command.eventType, command.message, command.message == null ? 0.1f : command.message.playingTime);
		}

		EventAggregator.AddEventToQueue(ESlotEvent.SlotEventUnlockButtons, null, 0.1f);	

		if(currentSpinResult.commands.Count > 0) {
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventCanSpin, null, 0.1f);	
		}


		// The start and finish markers bracket the combinations only when there is at least one.
		if(currentSpinResult.winCombinations.Count > 0) {
			EventAggregator.AddEventToQueue(ESlotEvent.QueueEventStartLoop, null, 0.1f);
		}
		foreach(WinCombination combination in currentSpinResult.winCombinations) {
			combination.color = SlotLineController.GetLineColor(combination.line_id);			
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventShowWinCombination, new MessageWinCombination(combination), combination.playingTime);
		}
		
		if(currentSpinResult.winCombinations.Count > 0) {
			EventAggregator.AddEventToQueue(ESlotEvent.QueueEventFinishLoop, null, 0.1f);
		}

		// Free spins or auto mode turn the sequence into a chained spin. TrySpin checks the money,
		// and the unlock and the win loop are taken out. CanSpin is also taken out when the mode
		// forbids spinning, and the combination displays too in auto mode. Then the button is
		// locked, a losing spin gets a 0.5 s gap, and a new Spin for the unlocked reels follows.
		if(free_spins > 0 || UISpinButton.current.IsAutoMode) {
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventTrySpin, null, 0);
			if(!CurrentSpinMode.canSpin) {
				EventAggregator.RemoveEventFromQueue(ESlotEvent.SlotEventCanSpin);
			}
			if(UISpinButton.current.IsAutoMode) {
				EventAggregator.RemoveEventFromQueue(ESlotEvent.SlotEventShowWinCombination);
			}
			EventAggregator.RemoveEventFromQueue(ESlotEvent.SlotEventUnlockButtons);
			EventAggregator.RemoveEventFromQueue(ESlotEvent.QueueEventStartLoop);
			EventAggregator.RemoveEventFromQueue(ESlotEvent.QueueEventFinishLoop);
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventLockSpinButton, null, 0);
			if(currentSpinResult.winCombinations.Count == 0) {
				EventAggregator.AddEventToQueue(ESlotEvent.QueueEventEmptyEvent, null, 0.5f);
			}
			MessageSpin mes = new MessageSpin(new int[0]);
			mes.reels = GetReelsForSpin();
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventSpin, mes, 0);
			EventAggregator.AddEventToQueue(ESlotEvent.SlotEventSkipWinAnimation, null, 0);
		}
	}
	#endregion


	/// <summary>
	/// Advances every reel once per frame with the smoothed frame time, after the frame's Update
	/// calls.
	/// </summary>
	private void LateUpdate() {
		float delta = Time.smoothDeltaTime;
		for(int i = 0; i < reels.Length; i++) {
			reels[i].MLateUpdate(delta);
		}
	}

	private void OnBigWin(EventMessage mes) {
		DialogManager.ShowDialog(EDialogType.BigWinDialog, null);
	}
	private void OnMegaWin(EventMessage mes) {
		DialogManager.ShowDialog(EDialogType.MegaWinDialog, null);
	}
	/// <summary>
	/// Also refetches config, which refreshes the line and bet increments and may lead to a state
	/// reply.
	/// </summary>
	private void OnLevelUp(EventMessage mes) {
		Dictionary<string, object> options = new Dictionary<string, object> {
			{"message", mes}
		};
		DialogManager.ShowDialog(EDialogType.LevelUpDialog, options);
		GetGameConfig();
	}

	private void OnStartBonusGame(EventMessage mes) {
		MessageStartBonusGame message = (MessageStartBonusGame)mes;
		EDialogType dialogType = message.gameType;
		var options = new Dictionary<string, object> {
			{"json", message.jsonBonusGameData}
		};
		DialogManager.ShowDialog(dialogType, options);
	}

	private void OnNewArtefact(EventMessage mes) {
		MessageShowArtefact message = (MessageShowArtefact)mes;
		var options = new Dictionary<string, object> {
			{"name", message.artifactName}
		};
		DialogManager.ShowDialog(EDialogType.ArtefactDialog, options);
	}
	private void OnRateUs(EventMessage mes) {
		DialogManager.ShowDialog(EDialogType.RateUsDialog, null);
	}
	private void OnNewGame(EventMessage mes) {
		MessageGameAvailable message = (MessageGameAvailable)mes;
		var options = new Dictionary<string, object> {
			{"new_game", message}
		};
		DialogManager.ShowDialog(EDialogType.MapDialog, options);
		Game.current.UpdateGameList();
	}

	/// <summary>
	/// Raised from the queue before a chained spin. If money and free spins both fall short, the
	/// queue is cleared so the queued Spin never fires, auto spin is stopped and spinning is
	/// enabled again.
	/// </summary>
	private void OnTrySpin(EventMessage mes) {
		if(!CanSpin()) {
			EventAggregator.ClearQueue();
			if(UISpinButton.current.IsAutoMode) {
				EventAggregator.CallEvent(ESlotEvent.SlotEventStopAutoSpin, null);
			}
			EventAggregator.CallEvent(ESlotEvent.SlotEventCanSpin, null);
		}
	}

	private void OnHighlightSymbols(EventMessage mes) {

	}

	/// <summary>
	/// Copies the ids, since OnSpin clears lockedReels and the message is played again from the
	/// queue once the reels have stopped and their symbols can animate.
	/// </summary>
	private void OnLockReels(EventMessage mes) {
		lockedReels = new List<int>(((MessageLockReels)mes).lockedReels);
		foreach(UIReel reel in reels) {
			// The loop condition also ends at once for unlocked reels, so only locked reels
			// animate their rows.
			for(int i = 0; lockedReels.Contains(reel.id) && i < reel.count; i++)
				reel.AnimateSymbolWhileReelIsLocked(i);
		}
	}

	private List<UISymbol> bigSymbols = new List<UISymbol>();

	/// <summary>
	/// Animates every visible row of the width reels from startReelId until the finish event.
	/// </summary>
	private void OnHighlightBigSymbolStart(EventMessage mes) {
		MessageHightLightBigSymbols message = (MessageHightLightBigSymbols)mes;
		// i indexes reels by position, not by reel id, so startReelId + width must stay within the
		// array.
		for(int i = message.startReelId; i < message.startReelId + message.width; i++) {
			for(int j = 0; j < reels[i].count; j++) {
				bigSymbols.Add(GetSymbolOnReel(i, j));
				GetSymbolOnReel(i, j).SetActive(message.playingTime, Color.white, false, EAnimationType.frame1);
			}
		}
	}

	/// <summary>
	/// Resets every symbol the start handler collected and empties the list, so the next start
	/// begins fresh.
	/// </summary>
	private void OnHighlightBigSymbolFinish(EventMessage mes) {
		bigSymbols.ForEach(symbol => symbol.SetNormal());
		bigSymbols.Clear();
	}

	/// <summary>
	/// Both arguments are array positions, in reels and in symbols_on_reel.
	/// </summary>
	public UISymbol GetSymbolOnReel(int reel_id, int pos_on_reel) {
		return reels[reel_id].symbols_on_reel[pos_on_reel];
	}
	public void GoToLobby() {
		Game.current.LoadScene("lobby");
	}
}
