/*
 * Asks whether to leave the extra game. Back press and continue only hide the dialog, while exit
 * hides it and sends the game to the lobby.
 */
using UnityEngine;

public class ConfirmExitExtraGame : DialogBase {
    public override EDialogType GetDialogType() {
        return EDialogType.ConfirmExitSlotDialog;
    }

    public override bool OnBackPress() {
        OnContinueClick();
        return false;
    }

    public void OnContinueClick() {
        HideDialog();
    }

    public void OnExitClick() {
        HideDialog();
        SlotGame.current.GoToLobby();
    }
}
