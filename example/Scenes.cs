// The start's scenes and prefabs: what Unity's editor holds for the game, built in code on the
// engine stand-in. Fields that the editor would wire to child objects are wired here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The game-server address the boot scene gives GameServer.</summary>
	public static string domain;

	/// <summary>Registers the scenes and the dialog prefabs; the boot scene starts the game.</summary>
	public static void Register(string serverUrl)
	{
		domain = serverUrl;
		EngineHost.RegisterScene("boot", Boot);
		EngineHost.RegisterScene("lobby", Lobby);
		RegisterLobbyParts();
		RegisterSlot();
		RegisterSlotParts();
		RegisterBonusGames();
		RegisterShop();
		RegisterDialogs();
	}

	/// <summary>Builds the insides of a dialog's prefab beyond what Wire gives it.</summary>
	static readonly Dictionary<Type, Action<GameObject>> dialogBuilders = new Dictionary<Type, Action<GameObject>>();

	/// <summary>A root object, inactive while it is built, so Awake sees it wired.</summary>
	public static GameObject Root(string name, Action<GameObject> build)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		build(go);
		go.SetActive(true);
		return go;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>Adds T and gives each empty engine or NGUI field of it a child object, as a prefab has.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		Wire(c);
		return c;
	}

	public static Sprite BlankSprite(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	static readonly Assembly[] wiredAssemblies = { typeof(GameObject).Assembly, typeof(UIWidget).Assembly };

	public static void Wire(Component c)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null)
					continue;
				Type ft = f.FieldType;
				if (ft == typeof(GameObject))
					f.SetValue(c, Child(c.gameObject, f.Name));
				else if (ft == typeof(Transform))
					f.SetValue(c, Child(c.gameObject, f.Name).transform);
				else if (ft == typeof(Sprite))
					f.SetValue(c, BlankSprite(f.Name));
				else if (typeof(Component).IsAssignableFrom(ft) && wiredAssemblies.Contains(ft.Assembly) && !ft.IsAbstract)
					f.SetValue(c, Child(c.gameObject, f.Name).AddComponent(ft));
			}
	}

	/// <summary>The first scene: the objects that live through the whole game.</summary>
	public static void Boot()
	{
		GameObject ads = null;
		Root("Game", go =>
		{
			Game game = Add<Game>(go);
			game.m_Debug = true;
			game.AdMobInterstitialID = "admob-interstitial";
			game.AdMobBannerID = "admob-banner";
			game.AdColonyAppId = "adcolony-app";
			game.AdColonyZoneInt = "adcolony-zone-int";
			game.AdColonyZoneVid = "adcolony-zone-vid";
			game.GoogleProjectID = "push-project";
			ads = new GameObject("AdsControllers");
			ads.SetActive(false);
			game.AdsControllersObject = ads;
			// The managers are children of Game, so they live through scene loads with it.
			Add<GameServer>(Child(go, "GameServer")).domain = domain;
			Add<DialogManager>(Child(go, "DialogManager"));
			Add<OtherGamesController>(Child(go, "OtherGamesController"));
			Add<SocialManager>(Child(go, "SocialManager"));
			Add<FacebookManager>(Child(go, "FacebookManager"));
			Add<GameResourcesLoader>(Child(go, "GameResourcesLoader"));
			Add<SpriteVideoCache>(Child(go, "SpriteVideoCache"));
		});
		ads.AddComponent<AdsController>();
		ads.SetActive(true);
		Root("UITransition", go =>
		{
			Transition t = go.AddComponent<Transition>();
			t.panel = go.AddComponent<UIPanel>();
			Wire(t);
			t.anim = Add<SpriteAnimation>(t.childLocker.gameObject);
			t.anim.frames = new[] { BlankSprite("loading0"), BlankSprite("loading1") };
		});
		// The lobby's music: it plays in the lobby and the museum and fades out elsewhere.
		Root("SoundBackground", go =>
		{
			AudioSource audio = go.AddComponent<AudioSource>();
			audio.clip = AudioClip.Create("lobby_music", 44100 * 60, 1, 44100, false);
			audio.loop = true;
			go.AddComponent<SoundBackground>().levelsForPlay.AddRange(new[] { "lobby", "museum" });
		});
	}

	/// <summary>The lobby: the ring of machines, the bonus buttons and the wheel.</summary>
	public static void Lobby()
	{
		Root("LobbyScreen", go =>
		{
			LobbyScreen lobby = Add<LobbyScreen>(go);
			lobby.buttonFreeCoins.onClick.Add(new EventDelegate(lobby, "OnFreeCoinsClick"));
			GameObject ring = Child(go, "LobbyGameSelector");
			LobbyGameSelector selector = ring.AddComponent<LobbyGameSelector>();
			for (int id = 1; id <= 5; id++)
				LobbyItem(ring, selector, "Game" + id).game_id = id;
			for (int id = 1; id <= 3; id++)
			{
				LobbyGameItem item = LobbyItem(ring, selector, "OtherGames" + id);
				item.isOtherGames = true;
				item.other_games_id = id;
			}
			BonusButton<BonusController>(go, "BonusButton", "OnCollectClick");
			DailyBonusController daily = BonusButton<DailyBonusController>(go, "WheelButton", "OnClickSpin");
			daily.wheel = Child(go, "Wheel").AddComponent<BonusWheel>();
		});
	}

	/// <summary>A button calling handler on its controller, whose label is localized when it can be collected.</summary>
	static T BonusButton<T>(GameObject parent, string name, string handler) where T : MonoBehaviour
	{
		GameObject go = Child(parent, name);
		UIButton button = go.AddComponent<UIButton>();
		T c = Add<T>(go);
		button.onClick.Add(new EventDelegate(c, handler));
		go.GetComponentInChildren<UILabel>(true).gameObject.AddComponent<UILocalize>();
		return c;
	}

	static LobbyGameItem LobbyItem(GameObject ring, LobbyGameSelector selector, string name)
	{
		LobbyGameItem item = Add<LobbyGameItem>(Child(ring, name));
		selector.itemsList.Add(item);
		return item;
	}

	/// <summary>Each dialog class becomes the prefab Dialogs/&lt;its EDialogType&gt;.</summary>
	static void RegisterDialogs()
	{
		EngineHost.BuildingPrefabs = true;
		try
		{
			foreach (Type t in typeof(DialogBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(DialogBase)) && !t.IsAbstract))
			{
				GameObject go = new GameObject(t.Name);
				DialogBase dialog = (DialogBase)go.AddComponent(t);
				Wire(dialog);
				Action<GameObject> build;
				if (dialogBuilders.TryGetValue(t, out build))
					build(go);
				EDialogType type = dialog.GetDialogType();
				// GotBonusDialog keeps the base type; the lobby opens it as BonusBuyback.
				if (t == typeof(GotBonusDialog))
					type = EDialogType.BonusBuyback;
				EngineHost.RegisterResource("Dialogs/" + type, go);
			}
		}
		finally
		{
			EngineHost.BuildingPrefabs = false;
		}
	}
}
