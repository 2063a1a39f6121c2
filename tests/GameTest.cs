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
		LobbyGameSelector.instance.itemsList.Single(i => i.game_id == 1).gameObject.SendMessage("OnClick");
		Dialog<LoadGameDialog>().OnLoadClick();
		Assert.True(EngineHost.RunUntil(() => SlotGame.current != null && !Transition.isActive()));
	}

	protected static bool LobbyShown()
	{
		return LobbyScreen.current != null && !Transition.isActive();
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
