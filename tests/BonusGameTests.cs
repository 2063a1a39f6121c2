/*
 * Plays four bonus games from start to finish on the engine host: each test picks a slot with
 * ToSlot, spins, and waits for the bonus in game time with EngineHost.RunUntil or RunFor. It then
 * plays through clicks or OnClick and OnPress messages and checks labels, the player's balances
 * and the body of the last games/bonus_choice request in server.Requests. The coin helpers, Drop
 * and StartCoins, carry the coin game from its start button through each round. HasLine, Ids and
 * Swap test a trial exchange on a copied 7 by 7 id grid, so the board itself changes only through
 * the presses Swap sends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusGameTests : GameTest
{
	string Choice()
	{
		// Last with a predicate throws when nothing matches, so calling this before the bonus has
		// posted its result fails the test.
		return server.Requests.Last(r => r.Path == "games/bonus_choice").Body;
	}

	[Fact]
	public void BoxesRevealThePickThenTheRestAndPostTheAwardNumber()
	{
		ToSlot("bonus_boxes");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<DialogBoxGame>() != null, 10f));
		DialogBoxGame dialog = Dialog<DialogBoxGame>();
		// The third box (index 2) is the pick; the result posted at the end carries choice 3.
		Click(dialog.boxes[2].GetComponent<UIButton>());
		// The boxes are locked: a second pick does nothing.
		dialog.boxes[0].SendMessage("OnClick");
		EngineHost.RunFor(0.6f);
		// The event queue stays paused while the box dialog is up and is released only after it
		// closes (checked at the end).
		Assert.True(EventAggregator.current.queueIsPaused);
		// Award 3 holds coins and scatters: the scatter shows.
		Assert.Equal(new[] { null, null, "2", null, null, null }, dialog.boxes.Select(b => b.GetComponentInChildren<UILabel>()?.text));
		Assert.Same(dialog.spriteScatter, dialog.boxes[2].GetComponentsInChildren<UI2DSprite>()[1].sprite2D);
		EngineHost.RunFor(2f);
		// Two seconds later every box shows its label and the picked one still reads 2.
		Assert.Equal(new[] { "100", "5", "2", "1", "1", "50" }, dialog.boxes.Select(b => b.GetComponentInChildren<UILabel>().text));
		Assert.True(EngineHost.RunUntil(() => Dialog<DialogBoxGame>() == null, 5f));
		Assert.Contains("\"choice\":3", Choice());
		Assert.Equal(4, Player.current.extraScatter);
		Assert.False(EventAggregator.current.queueIsPaused);
		Assert.True(EngineHost.RunUntil(() => UISpinButton.current.button.isEnabled, 3f));
	}

	/// <summary>Clicks the coin once the round lets it fall, and waits until a prize slot has caught it.</summary>
	static void Drop(DialogCoinGame dialog, int coin)
	{
		// The count is taken before the click, so the wait below ends on this coin's catch and not
		// on an earlier one.
		int picks = dialog.selectionInGame.Count;
		Assert.True(EngineHost.RunUntil(() => dialog.coins[coin].interactable, 5f));
		dialog.coins[coin].gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => dialog.selectionInGame.Count > picks, 3f));
	}

	DialogCoinGame StartCoins()
	{
		ToSlot("bonus_coins");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<DialogCoinGame>() != null, 10f));
		DialogCoinGame dialog = Dialog<DialogCoinGame>();
		// The start button starts round 1, so Drop can be called right away.
		Click(dialog.startButton);
		return dialog;
	}

	[Fact]
	public void CoinsFallIntoSlotsRoundOneAddsRoundsTwoAndThreeMultiplyAndCollectPostsTheChoices()
	{
		DialogCoinGame dialog = StartCoins();
		// Coin i falls on slot 2i. Round 1: 1000 / 4.
		Drop(dialog, 0);
		Assert.Equal(250, dialog.winSum);
		// Each round puts the coins back: the same coin falls again. Round 2: x2.
		Drop(dialog, 0);
		Assert.Equal(500, dialog.winSum);
		Assert.True(EngineHost.RunUntil(() => dialog.riskDialog.activeInHierarchy, 1f));
		Click(dialog.riskButton);
		// Coin 2 falls on slot 4, and round three doubles the 500 to 1000.
		Drop(dialog, 2);
		Assert.Equal(1000, dialog.winSum);
		Assert.Equal("You won 1000!", dialog.winLabel.text);
		EngineHost.RunFor(0.5f);
		Click(dialog.collectButton);
		Assert.True(EngineHost.RunUntil(() => Dialog<DialogCoinGame>() == null, 3f));
		// Coins 0, 0 and 2 fell on slots 0, 0 and 4, in the order they were dropped.
		Assert.Contains("\"choice\":[0,0,4]", Choice());
		Assert.Contains("\"price_money2\":0", Choice());
		Assert.Equal(6480, Player.current.money1);
		Assert.False(EventAggregator.current.queueIsPaused);
	}

	[Fact]
	public void ALostRoundThreeIsReplayedForGemsPricedOnTheRoundTwoTotal()
	{
		DialogCoinGame dialog = StartCoins();
		Drop(dialog, 1);
		Drop(dialog, 1);
		Assert.Equal(300, dialog.winSum);
		Assert.True(EngineHost.RunUntil(() => dialog.riskDialog.activeInHierarchy, 1f));
		Click(dialog.riskButton);
		Drop(dialog, 3);
		Assert.Equal(0, dialog.winSum);
		// ceil(300 * 28 / 1000 / 3) gems of the player's 20.
		Assert.Equal("3", dialog.againCostLabel.text);
		EngineHost.RunFor(0.5f);
		Click(dialog.againButton);
		// The player's 20 gems minus the 3 paid leave 17, and the sum goes back to the round-two
		// 300 for the replay.
		Assert.Equal(17, Player.current.money2);
		Assert.Equal(300, dialog.winSum);
		Drop(dialog, 4);
		// Coin 4 falls on slot 8, and the replayed round turns 300 into 900, three times as much.
		Assert.Equal(900, dialog.winSum);
		EngineHost.RunFor(0.5f);
		Click(dialog.collectButton);
		Assert.True(EngineHost.RunUntil(() => Dialog<DialogCoinGame>() == null, 3f));
		// The lost round stays in the list (slot 6) ahead of the replayed one (slot 8), and
		// price_money2 reports the 3 gems paid.
		Assert.Contains("\"choice\":[2,2,6,8]", Choice());
		Assert.Contains("\"price_money2\":3", Choice());
	}

	static bool HasLine(int[,] ids)
	{
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				if (x < 5 && ids[x, y] == ids[x + 1, y] && ids[x, y] == ids[x + 2, y] || y < 5 && ids[x, y] == ids[x, y + 1] && ids[x, y] == ids[x, y + 2])
					return true;
		return false;
	}

	static int[,] Ids()
	{
		// Only a snapshot of the ids: changing it leaves UIMatchDesk.current.matrix untouched.
		int[,] ids = new int[7, 7];
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				ids[x, y] = UIMatchDesk.current.matrix[x, y].id;
		return ids;
	}

	/// <summary>Presses the first two neighbours whose swap makes a line (or does not); returns them.</summary>
	static MatchItem[] Swap(bool scoring)
	{
		MatchItem[,] m = UIMatchDesk.current.matrix;
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				for (int d = 0; d < 2; d++)
				{
					// d = 0 pairs a cell with its right neighbour and d = 1 with the one below it,
					// so every adjacent pair is tried once.
					int x2 = x + 1 - d, y2 = y + d;
					if (x2 > 6 || y2 > 6)
						continue;
					// A fresh snapshot for each pair, so a trial exchange never carries over to
					// the next pair tried.
					int[,] ids = Ids();
					(ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
					if (HasLine(ids) != scoring)
						continue;
					MatchItem[] pair = { m[x, y], m[x2, y2] };
					foreach (MatchItem i in pair)
						i.uiitem.gameObject.SendMessage("OnPress", true);
					return pair;
				}
		// Null when no adjacent pair gives the result that was asked for.
		return null;
	}

	static bool BoardFull()
	{
		// The board counts as settled only when moves are allowed and no cell is empty, that is,
		// after every fall and refill.
		return MatchItem.CanMove && UIMatchDesk.current.matrix.Cast<MatchItem>().All(i => i != null);
	}

	Mach3Dialog StartMatch3()
	{
		ToSlot("bonus_match3");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Mach3Dialog.current != null && UIMatchDesk.isGame && BoardFull(), 10f));
		return Mach3Dialog.current;
	}

	[Fact]
	public void MatchThreeScoresASwapUntilTheTimerEndsThenBuysAMinuteAndCollects()
	{
		Mach3Dialog dialog = StartMatch3();
		UIMatchDesk desk = UIMatchDesk.current;
		// A new board holds no line, so any score must come from the swap below.
		Assert.False(HasLine(Ids()));
		Swap(true);
		Assert.True(EngineHost.RunUntil(() => desk.score > 0 && BoardFull(), 5f));
		Assert.True(EngineHost.RunUntil(() => dialog.wonResultDialog.gameObject.activeSelf, 65f));
		Assert.Equal("You won " + desk.score + " coins!", dialog.coinsText.text);
		Assert.Equal("+" + desk.wilds, dialog.wildText.text);
		Assert.Equal("+" + desk.scatters, dialog.scatterText.text);
		// Button 0 plays another round: the game restarts and runs to a second result, where
		// button 1 collects.
		Click(dialog.wonResultDialog.GetComponentsInChildren<UIButton>()[0]);
		Assert.True(EngineHost.RunUntil(() => UIMatchDesk.isGame, 2f));
		Assert.True(EngineHost.RunUntil(() => dialog.wonResultDialog.gameObject.activeSelf, 65f));
		Click(dialog.wonResultDialog.GetComponentsInChildren<UIButton>()[1]);
		Assert.True(EngineHost.RunUntil(() => Dialog<Mach3Dialog>() == null, 3f));
		// The comma after the number keeps a longer score with the same leading digits from
		// matching.
		Assert.Contains("\"bonus_money1\":" + desk.score + ",", Choice());
		Assert.Contains("\"price_money2\":5", Choice());
		// The 5 gems reported as price_money2 are the ones taken from money2.
		Assert.Equal(15, Player.current.money2);
		Assert.False(EventAggregator.current.queueIsPaused);
	}

	[Fact]
	public void MatchThreeSwapsBackASwapThatMakesNoLine()
	{
		StartMatch3();
		MatchItem[] pair = Swap(false);
		Position a = pair[0].GetMatrixPosition(), b = pair[1].GetMatrixPosition();
		EngineHost.RunFor(0.1f);
		// 0.1 seconds after the press the first item is still at its old cell; once moves are
		// allowed again, both items are back in place with no score.
		Assert.Same(pair[0], UIMatchDesk.current.matrix[a.x, a.y]);
		Assert.True(EngineHost.RunUntil(() => MatchItem.CanMove, 1f));
		Assert.Equal(a, pair[0].GetMatrixPosition());
		Assert.Equal(b, pair[1].GetMatrixPosition());
		Assert.Equal(0, UIMatchDesk.current.score);
	}

	/// <summary>A press, as the camera hits the button while its collider is on.</summary>
	static void PressDouble()
	{
		// The assert makes sure a press is sent only while a real click could reach the button.
		Assert.True(DoubleButtonControl.current.collider.enabled);
		DoubleButtonControl.current.gameObject.SendMessage("OnClick");
	}

	static string ShownWin()
	{
		return DoubleButtonControl.current.winControl.winCountText.text;
	}

	[Fact]
	public void DoubleFlashesAWinDoublesAndALossTakesBackWhatDoublingAdded()
	{
		ToSlot("bonus_double");
		Spin();
		DoubleButtonControl control = DoubleButtonControl.current;
		Assert.True(EngineHost.RunUntil(() => control.collider.enabled, 10f));
		Assert.Equal("Double", control.labelWin.text);
		// Samples the button colour on nine frames in a row; the flashing has to show both green
		// and red within them.
		Color[] colors = Enumerable.Range(0, 9).Select(i => { EngineHost.Step(); return control.buttonSprite.color; }).ToArray();
		Assert.Contains(Color.green, colors);
		Assert.Contains(Color.red, colors);
		PressDouble();
		Assert.Equal("100", ShownWin());
		// The first press wins: the shown win doubles to 100 and money1 rises to 5080.
		Assert.Equal(5080, Player.current.money1);
		// A press while the result is on show reveals nothing.
		PressDouble();
		Assert.Equal(5080, Player.current.money1);
		EngineHost.RunFor(1.1f);
		PressDouble();
		Assert.Equal("", ShownWin());
		// The loss clears the shown win and takes back the 50 that doubling had added: 5080 − 50 =
		// 5030.
		Assert.Equal(5030, Player.current.money1);
		Assert.True(EngineHost.RunUntil(() => !control.collider.enabled, 2f));
		Assert.Contains("\"choice\":2", Choice());
		Assert.Equal("Win", control.labelWin.text);
	}

	[Fact]
	public void ASpinClickEndsTheDoubleAndALaterGamesFirstLossTakesNothingBack()
	{
		ToSlot("bonus_double");
		Spin();
		Assert.True(EngineHost.RunUntil(() => DoubleButtonControl.current.collider.enabled, 10f));
		PressDouble();
		EngineHost.RunFor(1.1f);
		Spin();
		// A spin during the double ends it at once by turning the button's collider off.
		Assert.False(DoubleButtonControl.current.collider.enabled);
		Assert.True(EngineHost.RunUntil(() => DoubleButtonControl.current.collider.enabled, 10f));
		Assert.Contains("\"choice\":1", Choice());
		// One press was played before the spin, so choice 1 is posted and the doubled win stays.
		Assert.Equal(5060, Player.current.money1);
		PressDouble();
		// The first press of the new double game loses, yet money1 stays at 5060.
		Assert.Equal(5060, Player.current.money1);
		// A spin right after the loss sends that game's result no second time.
		EngineHost.RunFor(0.3f);
		Spin();
		EngineHost.RunFor(0.5f);
		// One post for each of the two double games.
		Assert.Equal(2, Paths.Count(p => p == "games/bonus_choice"));
	}
}
