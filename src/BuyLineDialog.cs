/*
 * Fills one row of the buy list from a Price. It registers itself as that price's refresh
 * callback, so the bonus, total and cost labels can be rewritten in place.
 */
using UnityEngine;

public class BuyLineDialog : MonoBehaviour {

    public UI2DSprite background;
    public UI2DSprite star;

    public UILabel countText;
    public UILabel bonusPercentText;
    public UILabel totalText;
    public UILabel costText;

    public UI2DSprite icon;
    public UILocalize textLocale;

    private Price price;

    public void Init(Price price, Sprite iconSprite, Sprite bg, Sprite starSprite) {
        price.OnRefresh = OnRefresh;
        this.price = price;

        if (price.isBestValue || price.isMostPopular) {
            background.width = 1000;
            background.sprite2D = bg;
            star.sprite2D = starSprite;

            // When both flags are set, the most-popular text is applied last and stays.
            if (price.isBestValue) {
                textLocale.key = "TEXT_BEST_VALUE";
                textLocale.Refresh();
            }

            if (price.isMostPopular) {
                textLocale.key = "TEXT_MOST_POPULAR";
                textLocale.Refresh();
            }
        }
        else {
            // Plain rows drop the star object entirely.
            Destroy(star.gameObject);
        }

        icon.sprite2D = iconSprite;
        countText.text = price.currencyCount.ToString();
        bonusPercentText.text = "+" + price.bonusPercent + "% = ";
        totalText.text = price.currencyTotal.ToString();
        // The format keeps up to two decimals, so 4.99 shows as $4.99 and 5 as $5.
        costText.text = string.Format ("${0:0.##}", price.currencyCost);
    }

    private void OnRefresh() {
        bonusPercentText.text = "+" + price.bonusPercent + "% = ";
        totalText.text = price.currencyTotal.ToString();
        costText.text = string.Format("${0:0.##}", price.currencyCost);
    }

    public void OnBuyClick() {
        // The purchase goes by packet name, not by the figures shown.
        PriceManager.Buy(price.packetName);
    }
}
