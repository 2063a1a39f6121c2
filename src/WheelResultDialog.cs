/*
 * Shows the prize won on the wheel and collects it from the server. InitContent shows the icon for
 * the prize type. OnCollectClick posts to bonus/daily_collect, and on success the callback updates
 * the player and broadcasts a MessageBonusInfo before hiding the dialog. Because ShowDialog is
 * overridden to do nothing, the dialog only appears through CustomShowDialog.
 */
using UnityEngine;

public class WheelResultDialog : DialogBase {
	
	public UILabel countText;
	
	public UI2DSprite iconCoins;
	public UI2DSprite iconGems;
	public UI2DSprite iconBonus;
	public UI2DSprite iconScatter;
	public UI2DSprite iconWild;

	public override EDialogType GetDialogType() {
		return EDialogType.WheelResultDialog;
	}
	
	public void InitContent(WheelPrize prize) {
		// All icons are hidden first so only the prize's icons remain. A type not covered by the
		// switch shows the count with no icon.
		iconCoins.gameObject.SetActive(false);
		iconGems.gameObject.SetActive(false);
		iconBonus.gameObject.SetActive(false);
		iconScatter.gameObject.SetActive(false);
		iconWild.gameObject.SetActive(false);

		countText.text = prize.count.ToString();

		switch(prize.prizeType) {
			case ECurrencyType.coin:
				iconCoins.gameObject.SetActive(true);
				break;

			case ECurrencyType.gem:
				iconGems.gameObject.SetActive(true);
				break;

			case ECurrencyType.bonus:
				iconBonus.gameObject.SetActive(true);
				break;

			case ECurrencyType.wild:
				iconWild.gameObject.SetActive(true);
				break;

			case ECurrencyType.scatter:
				iconScatter.gameObject.SetActive(true);
				break;

			case ECurrencyType.extra_package:
				iconBonus.gameObject.SetActive(true);
				iconWild.gameObject.SetActive(true);
				iconScatter.gameObject.SetActive(true);
				break;
			// Replaces the count with centered discount text; for example, a count of 20 gives the
			// localized label, a space and "20%".
			case ECurrencyType.extra_percents:
				countText.pivot = UIWidget.Pivot.Center;
				countText.text = Localization.Get("TEXT_WHEEL_DISCOUNT") +" "+ prize.count + "%";
				break;
		}
	}

	public void OnCollectClick() {
		GameServer.current.Request("bonus/daily_collect", "POST", OnCollectBonus);
	}

	void OnCollectBonus(RequestData req) {
		if(req.isSuccess) {
			if(req.Result.fields.ContainsKey("player")) {
				Player.UpdatePlayer(req.Result.ToJSON("player"));
			}

			MessageBonusInfo info = new MessageBonusInfo(req.Result);
			EventAggregator.CallEvent(ESlotEvent.SlotEventOnGetBonusInfo, info);
		}

		// The dialog is hidden whether or not the request succeeded.
		HideDialog();
	}

	public void CustomShowDialog() {
		base.ShowDialog();
	}

	public override void ShowDialog() {}

	/// <summary>
	/// Returns false without hiding, so back press leaves the dialog open.
	/// </summary>
	public override bool OnBackPress() {
		return false;
	}
}
