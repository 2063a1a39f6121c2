/*
 * Drives the slot machine end to end: loading, spins and their replies, bet and line steps, the
 * coin check, autospin, free spins, big and mega wins, level-up and reel commands. Tests read reel
 * contents through Symbol, which sorts a reel's symbols by local y so the order matches the
 * screen, and Rows, which reads the three visible ids of a reel from top to bottom. Win displays
 * are observed by counting EventAggregator events with listeners added before the spin. The flow
 * is always ToSlot, then Spin or clicks, then time advanced until a condition holds, with server
 * paths and request bodies checked afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotTests : GameTest
{
	static int[] Rows(int reel)
	{
		// Reads rows 0 to 2 in turn, giving ids from the top row down.
		return Enumerable.Range(0, 3).Select(row => Symbol(reel, row).symbol.id).ToArray();
	}

	/// <summary>Row 0 is the top visible one; one spare symbol sits above the rows.</summary>
	static UISymbol Symbol(int reel, int row)
	{
		// Sorting by descending y puts the topmost symbol first; adding one to the row skips the
		// spare symbol.
		return SlotGame.current.reels[reel].symbols.OrderByDescending(s => s.transform.localPosition.y).ElementAt(row + 1);
	}

	[Fact]
	public void TheMachineLoadsItsPackReelsAndSpinModesThroughStartGame()
	{
		ToSlot();
		SlotGame game = SlotGame.current;
		Assert.Equal("slot", Application.loadedLevelName);
		// Loading goes through games/start_game alone, without a separate state request.
		Assert.Contains("games/start_game", Paths);
		Assert.DoesNotContain("games/state", Paths);
		Assert.Equal(1, game.resourcesPack.game_id);
		// Reel 1's strip 2..9,0,1 is reversed and starts at position 2: from the bottom up 8, 7, 6, 5, 4.
		Assert.Equal(new[] { 8, 7, 6, 5, 4 }, game.reels[1].symbols.Select(s => s.symbol.id));
		// The spin mode and anticipation values come from the loaded machine: a spin duration of 1
		// and symbol 0 as the anticipation symbol.
		Assert.Equal(1f, SlotGame.CurrentSpinMode.spinDuration);
		Assert.Equal(new[] { 0 }, SlotGame.CurrentAnticipation.anticipationSymbols);
		// Defaults after loading are a bet of 1 on 20 lines, with the lines label matching and
		// spinning allowed.
		Assert.Equal(1f, game.bet);
		Assert.Equal(20, game.lines);
		Assert.Equal("20", SlotLineController.current.linesCountText.text);
		Assert.True(UISpinButton.current.button.isEnabled);
	}

	[Fact]
	public void ASpinLandsOnTheRepliedSymbolsShowsTheWinAndLoopsItsCombinations()
	{
		ToSlot("slot_win");
		int shown = 0;
		// The listener is registered before the spin so that every combination shown is counted.
		EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, m => shown++);
		Spin();
		// The spin button stays disabled until the reels have stopped.
		Assert.False(UISpinButton.current.button.isEnabled);
		Assert.True(EngineHost.RunUntil(() => UISpinButton.current.button.isEnabled));
		// The stop button: a second click stops the reels before the mode's spin duration.
		Spin();
		bool stopped = false;
		EventAggregator.AddListener(ESlotEvent.SlotEventAllReelsStop, m => stopped = true);
		Assert.True(EngineHost.RunUntil(() => stopped, 1f));
		// One stop sound for the click, none for the reels it stopped.
		Assert.Single(Object.FindObjectsOfType<GameSound>(), s => s.name == "reelSingleStop");
		Assert.True(EngineHost.RunUntil(() => shown > 0, 3f));
		// The spin request carries the current line count.
		Assert.Contains("\"lines\":20", server.Requests.Last(r => r.Path == "games/spin").Body);
		// The landed rows match the server's reply for reels 0, 2 and 4.
		Assert.Equal(new[] { 1, 2, 3 }, Rows(0));
		Assert.Equal(new[] { 1, 4, 2 }, Rows(2));
		Assert.Equal(new[] { 6, 7, 2 }, Rows(4));
		Assert.Equal("50", DoubleButtonControl.current.winControl.winCountText.text);
		Assert.Equal(5030, Player.current.money1);
		// After eight more seconds the combinations have been shown at least four times and the
		// queue is still running, so the display keeps looping until something interrupts it.
		EngineHost.RunFor(8f);
		Assert.True(shown >= 4);
		Assert.True(EventAggregator.current.queueIsRuning);
		// The next spin ends the loop.
		Spin();
		// A new spin stops that loop at once and clears the win label.
		Assert.False(EventAggregator.current.queueIsRuning);
		Assert.Equal("", DoubleButtonControl.current.winControl.winCountText.text);
		// Back to normal, a symbol takes its sprite's pivot, normalized: the blank sprites' centre.
		Assert.All(Object.FindObjectsOfType<UISymbol>(), s => Assert.Equal(new Vector2(0.5f, 0.5f), s.GetComponentInChildren<SpriteRenderer>().GetComponent<RectTransform>().pivot));
	}

	static void Click(string control, string button)
	{
		// Finds the first MonoBehaviour in the scene whose GameObject has the given name and
		// clicks the named button under it; First throws if there is none.
		Click(Object.FindObjectsOfType<MonoBehaviour>().First(c => c.name == control), button);
	}

	/// <summary>An active symbol draws above the normal ones.</summary>
	static bool Active(UISymbol symbol)
	{
		// Only the exact order -2 counts as active.
		return symbol.GetComponentInChildren<SpriteRenderer>().sortingOrder == -2;
	}

	[Fact]
	public void BetAndLineStepsWrapAndTheShownLinesFollow()
	{
		ToSlot();
		SlotGame game = SlotGame.current;
		// Plus raises the bet from 1 to 2. Two Minus clicks then go 2 to 1 and wrap from the
		// lowest step up to 10.
		Click("BetControl", "Plus");
		Assert.Equal(2f, game.bet);
		Assert.Equal("2", Object.FindObjectsOfType<BetControl>()[0].betCountText.text);
		Click("BetControl", "Minus");
		Click("BetControl", "Minus");
		Assert.Equal(10f, game.bet);
		// Lines wrap as well: Plus from 20 gives 1, and Minus from 1 gives 20.
		Click("LinesControl", "Plus");
		Assert.Equal(1, game.lines);
		Assert.Equal("1", SlotLineController.current.linesCountText.text);
		// Changing lines shows that many line objects, and they hide again after about a second.
		Assert.Equal(1, SlotLineController.current.lines.Count(l => l.gameObject.activeSelf));
		Click("LinesControl", "Minus");
		Assert.Equal(20, game.lines);
		Assert.True(SlotLineController.current.lines.All(l => l.gameObject.activeSelf));
		EngineHost.RunFor(1.1f);
		Assert.True(SlotLineController.current.lines.All(l => !l.gameObject.activeSelf));
		Click("LinesControl", "Plus");
		Click("BetControl", "MaxBet");
		// MaxBet is clicked after the lines wrapped to 1, and the total bet comes out at 200.
		Assert.Equal(200f, game.totalBet);
	}

	[Fact]
	public void TooFewCoinsOpenMoneyFinishDialogAndNoSpinIsSent()
	{
		ToSlot();
		// The coins are set just below what the spin needs, so it is refused before any request:
		// no games/spin is sent and the button stays enabled.
		Player.current.money1 = 19;
		Spin();
		EngineHost.RunFor(1f);
		Assert.NotNull(Dialog<MoneyFinishDialog>());
		Assert.DoesNotContain("games/spin", Paths);
		Assert.True(UISpinButton.current.button.isEnabled);
	}

	[Fact]
	public void AutospinChainsSpinsUntilTheCoinsRunOut()
	{
		ToSlot("slot_autospin");
		Click("ScreenSlot", "AutoSpinButton");
		Click("AutoSpinSelector", "10");
		Assert.Equal("10", UISpinButton.current.autoSpinCount.text);
		// Autospin is set to 10 but stops after three spins once the coins run out, with the money
		// dialog opening.
		Assert.True(EngineHost.RunUntil(() => Dialog<MoneyFinishDialog>() != null, 20f));
		Assert.Equal(3, Paths.Count(p => p == "games/spin"));
		// Running out ends auto mode and clears the remaining-count label.
		Assert.False(UISpinButton.current.IsAutoMode);
		Assert.Equal("", UISpinButton.current.autoSpinCount.text);
		Assert.True(UISpinButton.current.button.isEnabled);
	}

	[Fact]
	public void AutospinStopsWhenABonusGameStarts()
	{
		ToSlot("bonus_boxes");
		Click("ScreenSlot", "AutoSpinButton");
		Click("AutoSpinSelector", "10");
		Assert.True(EngineHost.RunUntil(() => Dialog<DialogBoxGame>() != null, 10f));
		// Opening the bonus game switches auto mode off.
		Assert.False(UISpinButton.current.IsAutoMode);
	}

	[Fact]
	public void FreeSpinsCountDownChainedSpinsAndFinish()
	{
		ToSlot("slot_freespins");
		int finished = 0;
		EventAggregator.AddListener(ESlotEvent.SlotEventFinishFreeSpins, m => finished++);
		// The first spin's combination has symbol 13, which the machine's pack lacks.
		Spin();
		FreeSpinsControl control = Object.FindObjectsOfType<FreeSpinsControl>()[0];
		// After the first spin, two free spins remain on the counter.
		Assert.True(EngineHost.RunUntil(() => control.freeSpinsCount.text == "2", 10f));
		// The free spins' own track replaces the machine's music until they finish.
		Assert.True(EngineHost.RunUntil(() => Playing("backgroundFreeSpins") != null, 1f));
		EngineHost.RunFor(0.5f);
		Assert.Null(Playing("backgroundNormal"));
		Assert.True(EngineHost.RunUntil(() => finished == 1, 20f));
		// Three spin requests in total: the first paid one and the two free ones chained after it.
		Assert.Equal(3, Paths.Count(p => p == "games/spin"));
		Assert.Equal("0", control.freeSpinsCount.text);
		Assert.Equal(0, SlotGame.current.free_spins);
		// The finish leaves the counter and SlotGame.free_spins at 0 and shows the win of 60.
		Assert.Equal("60", DoubleButtonControl.current.winControl.winCountText.text);
		Assert.True(EngineHost.RunUntil(() => UISpinButton.current.button.isEnabled, 3f));
		// After the finish, the normal track plays again and the free-spin track has stopped.
		Assert.True(EngineHost.RunUntil(() => Playing("backgroundNormal") != null && Playing("backgroundFreeSpins") == null, 2f));
	}

	[Fact]
	public void BigAndMegaWinDialogsCloseThemselvesAndTheQueueGoesOn()
	{
		ToSlot("slot_bigwin");
		int shown = 0;
		EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, m => shown++);
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<BigWinDialog>() != null, 10f));
		Assert.Null(Dialog<MegaWinDialog>());
		// The big win dialog closes itself and the mega win dialog takes its place.
		Assert.True(EngineHost.RunUntil(() => Dialog<MegaWinDialog>() != null, 6f));
		Assert.Null(Dialog<BigWinDialog>());
		// While these dialogs are up, no win combination is shown; the combinations start only
		// after both have closed.
		Assert.Equal(0, shown);
		Assert.True(EngineHost.RunUntil(() => shown > 0, 6f));
		Assert.Null(Dialog<MegaWinDialog>());
	}

	[Fact]
	public void LevelUpCollectsFetchesTheConfigAgainAndHidesTheShareToggleWithoutSignIn()
	{
		ToSlot("slot_levelup");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<LevelUpDialog>() != null, 10f));
		LevelUpDialog dialog = Dialog<LevelUpDialog>();
		Assert.Equal("4", dialog.levelText.text);
		// Without a social sign-in the share toggle is hidden.
		Assert.False(dialog.toggleSocial.gameObject.activeSelf);
		EngineHost.RunFor(1f);
		// The config is fetched again while the level-up dialog is still open.
		Assert.Contains("games/config", Paths);
		// Collecting closes the dialog, posts levelup_collect and updates coins and level.
		dialog.OnCollectClick();
		Assert.True(EngineHost.RunUntil(() => Dialog<LevelUpDialog>() == null, 2f));
		Assert.Contains("bonus/levelup_collect", Paths);
		Assert.Equal(6000, Player.current.money1);
		Assert.Equal(4, Player.current.level);
		// The new config adds a 25-line step; a config without state fetches the state too.
		Assert.True(EngineHost.RunUntil(() => UISpinButton.current.button.isEnabled, 5f));
		Assert.Contains("games/state", Paths);
		Click("LinesControl", "Plus");
		// With the new config, Plus from 20 lines goes to 25 instead of wrapping to 1 as in the
		// bet and line test.
		Assert.Equal(25, SlotGame.current.lines);
	}

	[Fact]
	public void ReelCommandsLockShiftHighlightAndAnticipate()
	{
		ToSlot("slot_reels");
		int anticipation = 0;
		EventAggregator.AddListener(ESlotEvent.AnticipationBegin, m => anticipation++);
		Spin();
		Assert.True(EngineHost.RunUntil(() => Active(Symbol(2, 1)), 10f));
		// Scatters on reels 0 and 1 slow the later reels.
		Assert.True(anticipation > 0);
		// Only the reels after the scatters get extra rotation time: 0 for reel 1 and 1 for reel
		// 4.
		Assert.Equal(0f, SlotGame.current.reels[1].stopScenario.addTimeRotation);
		Assert.Equal(1f, SlotGame.current.reels[4].stopScenario.addTimeRotation);
		// Highlighting marks single cells: row 1 of reel 1 is active but row 0 is not.
		Assert.True(Active(Symbol(3, 2)));
		Assert.True(Active(Symbol(1, 1)));
		Assert.False(Active(Symbol(1, 0)));
		Assert.True(Active(Symbol(0, 2)));
		// Reel 4 ran down by its three new symbols, each coming in at the top.
		Assert.Equal(new[] { 5, 4, 3 }, Rows(4));
		Assert.True(EngineHost.RunUntil(() => UISpinButton.current.button.isEnabled, 6f));
		Assert.False(Active(Symbol(2, 1)));
		Spin();
		// The second spin is done once the button is enabled again and reel 1's top row shows id
		// 1.
		Assert.True(EngineHost.RunUntil(() => UISpinButton.current.button.isEnabled && Rows(1)[0] == 1, 6f));
		// The locked reel kept its symbols and their animation.
		Assert.Equal(new[] { 0, 2, 3 }, Rows(0));
		Assert.True(Active(Symbol(0, 0)));
	}
}
