/*
 * Announces a newly unlocked slot by putting the "locationName" parameter in place of &gameName in
 * the localized text. Both the button and back press hide MapDialog.current as well as this
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockNewSlotDialog : DialogBase {

	public UILabel textLebel;

	public override EDialogType GetDialogType() {
		return EDialogType.UnlockNewSlot;
	}

	public override void Init(Dictionary<string, object> parameters) {
		string locationName = (string)parameters["locationName"];
		textLebel.text = Localization.Get("TEXT_UNLOCK_NEW_SLOT").Replace("&gameName", locationName);
	}

	public void OnBackToGameClick() {
		MapDialog.current.HideDialog();
		HideDialog();
	}

	public override bool OnBackPress() {
		MapDialog.current.HideDialog();
		HideDialog();
		return false;
	}
}
