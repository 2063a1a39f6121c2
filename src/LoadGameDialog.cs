/*
 * Asks the player to confirm loading a lobby game, named from the GameInfo parameter. Confirming
 * calls Load on the stored LobbyGameItem and hides the dialog; back press hides it without
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadGameDialog : DialogBase
{
    public UILabel text;
    private LobbyGameItem item;

    public override EDialogType GetDialogType()
    {
        return EDialogType.LoadGameDialog;
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        item = (LobbyGameItem)parameters["lobbyItem"];
        GameInfo gameInfo = (GameInfo)parameters["gameInfo"];
        text.text = Localization.Get("TEXT_LOAD_GAME").Replace("&gameName", gameInfo.name);
    }

    public void OnLoadClick()
    {
        item.Load();
        HideDialog();
    }

    public override bool OnBackPress()
    {
        HideDialog();
        return false;
    }
}
