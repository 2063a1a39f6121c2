/*
 * Out-of-coins or out-of-gems notice that sends the player to the matching shop. Init picks label
 * keys from the optional "type" parameter, which defaults to "coin". OnOkClick opens the shop for
 * the same type, hides the dialog and raises SlotEventUnlockButtons.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyFinishDialog : DialogBase {

	public UILocalize header;
	public UILocalize text;

	string dialogType = "coin";

	public override EDialogType GetDialogType() {
		return EDialogType.MoneyFinishDialog;
	}

	public override void Init(Dictionary<string, object> parameters) {
		if(parameters.ContainsKey("type")) {
			dialogType = (string)parameters["type"];
		}
		// A type other than "coin" or "gem" leaves the labels unchanged, and OK then opens no
		// shop.
		switch(dialogType){
		case "coin":
			header.key = "TEXT_HEADER_OUT_OF_COINS";
			header.Refresh();

			text.key = "TEXT_MONEY_FINISH";
			text.Refresh();
			break;
		case "gem":
			header.key = "TEXT_HEADER_OUT_OF_GEMS";
			header.Refresh();
			
			text.key = "TEXT_GEMS_FINISH";
			text.Refresh();
			break;
		}
	}

	public void OnOkClick() {
		switch(dialogType){
		case "coin":
			PriceManager.OpenShopDialog(EBuyDialogType.coins);
			break;
		case "gem":
			PriceManager.OpenShopDialog(EBuyDialogType.gems);
			break;
		}
		HideDialog();
		EventAggregator.CallEvent(ESlotEvent.SlotEventUnlockButtons, null);
	}

	public override bool OnBackPress() {
		HideDialog();
		return false;
	}
}
