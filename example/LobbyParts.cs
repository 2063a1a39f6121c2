// The parts the lobby opens, as Unity's editor holds them: the museum scene and the insides of
// the dialog prefabs (map, other games, menu, settings, payouts).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterLobbyParts()
	{
		EngineHost.RegisterScene("museum", Museum);
		dialogBuilders[typeof(MapDialog)] = Map;
		dialogBuilders[typeof(OtherGamesDialog)] = OtherGames;
		dialogBuilders[typeof(MenuDialog)] = go => Child(go.GetComponent<MenuDialog>().buttonLogout.gameObject, "Label").AddComponent<UILabel>();
		dialogBuilders[typeof(SettingsDialog)] = Settings;
		dialogBuilders[typeof(PayoutsDialog)] = Payouts;
	}

	/// <summary>The museum: a list of the 15 games and two expositions that take turns.</summary>
	public static void Museum()
	{
		Root("ScreenMuseum", go =>
		{
			ScreenMuseum screen = Add<ScreenMuseum>(go);
			for (int id = 1; id <= 15; id++)
			{
				MuseumGameItem item = Add<MuseumGameItem>(Child(screen.scrollItems.gameObject, "Game" + id));
				item.id = id;
				screen.items.Add(item);
			}
			screen.expositions = new[] { "Exposition1", "Exposition2" }.Select(n => Add<MuseumExposition>(Child(go, n))).ToArray();
		});
	}

	/// <summary>The map: an object per game on a path through them, drawn by UIBezierLine.</summary>
	static void Map(GameObject go)
	{
		MapDialog map = go.GetComponent<MapDialog>();
		GameObject lineObject = Child(map.mapTransform.gameObject, "Line");
		BezierLine line = lineObject.AddComponent<BezierLine>();
		map.ui_line = lineObject.AddComponent<UIBezierLine>();
		map.ui_line.line = line;
		map.buttonLobby.onClick.Add(new EventDelegate(map, "HideDialog"));
		for (int id = 1; id <= 15; id++)
		{
			MapObject game = Add<MapObject>(Child(map.mapTransform.gameObject, "Game" + id));
			game.id = id;
			game.transform.localPosition = new Vector3(id * 80 - 640, id % 2 * 100 - 50, 0);
			map.mapObjects.Add(game);
			if (id == 1)
				line.points = new[] { game.transform.localPosition };
			else
				line.AddPoint(game.transform.localPosition);
		}
	}

	/// <summary>The list keeps a row template in its scroll view; the single view has one row.</summary>
	static void OtherGames(GameObject go)
	{
		OtherGamesDialog dialog = go.GetComponent<OtherGamesDialog>();
		dialog.scroll.transform.SetParent(dialog.DialogList.transform, false);
		dialog.scroll.gameObject.AddComponent<SpringPanel>().enabled = false;
		dialog.blankItem = Add<OtherGamesDialogItem>(Child(dialog.scroll.gameObject, "Item"));
		dialog.singleItem = Add<OtherGamesDialogItem>(Child(dialog.DialogSingle, "Item"));
	}

	static void Settings(GameObject go)
	{
		SettingsDialog settings = go.GetComponent<SettingsDialog>();
		settings.toggleFx.onChange.Add(new EventDelegate(settings, "OnFXSet"));
		settings.toggleMusic.onChange.Add(new EventDelegate(settings, "OnMusicSet"));
		settings.languageList.items.AddRange(new[] { "English", "Deutsch" });
		settings.languageList.onChange.Add(new EventDelegate(settings, "OnLanguageChange"));
	}

	/// <summary>A row per symbol id on the reels (0 to 9).</summary>
	static void Payouts(GameObject go)
	{
		PayoutsDialog payouts = go.GetComponent<PayoutsDialog>();
		for (int id = 0; id < 10; id++)
			payouts.items.Add(new PayoutsItem { id = id, image = Child(go, "Symbol" + id).AddComponent<UI2DSprite>() });
	}
}
