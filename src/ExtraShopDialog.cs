/*
 * Shop for extra scatters, wilds and bonuses. It shows the player's counts and the price of the
 * first pack of each type, and buying a type buys that same pack. Player change events keep the
 * counts current while the dialog is open.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Profile;
using Facebook.MiniJSON;


public class ExtraShopDialog : DialogBase
{
	public UILabel scatterCountText;
	public UILabel wildCountText;
	public UILabel bonusCountText;

	[Space(10)]
	public UILabel scatterCostText;
	public UILabel wildCostText;
	public UILabel bonusCostText;

	public override EDialogType GetDialogType()
	{
		return EDialogType.ExtraShopDialog;
	}

	public override void Init(Dictionary<string, object> parameters)
	{
		// Removed again in OnDestroyDialog.
		Player.OnExtraWildChange += OnExtraWildChange;
		Player.OnExtraBonusChange += OnExtraBonusChange;
		Player.OnExtraScatterChange += OnExtraScatterChange;
		scatterCountText.text = Player.current.extraScatter + "";
		wildCountText.text = Player.current.extraWild + "";
		bonusCountText.text = Player.current.extraBonus + "";

		// Formats with a dollar sign and up to two decimals, so 0.99 shows as "$0.99", 1.5 as
		// "$1.5" and 2 as "$2". Each price list must contain at least one entry.
		scatterCostText.text = string.Format("${0:0.##}", PriceManager.current.GetPriceListByType(ECurrencyType.scatter)[0].currencyCost);
		wildCostText.text = string.Format("${0:0.##}", PriceManager.current.GetPriceListByType(ECurrencyType.wild)[0].currencyCost);
		bonusCostText.text = string.Format("${0:0.##}", PriceManager.current.GetPriceListByType(ECurrencyType.bonus)[0].currencyCost);
	}

	public void OnScatterBuyClick()
	{
			// Buys the pack whose price is shown; the count label changes only when Player raises
			// its change event.
			PriceManager.Buy(PriceManager.current.GetPriceListByType(ECurrencyType.scatter)[0].packetName);
	}

	public void OnWildBuyClick()
	{
			PriceManager.Buy(PriceManager.current.GetPriceListByType(ECurrencyType.wild)[0].packetName);
	}

	public void OnBonusBuyClick()
	{
			PriceManager.Buy(PriceManager.current.GetPriceListByType(ECurrencyType.bonus)[0].packetName);
	}


	public override bool OnBackPress()
	{
		// Hides itself and returns false, so DialogManager.CloseDialog does not hide it a second
		// time.
		HideDialog();
		return false;
	}

	private void OnExtraWildChange(int count)
	{
		wildCountText.text = count + "";
	}

	private void OnExtraBonusChange(int count)
	{
		bonusCountText.text = count + "";
	}

	private void OnExtraScatterChange(int count)
	{
		scatterCountText.text = count + "";
	}
	public override void OnDestroyDialog()
	{
		Player.OnExtraWildChange -= OnExtraWildChange;
		Player.OnExtraBonusChange -= OnExtraBonusChange;
		Player.OnExtraScatterChange -= OnExtraScatterChange;
	}
}
