/*
 * Reads a bonus command's "options" object and maps its "game" name to a dialog type. "double"
 * instead switches to the double event, turns the pause off and sets isDoubleGame, which keeps
 * autospin running. Unknown names keep the defaults: boxes dialog, start-bonus event and a pause.
 */
using UnityEngine;

public class MessageStartBonusGame : EventMessage {

	public EDialogType gameType = EDialogType.BonusGameBoxes;
	public JSON jsonBonusGameData;

	public bool isDoubleGame = false;
	public bool needPause = true;
	public ESlotEvent eventType = ESlotEvent.SlotEventStartBonusGame;

	public MessageStartBonusGame(JSON json)
	{
		jsonBonusGameData = json.ToJSON("options");
		
		string gameName = jsonBonusGameData.ToString("game");

		switch (gameName)
		{
			case "boxes":
				gameType = EDialogType.BonusGameBoxes;
			break;

			case "match3":
				gameType = EDialogType.BonusGameMatch3;
			break;
				
			case "coins":
				gameType = EDialogType.BonusGameCoin;
			break;
            
			case "double":
                eventType = ESlotEvent.SlotEventStartDouble;
                isDoubleGame = true;
                needPause = false;
				break;
		}

		playingTime = 0.1f;
	}
}
