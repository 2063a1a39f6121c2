/*
 * Turns a server spin response into an event message. It reads the player state, passes the game
 * state to SlotGame, and reads the reel symbols, win combinations and command queues. It then
 * builds per-reel stop scenarios. The constructor's order matters: reels are parsed before wins,
 * because WinCombination receives winResultInt. BuildReelsStopScenario runs last and walks
 * winResult, which only ParseReelsResult creates, so responses need a "reels" field. Most commands
 * are queued for later playback, but StartBonusGame can stop autospin, and LockReel fires its
 * event right away during parsing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MessageSpinResult : EventMessage
{
	public Dictionary<int, List<SymbolInfo>> winResult;
	private int[][] winResultInt;
    public float total_win = 0;

	public int[] lines = new int[0];
	public List<WinCombination> winCombinations = new List<WinCombination>();

	public PlayerState playerState;

	public List<EventInQueue> commands = new List<EventInQueue>();
	public List<EventInQueue> shiftCommands = new List<EventInQueue>();

	public Dictionary<int,ReelStopScenario> reelStopScenarios = new Dictionary<int,ReelStopScenario>();

    public int add_exp = 0;
    public float sub_money1 = 0;

    public bool big_win = false;
    public bool mega_win = false;

	public MessageSpinResult(JSON jsonData)
	{
		// playingTime is inherited from EventMessage; this message lasts 0.1.
		playingTime = 0.1f;

		if(jsonData.fields.ContainsKey("player"))
		{
			playerState = new PlayerState(jsonData.ToJSON("player"));
		}

		if(jsonData.fields.ContainsKey("state"))
		{
			SlotGame.current.ParseGameState(jsonData.ToJSON("state"));
		}

		if(jsonData.fields.ContainsKey("reels"))
		{
			ParseReelsResult(jsonData.ToJSON("reels"));
		}

		if (jsonData.fields.ContainsKey("win"))
		{
			ParseWinResult(jsonData.ToJSON("win"));
		}
		
		if(jsonData.fields.ContainsKey("commands"))
		{
			ParseCommands(jsonData);
		}

        this.add_exp = jsonData.ToInt("add_exp");
        this.sub_money1 = jsonData.ToFloat("sub_money1");

        this.big_win = jsonData.ToBoolean("big_win");
        this.mega_win = jsonData.ToBoolean("mega_win");

        BuildReelsStopScenario();
	}

	private void	ParseReelsResult(JSON json)
	{
		winResult = new Dictionary<int, List<SymbolInfo>>();
		winResultInt = json.ToArray<int[]>("values");

		for(int i = 0; i < winResultInt.Length; ++i)
		{
			List<SymbolInfo>symbols = new List<SymbolInfo>();
			for (int j = 0; j < winResultInt[i].Length; ++j)
			{
				// Each number is an index into SlotGame.current.symbols. Reel i's values [2,0]
				// become that reel's third and first symbols.
				symbols.Add(SlotGame.current.symbols[winResultInt[i][j]]);
			}
			// The dictionary key is the outer array index, so reel ids run 0..n-1 in response
			// order.
			winResult.Add(i, symbols);
		}
	}

	private void	ParseWinResult(JSON json)
	{
        total_win = json.ToFloat("total");

		JSON[] combinations = json.ToArray<JSON>("list");
		List<int> winLines = new List<int>();
		for (int i = 0; i < combinations.Length; i++)
		{
			// Only combinations with a "line" field add to lines, so lines can be shorter than
			// winCombinations.
			if (combinations[i].fields.ContainsKey("line")) {
				winLines.Add(combinations[i].ToInt("line"));
			}
			winCombinations.Add(new WinCombination(combinations[i], winResultInt));
		}
		lines = winLines.ToArray();
	}

	private void ParseCommands(JSON json)
	{
		// Replaces the empty lists created by the field initializers.
		commands = new List<EventInQueue>();
		shiftCommands = new List<EventInQueue>();

		JSON[] commandsJson = json.ToArray<JSON>("commands");
		MessageStartBonusGame bonusGameMessage = null;
		MessageGameAvailable gameAvailableMessage = null;

		for(int i = 0; i < commandsJson.Length; ++i)
		{
			string commandName = commandsJson[i].ToString("name");

			// Command names not listed here are skipped without error.
			switch(commandName)
			{
				case "HighlightSymbols":
					commands.Add(CreateCommand(ESlotEvent.SlotEventHighlightSymbols, new MessageHightLightSymbols(commandsJson[i])));
					break;

				case "StartBonusGame":
					bonusGameMessage = new MessageStartBonusGame(commandsJson[i]);
					// A double game leaves autospin running; every other bonus game stops it as
					// soon as the response is parsed.
					if (!bonusGameMessage.isDoubleGame) {
						EventAggregator.CallEvent(ESlotEvent.SlotEventStopAutoSpin, null);
					}
					commands.Add(CreateCommand(bonusGameMessage.eventType, bonusGameMessage));
					// needPause is false only for the double game, which therefore gets no pause
					// after its start command.
					if (bonusGameMessage.needPause) {
						commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
					}
					break;

				case "StartFreeSpins":
					commands.Add(CreateCommand(ESlotEvent.SlotEventStartFreeSpins, new MessageStartFreeSpins(commandsJson[i])));
					break;

				case "ShowPromotionWindow":
                    MessageShowPromotion messagePromotion = new MessageShowPromotion(commandsJson[i]);
                    // The promotion window is shown for 0.01 and is followed by a pause entry,
                    // like the other window commands.
                    messagePromotion.playingTime = 0.01f;
					commands.Add(CreateCommand(ESlotEvent.SlotEventShowPromotion, messagePromotion));
					commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
					break;

				case "ShowFreeSpinsWin":
					commands.Add(CreateCommand(ESlotEvent.SlotEventShowFreeSpinsWin, new MessageFreeSpinsResult(commandsJson[i])));
					break;

				case "ShowLevelUpBonus":
					commands.Add(CreateCommand(ESlotEvent.SlotEventLevelUp, new MessageLevelUpWindow(commandsJson[i])));
					commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
					break;

				case "HighlightCoin":
					commands.Add(CreateCommand(ESlotEvent.SlotEventHighlightCoin, new MessageHighlightCoin(commandsJson[i])));
					commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
					break;

                case "NewGameAvailable":
                    gameAvailableMessage = new MessageGameAvailable(commandsJson[i]);
                    commands.Add(CreateCommand(ESlotEvent.SlotEventShowGameAvailableWin, gameAvailableMessage));
                    commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
                    break;

                case "ShowRateUs":
                    commands.Add(CreateCommand(ESlotEvent.SlotEventShowRateUsWin, null));
                    commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
                    break;
                
				case "LockReel":
					MessageLockReels messageLockReels = new MessageLockReels(commandsJson[i]);
					// The lock event is raised right away during parsing and also queued for
					// playback.
					EventAggregator.CallEvent(ESlotEvent.SlotEventLockReels, messageLockReels);
					commands.Add(CreateCommand(ESlotEvent.SlotEventLockReels, messageLockReels));
					break;

				case "ShiftReel":
					MessageShiftReel messageShiftReel = new MessageShiftReel(commandsJson[i]);
					// Shift commands go to a separate list from commands.
					shiftCommands.Add(CreateCommand(ESlotEvent.SlotEventShiftReel, messageShiftReel));
					break;

                case "HighlightBigSymbols":
                    commands.Add(CreateCommand(ESlotEvent.SlotEventHighlightBigSymbolStart, new MessageHightLightBigSymbols(commandsJson[i])));
                    // The finish event is queued straight after the start event and carries a
                    // MessageEmpty built with 0.5f.
                    commands.Add(CreateCommand(ESlotEvent.SlotEventHighlightBigSymbolFinish, new MessageEmpty(0.5f)));
                    break;

                case "ShowArtefactsLevelUp":
                    commands.Add(CreateCommand(ESlotEvent.SlotEventShowArtefact, new MessageShowArtefact(commandsJson[i])));
                    commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
                    break;

                case "ShowAds":
                    commands.Add(CreateCommand(ESlotEvent.ShowAds, new MessageShowAds(commandsJson[i])));
                    commands.Add(CreateCommand(ESlotEvent.QueueEventPause, null));
                    break;
			}
			
		}
	}

	EventInQueue CreateCommand(ESlotEvent eventType, EventMessage mes)
	{
		// Every queued command gets a time of 0.1, whatever its type.
		return new EventInQueue(){eventType = eventType, message = mes, time = 0.1f};
	}

	private void BuildReelsStopScenario()
	{
		foreach (KeyValuePair<int, List<SymbolInfo>> kvp in this.winResult)
		{
			int reel_id = kvp.Key;
			ReelStopScenario scenario = new ReelStopScenario(reel_id);
			reelStopScenarios.Add(reel_id, scenario);
            // Replaces the scenario left on the reel by the previous spin.
            SlotGame.current.reels[reel_id].stopScenario = scenario;
		}

		if(SlotGame.CurrentSpinMode.useAnticipation)
		{
			int[] anticipationReels = SlotGame.CurrentAnticipation.anticipationReels;
			int[] symbols_ids = SlotGame.CurrentAnticipation.anticipationSymbols;
			int symbols_count = SlotGame.CurrentAnticipation.symbolsCount;

			List<int> symbols = new List<int>();

            for (int i = 0; i < anticipationReels.Length; i++)
            {
                // Adds the ids on this reel that belong to the anticipation set. Counts build up
                // across reels in anticipationReels order.
                symbols.AddRange(winResultInt[anticipationReels[i]].Where(symb => symbols_ids.Contains(symb)));
                if (symbols.GroupBy(x => x).Where(x => x.Count() >= symbols_count).Count() > 0)
                {
                    // Example: reels {0,1,2}, ids {7}, count 2, with reels [7,3,5], [2,7,4],
                    // [7,1,1]. Reel 0 gives [7] and nothing happens. Reel 1 gives [7,7], so
                    // symbols becomes [7] and anticipation builds from reel 1. Reel 2 makes [7,7]
                    // again, so it rebuilds from reel 2.
                    symbols = symbols.GroupBy(x => x).Where(x => x.Count() >= symbols_count).Select(x => x.Key).ToList();
                    BuildAnticipation(anticipationReels[i], symbols);
                }
            }
		}
	}

    private void BuildAnticipation(int reel_id_start, List<int> symbols_ids)
    {
        // GetUpperBound(0) is the last reel index, so starting on the last reel leaves nothing to
        // slow.
        if (reel_id_start == winResultInt.GetUpperBound(0))
            return;
        // Uses winResultInt's reel count to index SlotGame.current.reels, and each of those reels
        // needs a stopScenario from BuildReelsStopScenario.
        for(int i = 0; i <= winResultInt.GetUpperBound(0); ++i)
        {
            // Reels after the start get the slower anticipation timing, speed and bounce. Example:
            // with 5 reels and start 1, reels 2–4 are slowed.
            if (i > reel_id_start)
            {
                SlotGame.current.reels[i].stopScenario.addTimeRotation = SlotGame.CurrentAnticipation.addTimeRotation;
                SlotGame.current.reels[i].stopScenario.SetBounceDuration(SlotGame.CurrentAnticipation.bounceDuration);
                SlotGame.current.reels[i].stopScenario.SetBounceImpositionPxl(SlotGame.CurrentAnticipation.bounceImpositionPxl);
                SlotGame.current.reels[i].stopScenario.reelSpeed = SlotGame.CurrentAnticipation.reelSpeed;
                SlotGame.current.reels[i].stopScenario.activateSymbols = symbols_ids.ToArray();
                SlotGame.current.reels[i].stopScenario.anticipationActive = true;
            }
            else
            {
                // Reels up to and including the start only mark the symbols and activate
                // anticipation, keeping their normal timing.
                SlotGame.current.reels[i].stopScenario.activateSymbols = symbols_ids.ToArray();
                SlotGame.current.reels[i].stopScenario.anticipationActive = true;
            }
        }
    }
}
