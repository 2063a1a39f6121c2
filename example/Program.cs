// The start: does Unity's part for the game. Starts the game-server stand-in, registers the
// scenes, loads the boot scene and runs frames until the lobby shows, then prints what the lobby
// holds and what the server was asked.
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main()
	{
		using StandInServer server = new StandInServer();
		server.Start();
		EngineHost.Quiet = true;
		Scenes.Register(server.Url);
		SceneManager.LoadScene("boot");
		bool shown = EngineHost.RunUntil(() => LobbyScreen.current != null && !Transition.isActive(), 60f);
		Console.WriteLine(shown ? "Lobby shown." : "The lobby did not show.");
		if (!shown)
			return 1;
		Console.WriteLine("Machines on the ring:");
		foreach (LobbyGameItem item in LobbyGameSelector.instance.itemsList)
			Console.WriteLine("  " + (item.isOtherGames ? "other games " + item.other_games_id
				: item.game_id + " " + item.info.game_name + (item.info.isUnlocked ? "" : " (locked)")));
		Console.WriteLine("Coins: " + Player.current.money1 + ", gems: " + Player.current.money2 + ", level: " + Player.current.level);
		Console.WriteLine("Requests to the server:");
		foreach (RecordedRequest r in server.Requests)
			Console.WriteLine("  " + r.Path + " " + r.Body);
		return EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}
