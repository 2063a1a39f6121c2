/// <summary>
/// The ShowPromotionWindow command of a spin reply: which shop to show, from the options' "kind"
/// (coins, gems or extra; anything else shows coins), and the options themselves.
/// </summary>
public class PromotionWindowData {
	public EBuyDialogType dialogType = EBuyDialogType.coins;
	public JSON options;

	public PromotionWindowData(JSON json) {
		options = json.ToJSON("options");
		System.Enum.TryParse<EBuyDialogType>(options.ToString("kind"), out dialogType);
	}
}
