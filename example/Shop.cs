// The shop's dialog prefabs (BuyDialog, MoneyFinishDialog): the shop row template and the labels
// the localized texts sit on, as the editor holds them.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterShop()
	{
		dialogBuilders[typeof(BuyDialog)] = go =>
		{
			BuyDialog shop = go.GetComponent<BuyDialog>();
			Labelled(shop.headerTextLocale);
			// The row template sits in the grid; the dialog clones it once per price.
			shop.blankItem.SetParent(shop.grid, false);
			Labelled(Add<BuyLineDialog>(shop.blankItem.gameObject).textLocale);
		};
		dialogBuilders[typeof(MoneyFinishDialog)] = go =>
		{
			MoneyFinishDialog dialog = go.GetComponent<MoneyFinishDialog>();
			Labelled(dialog.header);
			Labelled(dialog.text);
		};
	}

	/// <summary>A UILocalize writes its text into the UILabel beside it.</summary>
	static void Labelled(UILocalize locale)
	{
		locale.gameObject.AddComponent<UILabel>();
	}
}
