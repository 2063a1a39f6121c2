/// <summary>
/// Which shop BuyDialog shows. It travels as an int in the dialog parameters.
/// </summary>
public enum EBuyDialogType {
	coins = 0,
	gems = 1,
	extra = 2
}
