/*
 * Slot screen whose back press ends any double game and returns to the lobby, asking for
 * confirmation first while coins remain.
 */
using UnityEngine;

public class ScreenSlot : ScreenBase {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void OnBackPress()
    {
        // Back is ignored while the spin button is locked.
        if (UISpinButton.current.locked)
        {
            return;
        }
        DoubleButtonControl.current.FinishDoubleGame(null);
        if (SlotGame.current.coins > 0)
        {
            DialogManager.ShowDialog(EDialogType.ConfirmExitSlotDialog, null);
        }
        else
        {
            Game.current.LoadScene("lobby");
        }
    }
}
