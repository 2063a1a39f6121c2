/// <summary>
/// One entry of the server's price list: a store packet that gives currencyCount plus
/// bonusPercent, currencyTotal in all, for currencyCost dollars.
/// </summary>
public class Price {
	public string packetName = string.Empty;
	public ECurrencyType currencyType = ECurrencyType.none;
	public int currencyCount;
	public int bonusPercent;
	public int currencyTotal;
	public float currencyCost;
	public bool isBestValue;
	public bool isMostPopular;

	/// <summary>
	/// Set by the shop row that shows this price; called when the price data changes.
	/// </summary>
	public System.Action OnRefresh;

	public Price(JSON json) {
		Read(json);
	}

	/// <summary>
	/// Reads {"sku", "type" (an ECurrencyType name: coin, gem, wild, scatter, bonus), "count",
	/// "bonus_percent", "total", "cost", "best_value", "most_popular"}. An unknown type gives none.
	/// </summary>
	public void Read(JSON json) {
		packetName = json.ToString("sku");
		System.Enum.TryParse<ECurrencyType>(json.ToString("type"), out currencyType);
		currencyCount = json.ToInt("count");
		bonusPercent = json.ToInt("bonus_percent");
		currencyTotal = json.ToInt("total");
		currencyCost = json.ToFloat("cost");
		isBestValue = json.ToBoolean("best_value");
		isMostPopular = json.ToBoolean("most_popular");
	}
}
