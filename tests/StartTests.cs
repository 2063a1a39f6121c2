/*
 * Tests the app's start-up and shared infrastructure: the boot request order into the lobby,
 * ErrorDialog retry and quit, transport errors, lenient JSON reading, back-key handling and the
 * lobby carousel. Requests are checked through Paths and server.Requests in the order they were
 * sent, and each test advances the simulated engine until its condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootReachesTheLobbyWithTheServersGameList()
	{
		ToLobby();
		Assert.Equal("lobby", Application.loadedLevelName);
		Assert.Equal("trackAppLaunch()", AppsFlyer.Calls.Last());
		Assert.Equal(new[] { "player/login", "payments/list", "games/list", "other_games/list", "other_games/direct_banners" },
			Paths.Take(5));
		Assert.Contains("token-push-project", server.Requests[0].Body);
		Assert.Equal(5, Game.current.gameList.Count);
		// Game 5 is listed but locked.
		LobbyGameItem locked = Item(5);
		Assert.Equal("Olympus", locked.info.game_name);
		Assert.False(locked.info.isUnlocked);
		Assert.Equal(5000, Player.current.money1);
		// The next load's cover, shown while the lobby's is still fading, stays up.
		Transition.Set(true);
		EngineHost.RunFor(0.6f);
		Assert.True(Transition.isActive());
	}

	[Fact]
	public void AFailedRequestOpensErrorDialogAndRetrySendsItAgain()
	{
		Start("games_list_fails_once");
		Assert.True(EngineHost.RunUntil(() => Dialog<ErrorDialog>() != null));
		ErrorDialog dialog = Dialog<ErrorDialog>();
		Assert.Equal("maintenance", dialog.descrText.text);
		dialog.OnQuitClick();
		// Quit only records a quit request; the same dialog can still retry afterwards.
		Assert.True(EngineHost.QuitRequested);
		dialog.OnRetryClick();
		// The price list failed too: its dialog opens once the first has closed.
		Assert.True(EngineHost.RunUntil(() => Dialog<ErrorDialog>() != null && Dialog<ErrorDialog>() != dialog));
		Dialog<ErrorDialog>().OnRetryClick();
		Assert.True(EngineHost.RunUntil(LobbyShown));
		// Each list was requested twice: the failed attempt and its retry.
		Assert.Equal(2, Paths.Count(p => p == "games/list"));
		Assert.Equal(2, Paths.Count(p => p == "payments/list"));
		Assert.Equal(5, Game.current.gameList.Count);
	}

	[Fact]
	public void ATransportErrorOpensErrorDialogWithTheErrorAndSkipsTheCallback()
	{
		ToLobby();
		bool called = false;
		GameServer.current.Request("no/such/path", req => called = true);
		Assert.True(EngineHost.RunUntil(() => Dialog<ErrorDialog>() != null, 5f));
		Assert.StartsWith("404", Dialog<ErrorDialog>().descrText.text);
		// After a transport error the request's callback is not run.
		Assert.False(called);
	}

	[Fact]
	public void JsonReadsOptionalKeysAsEmptyAndServerValuesLeniently()
	{
		JSON json = new JSON("{\"n\": \"5\", \"f\": 2.5, \"b\": 1, \"s\": \"true\", \"pos\": [[1, 2], [3]], \"o\": {\"k\": [1.5]}}");
		// A numeric string, 1 and "true" all read leniently as an int or a bool.
		Assert.Equal(5, json.ToInt("n"));
		Assert.Equal(2.5f, json.ToFloat("f"));
		Assert.True(json.ToBoolean("b"));
		Assert.True(json.ToBoolean("s"));
		// Nested arrays read as jagged arrays, so the second entry is {3}.
		Assert.Equal(new[] { 3 }, json.ToArray<int[]>("pos")[1]);
		Assert.Equal(new[] { 1.5f }, json.ToJSON("o").ToArray<float>("k"));
		// Missing keys read as 0, "", false or empty, without throwing.
		Assert.Equal(0, json.ToInt("missing"));
		Assert.Equal("", json.ToString("missing"));
		Assert.False(json.ToBoolean("missing"));
		Assert.Empty(json.ToJSON("missing").fields);
		Assert.Empty(json.ToArray<JSON>("missing"));
		// Text that is not JSON gives empty fields instead of an error.
		Assert.Empty(new JSON("<html>502</html>").fields);

		json.fields.Add("added", new Dictionary<string, object> { { "list", new[] { 1, 2 } } });
		// Serializing and parsing again keeps a dictionary added by hand and the string "5" as it
		// was.
		JSON again = new JSON(json.serialized);
		Assert.Equal(new[] { 1, 2 }, again.ToJSON("added").ToArray<int>("list"));
		Assert.Equal("5", again.ToString("n"));
	}

	[Fact]
	public void BackKeyClosesTheTopDialogFirstThenReachesTheScreen()
	{
		ToLobby();
		DialogManager.ShowDialog(EDialogType.SettingsDialog);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFor(1f);
		// The first Escape closes only the top dialog; the app does not quit.
		Assert.Null(Dialog<SettingsDialog>());
		Assert.False(EngineHost.QuitRequested);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		// With no dialog open, Escape reaches the lobby screen and asks to quit.
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TheCarouselFillsFromTheGameListAndADragSnapsAnItemToTheFront()
	{
		ToLobby();
		LobbyGameSelector ring = LobbyGameSelector.instance;
		LobbyGameItemHolder front = ring.holderList[0];
		Assert.Equal(1, front.item.game_id);
		Assert.Equal("Ancient Egypt", front.item.nameLabel.text);
		// Seven holders carry an item, although the game list has five entries.
		Assert.Equal(7, ring.holderList.Count(h => h.item != null));

		ring.gameObject.SendMessage("OnPress", true);
		// Ten drags of -20 in x move the ring 200 units in total; after the release it is given
		// three seconds to settle.
		for (int i = 0; i < 10; i++)
		{
			ring.gameObject.SendMessage("OnDrag", new Vector2(-20, 0));
			EngineHost.Step();
		}
		ring.gameObject.SendMessage("OnPress", false);
		EngineHost.RunFor(3f);

		// The holder in front is the one whose angle has a magnitude of 180 within 0.01; after the
		// drag it holds game 2 instead of game 1.
		LobbyGameItemHolder atFront = ring.holderList.Single(h => Mathf.Abs(Mathf.Abs(h.currentAngle) - 180f) < 0.01f);
		Assert.NotSame(front, atFront);
		Assert.Equal(2, atFront.item.game_id);
	}
}
