/*
 * Exercises the slot screen's add-on parts through the simulated engine: the coin panel, the
 * artefact and rate-us dialogs, exiting with the back key, music, the experience bar, the
 * extra-symbol icons and boosts. Each test enters the machine with ToSlot, spins, and then
 * advances time with EngineHost.RunUntil or RunFor, asserting the result so that a timeout fails
 * the test. Several tests check that SpinDone stays false while a panel or dialog is up and turns
 * true once it closes, which shows that the spin's queue waits for that part. Shared state is read
 * through SlotGame.current, Player.current and the server's request log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotPartsTests : GameTest
{
	[Fact]
	public void TheCoinFliesFromTheReelIntoThePanelCounterAndTheQueueGoesOn()
	{
		ToSlot("slotparts_coin");
		GamePanelController panel = GamePanelController.current;
		Spin();
		Assert.True(EngineHost.RunUntil(() => panel.GetComponentsInChildren<UI2DSprite>().Any(s => s.name == "COIN"), 10f));
		// Assert.Same compares references, so the flying coin must reuse the exact normal sprite
		// object of the pack's symbol at index 9, not a copy of it.
		Assert.Same(SlotGame.current.resourcesPack.symbols[9].normalSprite, panel.GetComponentsInChildren<UI2DSprite>().Single(s => s.name == "COIN").sprite2D);
		// The coin is still on its way, so the spin must not count as done yet.
		Assert.False(SpinDone());
		// The close button appears while the panel is shown, before the queue moves on.
		Assert.True(EngineHost.RunUntil(() => panel.closeButton.activeSelf, 2f));
		Assert.True(EngineHost.RunUntil(SpinDone, 5f));
		// After one collected coin the counter reads one of ten.
		Assert.Equal("1 / 10", panel.skulCounter.text);
		// Once the queue goes on, the coin sprite is gone, the close button is hidden and the
		// panel sits at x = -624, checked to one decimal place.
		Assert.DoesNotContain(panel.GetComponentsInChildren<UI2DSprite>(), s => s.name == "COIN");
		Assert.False(panel.closeButton.activeSelf);
		Assert.Equal(-624f, panel.panel.transform.localPosition.x, 1);
	}

	[Fact]
	public void TheArtefactDialogShowsTheLevelsImageAndItsCloseLetsTheQueueGoOn()
	{
		ToSlot("slotparts_artefact");
		Spin();
		// The condition also waits for the dialog's texture, so the image is not checked before it
		// has been set.
		Assert.True(EngineHost.RunUntil(() => Dialog<ArtefactDialog>() != null && Dialog<ArtefactDialog>().artifactImage.mainTexture != null, 10f));
		// A further second with the dialog open shows that the queue stays blocked for the whole
		// time the dialog is up, not only while it opens.
		EngineHost.RunFor(1f);
		Assert.False(SpinDone());
		Click(Dialog<ArtefactDialog>(), "CloseButton");
		Assert.True(EngineHost.RunUntil(() => Dialog<ArtefactDialog>() == null && SpinDone(), 3f));
	}

	[Fact]
	public void RateUsOpensTheStoreAndTheQueueGoesOn()
	{
		ToSlot("slotparts_rateus");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<RateUsDialog>() != null, 10f));
		EngineHost.RunFor(1f);
		Assert.False(SpinDone());
		Click(Dialog<RateUsDialog>(), "RateButton");
		// Exactly one URL must have been opened, the store page, and nothing else.
		Assert.Equal(new[] { "market://details?id=com.example.slots" }, EngineHost.OpenedUrls);
		Assert.True(EngineHost.RunUntil(() => Dialog<RateUsDialog>() == null && SpinDone(), 3f));
	}

	[Fact]
	public void TheBackKeyClosesRateUsWithoutTheStoreAndTheQueueGoesOn()
	{
		ToSlot("slotparts_rateus");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<RateUsDialog>() != null, 10f));
		EngineHost.PressKey(KeyCode.Escape);
		// Escape closes the dialog, opens no URL and keeps the slot scene, so the key went to the
		// dialog rather than to the machine's exit.
		Assert.True(EngineHost.RunUntil(() => Dialog<RateUsDialog>() == null && SpinDone(), 3f));
		Assert.Empty(EngineHost.OpenedUrls);
		Assert.Equal("slot", Application.loadedLevelName);
	}

	[Fact]
	public void LeavingWithCoinsLeftAsksFirstContinueStaysExitGoesToTheLobby()
	{
		ToSlot("slotparts_coin");
		Spin();
		// Waiting for one held coin and a finished spin means the exit attempt happens with coins
		// left.
		Assert.True(EngineHost.RunUntil(() => SlotGame.current.coins == 1 && SpinDone(), 10f));
		EngineHost.PressKey(KeyCode.Escape);
		// Two steps give the key press time to be handled and the confirmation to open.
		EngineHost.Step(2);
		Assert.NotNull(Dialog<ConfirmExitExtraGame>());
		// Continue closes the confirmation and keeps the player in the slot scene.
		Click(Dialog<ConfirmExitExtraGame>(), "ContinueButton");
		EngineHost.RunFor(1f);
		Assert.Null(Dialog<ConfirmExitExtraGame>());
		Assert.Equal("slot", Application.loadedLevelName);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step(2);
		Click(Dialog<ConfirmExitExtraGame>(), "ExitButton");
		Assert.True(EngineHost.RunUntil(LobbyShown));
	}

	[Fact]
	public void WithoutCoinsTheBackKeyLeavesAtOnceButNotWhileTheReelsSpin()
	{
		ToSlot();
		Spin();
		// Escape while the reels spin is ignored: two steps later the scene is still the slot.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step(2);
		Assert.Equal("slot", Application.loadedLevelName);
		Assert.True(EngineHost.RunUntil(SpinDone, 10f));
		// With the spin over and no coins held, Escape goes to the lobby without any confirmation
		// dialog.
		EngineHost.PressKey(KeyCode.Escape);
		Assert.True(EngineHost.RunUntil(LobbyShown));
		Assert.Null(Dialog<ConfirmExitExtraGame>());
	}

	[Fact]
	public void TheMachinesMusicLoopsACuePlaysItsClipAndMusicOffFadesIt()
	{
		ToSlot();
		AudioSource music = Playing("backgroundNormal");
		Assert.True(music.loop);
		Click(Object.FindObjectsOfType<BetControl>().Single(), "Plus");
		Assert.NotNull(Playing("buttonBet"));
		GameSettings.MusicEnable = false;
		EngineHost.RunFor(0.5f);
		// The == operator is used because Unity's overloaded equality treats a destroyed object as
		// null, while Assert.Null would still see a live reference; turning music off destroys
		// that source after its fade.
		Assert.True(music == null);
		GameSettings.MusicEnable = true;
		Assert.NotNull(Playing("backgroundNormal"));
		// The lobby's track waits for the lobby, which plays and fades it in.
		Assert.False(Object.FindObjectsOfType<SoundBackground>().Single().GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TheExperienceBarAndLevelFollowTheSpinsPlayerState()
	{
		ToSlot("slotparts_exp");
		ExperienceControl exp = Object.FindObjectsOfType<ExperienceControl>().Single();
		// 150 experience over the level's span of 300.
		Assert.Equal(0.5f, exp.progress.fillAmount, 3);
		Assert.Equal("3", exp.levelText.text);
		Spin();
		Assert.True(EngineHost.RunUntil(() => exp.levelText.text == "4", 10f));
		EngineHost.RunFor(0.3f);
		// Partway through, the fill lies strictly between the old and new values, so the bar
		// animates instead of jumping.
		Assert.InRange(exp.progress.fillAmount, 0.51f, 0.69f);
		EngineHost.RunFor(0.5f);
		// 0.8 seconds after the level change the bar rests at 0.7.
		Assert.Equal(0.7f, exp.progress.fillAmount, 3);
	}

	[Fact]
	public void ExtraIconsShowWhatThePlayerHoldsAndAddOpensTheExtraShop()
	{
		ToSlot("slotparts_extra");
		ExtraSymbolsControl extra = Object.FindObjectsOfType<ExtraSymbolsControl>().Single();
		// Before the spin, wild and scatter are held and bonus is not; after the spin, the icons
		// change to follow the spin's player state.
		Assert.Equal(new[] { true, true, false }, new[] { extra.imageWild.enabled, extra.imageScatter.enabled, extra.imageBonus.enabled });
		Spin();
		Assert.True(EngineHost.RunUntil(SpinDone, 10f));
		Assert.Equal(new[] { false, true, true }, new[] { extra.imageWild.enabled, extra.imageScatter.enabled, extra.imageBonus.enabled });
		Click(extra, "AddButton");
		Assert.NotNull(Dialog<ExtraShopDialog>());
	}

	[Fact]
	public void ABoostBoughtWithGemsLocksTheBoostsUntilItEndsThenTooFewGemsOpenMoneyFinish()
	{
		ToSlot("slotparts_boost");
		BoostControl boost = Object.FindObjectsOfType<BoostControl>().Single();
		// The three boosts list their gem costs and values in the same order as Buy1 to Buy3.
		Assert.Equal(new[] { "5", "10", "20" }, boost.costTexts.Select(t => t.text));
		Assert.Equal(new[] { "10", "25", "50" }, boost.valueTexts.Select(t => t.text));
		UIButton open = boost.GetComponentsInChildren<UIButton>().Single(b => b.name == "BoostButton");
		Click(open);
		Assert.True(boost.panelBoost.gameObject.activeSelf);
		Click(boost, "Buy2");
		// Buying disables the open button once the request completes; the request body names boost
		// 2.
		Assert.True(EngineHost.RunUntil(() => !open.isEnabled, 5f));
		Assert.Contains("\"boost\":2", server.Requests.Single(r => r.Path == "boost/buy").Body);
		Assert.True(boost.iconBoost.gameObject.activeSelf);
		Assert.Equal(10, Player.current.money2);

		Spin();
		// One spin ends the boost: the button is enabled again and the icon is hidden.
		Assert.True(EngineHost.RunUntil(SpinDone, 10f));
		Assert.True(open.isEnabled);
		Assert.False(boost.iconBoost.gameObject.activeSelf);
		Click(open);
		// The wait lets the panel open before the second buy click.
		EngineHost.RunFor(0.6f);
		Click(boost, "Buy3");
		// Buy3 costs 20 gems while only 10 are left after the first purchase, so the out-of-gems
		// dialog opens and no second boost/buy request is sent.
		Assert.Equal("TEXT_HEADER_OUT_OF_GEMS", Dialog<MoneyFinishDialog>().header.key);
		Assert.Single(server.Requests, r => r.Path == "boost/buy");
	}
}
