/// <summary>
/// The ShowPromotionWindow command of a spin reply: which shop to show, from the options' "kind"
/// (coins, gems or extra; anything else shows coins).
/// </summary>
public class PromotionWindowData {
	public EBuyDialogType dialogType = EBuyDialogType.coins;

	public PromotionWindowData(JSON json) {
		System.Enum.TryParse<EBuyDialogType>(json.ToJSON("options").ToString("kind"), out dialogType);
	}
}
