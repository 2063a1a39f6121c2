// Test helper: the server stand-in with the start's data (and a test's own data folder over it),
// the start's scenes, and the frame loop. Every test also fails on an exception the engine
// swallowed while it ran game code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected StandInServer server;

	/// <summary>Boots the game; dataDirs are folders under tests/data whose files the server answers first.</summary>
	protected void Start(params string[] dataDirs)
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		FB.ResetStandIn();
		Soomla.Profile.SoomlaProfile.ResetStandIn();
		OnePF.OpenIAB.ResetStandIn();
		com.amazon.device.iap.cpt.AmazonIapV2Impl.ResetStandIn();
		AdColony.ResetStandIn();
		AppsFlyer.Calls.Clear();
		server = new StandInServer(new[] { StandInServer.DefaultDataDir }
			.Concat(dataDirs.Select(d => Path.Combine(AppContext.BaseDirectory, "data", d))).ToArray());
		server.Start();
		Scenes.Register(server.Url);
		SceneManager.LoadScene("boot");
	}

	protected void ToLobby(params string[] dataDirs)
	{
		Start(dataDirs);
		Assert.True(EngineHost.RunUntil(LobbyShown));
	}

	/// <summary>From the lobby into machine 1 as the player goes: click, load the bundle, wait for the game.</summary>
	protected void ToSlot(params string[] dataDirs)
	{
		ToLobby(dataDirs);
		Item(1).gameObject.SendMessage("OnClick");
		Dialog<LoadGameDialog>().OnLoadClick();
		Assert.True(EngineHost.RunUntil(SlotShown));
	}

	/// <summary>The lobby ring's item of that machine.</summary>
	protected static LobbyGameItem Item(int gameId)
	{
		return LobbyGameSelector.instance.itemsList.Single(i => !i.isOtherGames && i.game_id == gameId);
	}

	protected static bool LobbyShown()
	{
		return LobbyScreen.current != null && !Transition.isActive();
	}

	protected static bool SlotShown()
	{
		return SlotGame.current != null && !Transition.isActive();
	}

	/// <summary>A click on the machine's spin button (a stop while the reels run).</summary>
	protected static void Spin()
	{
		UISpinButton.current.gameObject.SendMessage("OnClick");
	}

	/// <summary>The button spins again (not a stop offer while the reels run) and the queue has played.</summary>
	protected static bool SpinDone()
	{
		UISpinButton b = UISpinButton.current;
		return !b.locked && b.icon.sprite2D == b.spinSprite && !EventAggregator.current.queueIsRuning;
	}

	/// <summary>What NGUI's camera does on a visible, enabled button.</summary>
	protected static void Click(UIButton button)
	{
		Assert.True(button.gameObject.activeInHierarchy && button.isEnabled);
		button.gameObject.SendMessage("OnClick");
	}

	protected static void Click(Component parent, string button)
	{
		Click(parent.GetComponentsInChildren<UIButton>(true).Single(b => b.name == button));
	}

	/// <summary>The machine's sound source playing the clip of that name, or null.</summary>
	protected static AudioSource Playing(string clip)
	{
		return UnityEngine.Object.FindObjectsOfType<GameSound>().Select(s => s.GetComponent<AudioSource>()).FirstOrDefault(a => a.clip.name == clip && a.isPlaying);
	}

	protected List<string> Paths
	{
		get { return server.Requests.Select(r => r.Path).ToList(); }
	}

	protected static T Dialog<T>() where T : DialogBase
	{
		DialogManager.current.ClearNullDialogs();
		return DialogManager.current.dialogsList.OfType<T>().LastOrDefault();
	}

	public void Dispose()
	{
		List<Exception> thrown = EngineHost.Exceptions.ToList();
		EngineHost.Reset();
		server?.Dispose();
		Assert.Empty(thrown);
	}
}
