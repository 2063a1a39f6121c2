using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
	/// <summary>
	/// Picks the ring item of an other-games entry by other_games_id rather than game_id; Single
	/// throws, and so fails the test, if no item or more than one matches.
	/// </summary>
	static LobbyGameItem OtherGamesItem(int id)
	{
		return LobbyGameSelector.instance.itemsList.Single(i => i.isOtherGames && i.other_games_id == id);
	}

	/// <summary>
	/// Fills the line's geometry into scratch lists and counts quads at four vertices each, so 196
	/// vertices give 49; the uv and colour lists are discarded.
	/// </summary>
	static int Quads(UIBezierLine line)
	{
		BetterList<Vector3> verts = new BetterList<Vector3>();
		line.OnFill(verts, new BetterList<Vector2>(), new BetterList<Color32>());
		return verts.size / 4;
	}

	[Fact]
	public void AMachineNotCachedAsksThenDownloadsIntoTheCacheAndOpensTheSlot()
	{
		ToLobby();
		// Machine 5 opens no load dialog, so the Null check passes before machine 1 is tried.
		Item(5).gameObject.SendMessage("OnClick");
		Assert.Null(Dialog<LoadGameDialog>());

		LobbyGameItem item = Item(1);
		item.gameObject.SendMessage("OnClick");
		LoadGameDialog dialog = Dialog<LoadGameDialog>();
		Assert.Equal("Loading Ancient Egypt...", dialog.text.text);
		dialog.OnLoadClick();
		// The item's Progress sprite changes to the lobby's progress sprite straight after the
		// load click, before any frame has run.
		Assert.Same(LobbyScreen.current.progressSprite, item.GetComponentsInChildren<UI2DSprite>().Single(s => s.name == "Progress").sprite2D);
		Assert.True(EngineHost.RunUntil(SlotShown));

		Assert.Equal("slot", Application.loadedLevelName);
		Assert.Same(Game.current.gameList[0], Game.current.currentGame);
		Assert.Equal("assetbundle:game1", File.ReadAllText(Game.current.currentGame.cacheUrl.Substring("file://".Length)).Trim());
		// The bundle is requested exactly once for the whole load.
		Assert.Equal(1, Paths.Count(p => p == "bundles/game1.bundle"));
	}

	[Fact]
	public void ACachedMachineOpensAtOnceAndAFailedDownloadStaysInTheLobby()
	{
		Start("lobby_missing_bundle");
		// The game 2 bundle is written into the temporary cache before the lobby appears, so
		// machine 2 counts as cached when the lobby starts.
		File.WriteAllText(Path.Combine(Application.temporaryCachePath, "game2.bundle"), "assetbundle:game2");
		Assert.True(EngineHost.RunUntil(LobbyShown));

		Item(1).gameObject.SendMessage("OnClick");
		Dialog<LoadGameDialog>().OnLoadClick();
		// One second lets the failed download end; the scene is still the lobby and no partial
		// file is left in the cache.
		EngineHost.RunFor(1f);
		Assert.Equal("lobby", Application.loadedLevelName);
		Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "missing.bundle")));
		// A second click still offers the load dialog, so the failed machine was not taken as
		// cached; OnBackPress closes it before machine 2 is tried.
		Item(1).gameObject.SendMessage("OnClick");
		Assert.NotNull(Dialog<LoadGameDialog>());
		Dialog<LoadGameDialog>().OnBackPress();

		// The cached machine opens without a load dialog and without any request for its bundle.
		Item(2).gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(SlotShown));
		Assert.Equal(2, Game.current.currentGame.id);
		Assert.DoesNotContain("bundles/game2.bundle", Paths);
	}

	[Fact]
	public void TheTimedBonusCountsDownThenCollectsAndShowsTheAmount()
	{
		ToLobby("lobby_bonus_soon");
		BonusController bonus = LobbyScreen.current.GetComponentInChildren<BonusController>();
		UIButton button = bonus.GetComponent<UIButton>();
		Assert.False(button.isEnabled);
		// With the lobby_bonus_soon data the countdown starts below ten seconds, so its label
		// starts with "00:00:0" and the button turns on within the 6 s budget.
		Assert.StartsWith("00:00:0", bonus.bonusText.text);
		Assert.True(EngineHost.RunUntil(() => button.isEnabled, 6f));
		Assert.Equal("Collect!", bonus.bonusText.text);

		Click(button);
		Assert.True(EngineHost.RunUntil(() => Dialog<GotBonusDialog>() != null));
		Assert.Equal("You got 250 coins!", Dialog<GotBonusDialog>().textLabel.text);
		// Starting money 5000 plus the 250 bonus gives 5250; the timer then restarts at 900 s,
		// compared to zero decimal places.
		Assert.Equal(5250, Player.current.money1);
		Assert.False(button.isEnabled);
		Assert.Equal(900f, TimerBonus.current.timeLeft, 0);
	}

	[Fact]
	public void TheWheelStopsAtTheServersPrizeAndCollectRestartsTheTimers()
	{
		ToLobby();
		DailyBonusController daily = LobbyScreen.current.GetComponentInChildren<DailyBonusController>();
		Assert.Equal("Spin the wheel!", daily.bonusText.text);
		daily.gameObject.SendMessage("OnClick");
		// The button turns off at once on the click, and the result dialog starts at scale zero.
		Assert.False(daily.GetComponent<UIButton>().isEnabled);
		WheelResultDialog result = Dialog<WheelResultDialog>();
		Assert.Equal(Vector3.zero, result.scaleObject.transform.localScale);
		// The dialog grows to full scale only once the wheel has stopped, which is why the angle
		// is checked after this wait.
		Assert.True(EngineHost.RunUntil(() => result.scaleObject.transform.localScale == Vector3.one, 6f));

		// Prize id 3 sits at 120 degrees.
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(daily.wheel.transform.localEulerAngles.z, 120f)), 0f, 15f);
		Assert.Equal("500", result.countText.text);
		Assert.True(result.iconCoins.gameObject.activeSelf);
		Assert.False(result.iconGems.gameObject.activeSelf);

		result.OnCollectClick();
		Assert.True(EngineHost.RunUntil(() => Dialog<WheelResultDialog>() == null));
		Assert.Contains("bonus/daily_collect", Paths);
		// 5000 plus the wheel's 500 coins gives 5500; collecting restarts the daily timer at 86400
		// s and the timed bonus at 600 s.
		Assert.Equal(5500, Player.current.money1);
		Assert.Equal(86400f, TimerDailyBonus.current.timeLeft, 0);
		Assert.Equal(600f, TimerBonus.current.timeLeft, 0);
		Assert.False(daily.GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void TheFreeCoinsButtonPlaysARewardVideoAndCollectsItsCoins()
	{
		ToLobby();
		UIButton button = LobbyScreen.current.buttonFreeCoins;
		Click(button);
		Assert.True(EngineHost.RunUntil(() => Dialog<EarnedVideoRewardDialog>() != null));
		// Exactly one video is played, from the reward zone; the count of reward videos left drops
		// to 2 and 100 coins turn 5000 into 5100.
		Assert.Equal(new[] { "adcolony-zone-vid" }, AdColony.Played);
		Assert.Equal("You earned 100 coins for watching the video!", Dialog<EarnedVideoRewardDialog>().rewardLabel.text);
		Assert.Equal(2, Game.current.gameSettings.ad_rewardvideo_left);
		Assert.Equal(5100, Player.current.money1);
	}

	[Fact]
	public void WithoutAVideoTheFreeCoinsButtonTurnsOff()
	{
		ToLobby();
		AdColony.VideosAvailable = false;
		// The frames are run for 1.1 s after the switch before the button is checked.
		EngineHost.RunFor(1.1f);
		Assert.False(LobbyScreen.current.buttonFreeCoins.isEnabled);
		// The handler is called directly, going around the disabled button, so the test shows the
		// handler itself plays nothing and collects nothing.
		LobbyScreen.current.OnFreeCoinsClick();
		EngineHost.RunFor(1f);
		Assert.Empty(AdColony.Played);
		Assert.DoesNotContain("bonus/rewardvideo_bonus_collect", Paths);
	}

	[Fact]
	public void TheMapShowsTheUnlockedGamesAndTheLineToTheLastOneAndCloses()
	{
		ToLobby();
		LobbyScreen.current.OnMapClick();
		MapDialog map = Dialog<MapDialog>();
		// Only the icons of games 1 to 4 are enabled.
		Assert.Equal(new[] { 1, 2, 3, 4 }, map.mapObjects.Where(o => o.gameIcon.enabled).Select(o => o.id));
		// The last game opened to the player (game 4) is map index 3: three segments of 49 quads.
		Assert.Equal(3 * 49, Quads(map.ui_line));
		// The lobby's root is hidden while the map is open and comes back once it closes.
		Assert.False(LobbyScreen.current.currentRoot.gameObject.activeSelf);

		Click(map.buttonLobby);
		EngineHost.RunFor(1f);
		Assert.Null(Dialog<MapDialog>());
		Assert.True(LobbyScreen.current.currentRoot.gameObject.activeSelf);
	}

	[Fact]
	public void ANewGameFromASpinWalksTheMapLineAndEndsInUnlockNewSlot()
	{
		ToSlot("lobby_new_game");
		Spin();
		Assert.True(EngineHost.RunUntil(() => Dialog<MapDialog>() != null, 10f));
		MapDialog map = Dialog<MapDialog>();
		// A map opened from a spin has no lobby button, and game 5's icon (index 4) is still off
		// when it appears.
		Assert.False(map.buttonLobby.gameObject.activeSelf);
		Assert.False(map.mapObjects[4].gameIcon.enabled);
		// 3 * 49 + 1 = 148 quads: the three old segments are drawn and the fourth has just begun.
		Assert.Equal(3 * 49 + 1, Quads(map.ui_line));

		Assert.True(EngineHost.RunUntil(() => Dialog<UnlockNewSlotDialog>() != null, 10f));
		// By the time the unlock dialog shows, the fourth segment is whole (196 quads) and game
		// 5's icon is on.
		Assert.Equal(4 * 49, Quads(map.ui_line));
		Assert.True(map.mapObjects[4].gameIcon.enabled);
		Assert.Equal("A new slot is open: The Frozen Peaks!", Dialog<UnlockNewSlotDialog>().textLebel.text);
		// The game list is asked for twice in all, so the new game causes a fresh fetch.
		Assert.Equal(2, Paths.Count(p => p == "games/list"));

		Dialog<UnlockNewSlotDialog>().OnBackToGameClick();
		EngineHost.RunFor(1f);
		Assert.Null(Dialog<MapDialog>());
		// Closing the unlock dialog returns to the slot screen, whose root is shown again.
		Assert.True(ScreenBase.currentScreen.currentRoot.gameObject.activeSelf);
	}

	[Fact]
	public void TheMuseumShowsArtefactsOfTheChosenGameScrollsAndGoesBack()
	{
		ToLobby();
		LobbyScreen.current.OnTrophiesClick();
		Assert.True(EngineHost.RunUntil(() => ScreenMuseum.current != null && !Transition.isActive()));
		ScreenMuseum museum = ScreenMuseum.current;
		MuseumExposition first = museum.expositions[0], second = museum.expositions[1];
		Assert.Equal("The Enchanted Forest", first.expositionTitle.text);
		// The first exposition waits up to a second for all four artefacts of game 1.
		Assert.True(EngineHost.RunUntil(() => Shown(first) == 4, 1f));

		// Artefacts level 5: all four of game 1, one of game 2; locked game 5 does not open.
		museum.items[1].gameObject.SendMessage("OnClick");
		// Item 4 is clicked after item 1; the swap that follows must still show game 2, so the
		// locked game changes nothing.
		museum.items[4].gameObject.SendMessage("OnClick");
		EngineHost.RunFor(0.5f);
		Assert.Equal("The Crystal Caves", second.expositionTitle.text);
		Assert.Equal(1, Shown(second));
		// The new exposition slides in to x 0 while the old one moves out to x -1280.
		Assert.Equal(new Vector3(0, -84, 0), second.transform.localPosition);
		Assert.Equal(new Vector3(-1280, -84, 0), first.transform.localPosition);

		// Game 3 starts past level 8: none of its artefacts.
		museum.items[2].gameObject.SendMessage("OnClick");
		EngineHost.RunFor(0.5f);
		// The freed first exposition is reused for game 3's title.
		Assert.Equal("The Dragon's Lair", first.expositionTitle.text);
		Assert.Equal(0, Shown(first));

		museum.OnNextClick();
		EngineHost.RunFor(2f);
		// OnNextClick moves the item strip to x -545 within the two seconds run.
		Assert.Equal(-545f, museum.scrollItems.transform.localPosition.x);
		museum.OnLobbyClick();
		Assert.True(EngineHost.RunUntil(LobbyShown));
	}

	/// <summary>
	/// Counts artefacts that have a texture and have reached full scale, so artefacts still growing
	/// are not counted; that is why the first check waits with RunUntil.
	/// </summary>
	static int Shown(MuseumExposition e)
	{
		return new[] { e.artifact1, e.artifact2, e.artifact3, e.artifact4 }.Count(a => a.mainTexture != null && a.transform.localScale == Vector3.one);
	}

	[Fact]
	public void TheOtherGamesListShowsIconsThroughTheCacheAndOpensTheStore()
	{
		ToLobby();
		OtherGamesItem(1).gameObject.SendMessage("OnClick");
		OtherGamesDialog dialog = Dialog<OtherGamesDialog>();
		// Two games give the list form, with the single banner hidden, and rows in the server's
		// order.
		Assert.False(dialog.DialogSingle.activeSelf);
		OtherGamesDialogItem[] rows = dialog.scroll.GetComponentsInChildren<OtherGamesDialogItem>();
		Assert.Equal(new[] { "Solitaire Tales", "Bingo Rush" }, rows.Select(r => r.name.text));
		Assert.True(EngineHost.RunUntil(() => rows.All(r => r.icon.mainTexture != null)));
		// The icons load over several frames, and each downloaded icon is also written into the
		// temporary cache.
		Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "solitaire.png")));
		rows[1].gameObject.SendMessage("OnClick");
		// Clicking the second row opens only that game's store link.
		Assert.Equal(new[] { "market://details?id=com.example.bingo" }, EngineHost.OpenedUrls);

		// Open again: the icons come from the cache at once.
		dialog.HideDialog();
		EngineHost.RunFor(1f);
		OtherGamesItem(1).gameObject.SendMessage("OnClick");
		// On the second opening every icon is the 1 pixel wide cached image, and the server sent
		// solitaire.png only once.
		Assert.All(Dialog<OtherGamesDialog>().scroll.GetComponentsInChildren<OtherGamesDialogItem>(), r => Assert.Equal(1, r.icon.mainTexture.width));
		Assert.Equal(1, Paths.Count(p => p == "other_games/solitaire.png"));
	}

	[Fact]
	public void AnOddOtherGamesListPagesToItsLastColumn()
	{
		ToLobby("lobby_other_games");
		OtherGamesItem(1).gameObject.SendMessage("OnClick");
		OtherGamesDialog dialog = Dialog<OtherGamesDialog>();
		// 11 games two to a column: six columns of 190, 260 past the 880 in view.
		dialog.OnNextListClick();
		Assert.Equal(new Vector3(-260, 0, 0), dialog.scroll.GetComponent<SpringPanel>().target);
	}

	[Fact]
	public void TheSingleOtherGameShowsABannerWithItsButtonText()
	{
		ToLobby();
		// An entry with one game shows the single banner and hides the list.
		OtherGamesItem(2).gameObject.SendMessage("OnClick");
		OtherGamesDialog dialog = Dialog<OtherGamesDialog>();
		Assert.False(dialog.DialogList.activeSelf);
		Assert.Equal("Poker Night", dialog.singleItem.name.text);
		Assert.Equal("Play now", dialog.singleItem.buttonText.text);
		Assert.True(EngineHost.RunUntil(() => dialog.singleItem.icon.mainTexture != null));
	}

	[Fact]
	public void TheLobbyMenuOpensSettingsAndQuits()
	{
		ToLobby();
		LobbyScreen.current.OnMenuClick();
		MenuDialog menu = Dialog<MenuDialog>();
		// One Step lets the dialog set itself up; in the lobby it has no payouts, lobby or logout
		// button.
		EngineHost.Step();
		Assert.True(menu.buttonPayouts == null && menu.buttonLobby == null && menu.buttonLogout == null);
		// Quit only raises the host's QuitRequested flag, so the test goes on to settings, which
		// replace the menu after one more step.
		menu.OnQuitClick();
		Assert.True(EngineHost.QuitRequested);
		menu.OnSettingsClick();
		EngineHost.Step();
		Assert.Null(Dialog<MenuDialog>());
		Assert.NotNull(Dialog<SettingsDialog>());
	}

	[Fact]
	public void TheSlotMenuOpensPayoutsAndGoesToTheLobby()
	{
		ToSlot();
		ScreenBase.currentScreen.OnMenuClick();
		MenuDialog menu = Dialog<MenuDialog>();
		EngineHost.Step();
		// In a machine the menu has no quit button.
		Assert.True(menu.buttonQuit == null);
		menu.OnPayoutsClick();
		PayoutsDialog payouts = Dialog<PayoutsDialog>();
		// Row 3 of the payouts shows symbol 3's normal sprite from the machine's resource pack.
		Assert.Same(SlotGame.current.resourcesPack.symbols[3].normalSprite, payouts.items[3].image.sprite2D);
		payouts.HideDialog();
		// A second lets the payouts dialog finish closing before the menu is opened again.
		EngineHost.RunFor(1f);

		ScreenBase.currentScreen.OnMenuClick();
		Dialog<MenuDialog>().OnLobbyClick();
		Assert.True(EngineHost.RunUntil(LobbyShown));
	}

	[Fact]
	public void LeavingAMachineAsItOpensBringsTheLobbysMusicBack()
	{
		ToSlot();
		// The lobby's track is still fading out.
		AudioSource music = Object.FindObjectsOfType<SoundBackground>().Single().GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		ScreenBase.currentScreen.OnMenuClick();
		Dialog<MenuDialog>().OnLobbyClick();
		Assert.True(EngineHost.RunUntil(LobbyShown));
		EngineHost.RunFor(1f);
		Assert.True(music.isPlaying);
		// Back in the lobby, after a further second, the lobby's track plays at full volume.
		Assert.Equal(1f, music.volume);
	}

	[Fact]
	public void SettingsSwitchMusicAndSoundAndSetTheLanguageKeptForTheNextStart()
	{
		ToLobby();
		AudioSource music = Object.FindObjectsOfType<SoundBackground>().Single().GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		DialogManager.ShowDialog(EDialogType.SettingsDialog);
		SettingsDialog settings = Dialog<SettingsDialog>();
		EngineHost.Step();
		settings.toggleMusic.gameObject.SendMessage("OnClick");
		// The music toggle stops and restarts the background source at once, without running a
		// frame.
		Assert.False(music.isPlaying);
		settings.toggleMusic.gameObject.SendMessage("OnClick");
		Assert.True(music.isPlaying);
		settings.toggleFx.gameObject.SendMessage("OnClick");
		// With effects off, PlayFX gives null even for a fresh 0.1 s clip (4410 samples at 44100
		// Hz).
		Assert.Null(GameSound.PlayFX(AudioClip.Create("click", 4410, 1, 44100, false)));
		settings.languageList.value = "Deutsch";
		Assert.Equal("Deutsch", settings.labelLanguage.text);
		Assert.Equal("Deutsch", Localization.language);
		// The live language is set back to English, so after the restart Deutsch can only come
		// from the saved prefs.
		Localization.language = "English";

		string prefs = EngineHost.PlayerPrefsPath;
		server.Dispose();
		Start();
		// The prefs path is put back after Start, which calls EngineHost.Reset first, and before
		// RunUntil steps any frame, so the new boot reads the saved settings.
		EngineHost.PlayerPrefsPath = prefs;
		Assert.True(EngineHost.RunUntil(LobbyShown));
		Assert.Equal("Deutsch", Localization.language);
		Assert.False(GameSettings.FXEnable);
		Assert.True(GameSettings.MusicEnable);
	}
}
