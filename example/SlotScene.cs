// The slot scene: what Unity's editor holds for a machine (ScreenSlot, SlotGame with its five reels,
// the controls around them), and the asset bundle of each game, whose first asset carries the
// game's GameResourcesPack (blank sprites, placeholder clips, the symbols the server names).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Registers the machine scene and one asset bundle per game id from 1 to 5, the same ids the
	/// lobby ring gives its five game items.
	/// </summary>
	static void RegisterSlot()
	{
		EngineHost.RegisterScene("slot", Slot);
		for (int id = 1; id <= 5; id++)
			RegisterGameBundle(id);
	}

	/// <summary>Registers the bundle "game&lt;id&gt;" (the file bundles/game&lt;id&gt;.bundle names it) with its pack.</summary>
	static void RegisterGameBundle(int gameId)
	{
		GameResourcesPack pack = new GameObject("GameResources" + gameId).AddComponent<GameResourcesPack>();
		pack.game_id = gameId;
		pack.background = BlankSprite("background");
		// 0 scatter (free spins), 1 to 7 plain, 8 wild, 9 bonus, 10 to 12 plain (the match-three desk draws 1 to 5 and 12).
		pack.symbols = Enumerable.Range(0, 13).Select(id => new SymbolInfo
		{
			id = id,
			normalSprite = BlankSprite("symbol" + id),
			activeSprite = BlankSprite("symbol" + id + "_active"),
			activeFrameId = -1,
			activeAnimationType = id == 0 ? EAnimationType.scatter : id == 8 ? EAnimationType.wild : id == 9 ? EAnimationType.bonus : EAnimationType.none,
		}).ToList();
		// GetFields with no flags sees only public fields; each AudioClip among them gets a
		// one-second clip of 44100 mono samples at 44100 Hz, named after the field.
		foreach (FieldInfo f in typeof(GameResourcesPack).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			f.SetValue(pack, AudioClip.Create(f.Name, 44100, 1, 44100, false));
		// Skip(1) drops none, the first value, so each of the other seven animation types gets one
		// two-frame video.
		foreach (EAnimationType type in Enum.GetValues(typeof(EAnimationType)).Cast<EAnimationType>().Skip(1))
		{
			SpriteVideoData video = new SpriteVideoData { animationType = type };
			video.spriteList.Add(BlankSprite(type + "_01"));
			video.spriteList.Add(BlankSprite(type + "_00"));
			pack.extraAnimations.Add(video);
		}
		// For game 3 this registers the bundle "game3" with the GameResources3 object as its
		// content.
		EngineHost.RegisterAssetBundle("game" + gameId, pack.gameObject);
	}

	/// <summary>The machine: reels in the middle, the controls around them.</summary>
	public static void Slot()
	{
		// Root keeps ScreenSlot inactive while this builds it, so the components' Awake runs only
		// after the fields below are set.
		Root("ScreenSlot", go =>
		{
			Add<ScreenSlot>(go);
			SlotGame game = Add<SlotGame>(Child(go, "SlotGame"));
			// Reel i sits at x = -440 + 220i, so the five reels span -440 to 440 around the
			// centre.
			game.reels = Enumerable.Range(0, 5).Select(i => Reel(game.gameObject, i)).ToArray();
			Child(go, "SlotSounds").AddComponent<SlotSounds>();

			GameObject lines = Child(go, "SlotLineController");
			SlotLineController lineController = lines.AddComponent<SlotLineController>();
			for (int i = 1; i <= 20; i++)
				lineController.lines.Add(Child(lines, "Line" + i).AddComponent<UIWidget>());
			// Wire runs after AddComponent here rather than through Add; it leaves fields that are
			// already set alone and gives the empty engine and NGUI ones child objects.
			Wire(lineController);

			GameObject spin = Child(go, "SpinButton");
			UISpinButton spinButton = spin.AddComponent<UISpinButton>();
			// The button is set before Wire runs, so Wire skips it and the UIButton stays on the
			// same object as the BoxCollider rather than on a new child.
			spinButton.button = spin.AddComponent<UIButton>();
			spin.AddComponent<BoxCollider>();
			Wire(spinButton);

			BetControl bet = Add<BetControl>(Child(go, "BetControl"));
			Button(bet.gameObject, "Plus", bet, "OnClickPlus");
			Button(bet.gameObject, "Minus", bet, "OnClickMinus");
			// MaxBet and the lines buttons call SlotGame itself, not the control they sit under.
			Button(bet.gameObject, "MaxBet", game, "SetMaxBet");
			GameBaseControl linesControl = Child(go, "LinesControl").AddComponent<GameBaseControl>();
			Button(linesControl.gameObject, "Plus", game, "IncrementLines");
			Button(linesControl.gameObject, "Minus", game, "DecrementLines");

			GameObject auto = Child(go, "AutoSpinSelector");
			AutoSpinSelector selector = auto.AddComponent<AutoSpinSelector>();
			foreach (string count in new[] { "10", "25", "50" })
			{
				// A null target adds no onClick entry, so a click goes only through the lambda
				// below.
				UIButton b = Button(auto, count, null, null);
				// b is declared inside the loop, so each lambda passes its own button: the one
				// named 10, 25 or 50.
				EventDelegate.Add(b.onClick, () => selector.OnSelect(b.gameObject));
			}
			Button(go, "AutoSpinButton", selector, "Show");

			WinControl win = Add<WinControl>(Child(go, "WinControl"));
			GameObject dbl = Child(go, "DoubleButton");
			DoubleButtonControl doubleButton = dbl.AddComponent<DoubleButtonControl>();
			doubleButton.collider = dbl.AddComponent<BoxCollider2D>();
			// Both fields are set before Wire, so the double button keeps this collider and this
			// scene's WinControl.
			doubleButton.winControl = win;
			Wire(doubleButton);

			Add<FreeSpinsControl>(Child(go, "FreeSpinsControl"));
			GamePanelController panel = Add<GamePanelController>(Child(go, "GamePanel"));
			panel.openButton.onClick.Add(new EventDelegate(panel, "OnOpenButtonClick"));

			ExperienceControl exp = Add<ExperienceControl>(Child(go, "ExperienceControl"));
			exp.animation = Add<SpriteAnimation>(Child(exp.gameObject, "LevelAnimation"));
			exp.animation.frames = new[] { BlankSprite("level0"), BlankSprite("level1") };

			ExtraSymbolsControl extra = Add<ExtraSymbolsControl>(Child(go, "ExtraSymbolsControl"));
			Button(extra.gameObject, "AddButton", extra, "OnAddButtonClick");

			GameObject boostGo = Child(go, "BoostControl");
			BoostControl boost = boostGo.AddComponent<BoostControl>();
			// Three cost labels and three value labels, Cost1 to Cost3 and Value1 to Value3,
			// beside the three buy buttons below.
			boost.costTexts = Enumerable.Range(1, 3).Select(i => Child(boostGo, "Cost" + i).AddComponent<UILabel>()).ToList();
			boost.valueTexts = Enumerable.Range(1, 3).Select(i => Child(boostGo, "Value" + i).AddComponent<UILabel>()).ToList();
			Wire(boost);
			Button(boostGo, "BoostButton", boost, "OnBoostClick");
			// Wire has already run, so an empty panelBoost field has its child by now; Buy1 to
			// Buy3 call OnBuy1Click to OnBuy3Click.
			for (int i = 1; i <= 3; i++)
				Button(boost.panelBoost.gameObject, "Buy" + i, boost, "OnBuy" + i + "Click");
		});
	}

	/// <summary>Five symbols 220 apart: rows 0 to 2 show, one spare above and one below.</summary>
	static UIReel Reel(GameObject parent, int id)
	{
		GameObject go = Child(parent, "Reel" + id);
		go.transform.localPosition = new Vector3(-440 + 220 * id, 0, 0);
		UIReel reel = go.AddComponent<UIReel>();
		reel.id = id;
		reel.finish_pos = new Vector3(0, -220, 0);
		reel.start_pos = new Vector3(0, 880, 0);
		// Symbol i sits at y = -220 + 220i, giving -220, 0, 220, 440 and 660 for i from 0 to 4.
		reel.symbols = Enumerable.Range(0, 5).Select(i =>
		{
			GameObject s = Child(go, "Symbol" + i);
			s.transform.localPosition = new Vector3(0, -220 + 220 * i, 0);
			return s.AddComponent<UISymbol>();
		}).ToArray();
		return reel;
	}

	/// <summary>A child button whose onClick calls target's method, as the editor wires it.</summary>
	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton b = Child(parent, name).AddComponent<UIButton>();
		if (target != null)
			b.onClick.Add(new EventDelegate(target, method));
		return b;
	}
}
