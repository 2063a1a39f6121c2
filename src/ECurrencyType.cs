/// <summary>
/// Kinds of prize and purchase. none is the default of a prize that is not set.
/// </summary>
public enum ECurrencyType {
	none,
	coin,
	gem,
	wild,
	scatter,
	bonus,
	extra_package,
	extra_percents
}
