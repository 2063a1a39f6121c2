// The bonus games' prefab insides, as the editor holds them: the six boxes, the coin board (coins,
// prize slots, rows of nails, the in-game windows) and the match-three desk with its result window.
// The double game lives in the slot scene (DoubleButtonControl beside WinControl).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterBonusGames()
	{
		dialogBuilders[typeof(DialogBoxGame)] = BoxGame;
		dialogBuilders[typeof(DialogCoinGame)] = CoinGame;
		dialogBuilders[typeof(Mach3Dialog)] = Match3;
	}

	/// <summary>Six closed boxes, each a button calling OnBoxSelect(the box); the prize template holds an image and a count.</summary>
	static void BoxGame(GameObject go)
	{
		DialogBoxGame dialog = go.GetComponent<DialogBoxGame>();
		for (int i = 1; i <= 6; i++)
		{
			GameObject box = Child(dialog.scaleObject, "Box" + i);
			box.AddComponent<UI2DSprite>().sprite2D = dialog.box_close;
			box.AddComponent<BoxCollider>();
			EventDelegate pick = new EventDelegate(dialog, "OnBoxSelect");
			pick.parameters = new[] { new EventDelegate.Parameter(box) };
			box.AddComponent<UIButton>().onClick.Add(pick);
			dialog.boxes.Add(box);
		}
		Child(dialog.prizeContent.gameObject, "Image").AddComponent<UI2DSprite>();
		Child(dialog.prizeContent.gameObject, "Count").AddComponent<UILabel>();
	}

	/// <summary>Five coins above ten prize slots (coin i over slot 2i), two rows of nails between; NGUI's
	/// root scale makes the board's pixels world units, where gravity pulls.</summary>
	static void CoinGame(GameObject go)
	{
		DialogCoinGame dialog = go.GetComponent<DialogCoinGame>();
		Window(dialog.startDialog, dialog, dialog.startButton, "OnStartClick");
		Window(dialog.riskDialog, dialog, dialog.riskButton, "OnRiskClick", dialog.takeMoneyButton, "OnTakeMoneyClick");
		Window(dialog.looseDialog, dialog, dialog.againButton, "OnAgainClick", dialog.exitButton, "OnCollectClick");
		Window(dialog.collectDialog, dialog, dialog.collectButton, "OnCollectClick");
		GameObject board = Child(go, "Board");
		board.transform.localScale = Vector3.one / 360f;
		dialog.slots = new List<PrizeSlotObject>();
		for (int i = 0; i < 10; i++)
		{
			GameObject slot = Child(board, "Slot" + i);
			slot.transform.localPosition = new Vector3(-315 + 70 * i, -300, 0);
			Child(slot, "Hat").AddComponent<UI2DSprite>();
			BoxCollider2D trigger = slot.AddComponent<BoxCollider2D>();
			trigger.isTrigger = true;
			trigger.size = new Vector2(64, 100);
			dialog.slots.Add(Add<PrizeSlotObject>(slot));
		}
		dialog.coins = new List<CoinObject>();
		for (int i = 0; i < 5; i++)
		{
			GameObject coin = Child(board, "Coin" + i);
			coin.transform.localPosition = new Vector3(-315 + 140 * i, 300, 0);
			coin.AddComponent<UI2DSprite>();
			dialog.coins.Add(coin.AddComponent<CoinObject>());
			coin.GetComponent<CircleCollider2D>().radius = 24;
		}
		for (int row = 0; row < 2; row++)
			Add<LineNails>(Child(board, "Nails" + row)).transform.localPosition = new Vector3(0, 150 - 200 * row, 0);
	}

	/// <summary>A hidden in-game window (InGameDialog) holding buttons, each wired to a method of target.</summary>
	static InGameDialog Window(GameObject window, MonoBehaviour target, params object[] buttonsAndMethods)
	{
		window.SetActive(false);
		InGameDialog inGame = window.AddComponent<InGameDialog>();
		Wire(inGame);
		for (int i = 0; i < buttonsAndMethods.Length; i += 2)
		{
			UIButton button = (UIButton)buttonsAndMethods[i];
			button.transform.SetParent(inGame.scaleObject.transform, false);
			button.onClick.Add(new EventDelegate(target, (string)buttonsAndMethods[i + 1]));
		}
		return inGame;
	}

	/// <summary>The desk fills itself; the result window offers another minute or the collect.</summary>
	static void Match3(GameObject go)
	{
		Mach3Dialog dialog = go.GetComponent<Mach3Dialog>();
		GameObject result = Child(go, "WonResultDialog");
		dialog.wonResultDialog = Window(result, dialog, Button(result, "Minute", null, null), "OnMinuteClick",
			Button(result, "Collect", null, null), "OnCollectClick");
		Add<UIMatchDesk>(Child(go, "MatchDesk"));
	}
}
