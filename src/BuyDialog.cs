/*
 * Builds a purchase list for coins, gems or extras. Init takes the type and a list of Price
 * entries, clones one template row per entry into the grid and sizes the dialog to fit, then asks
 * PriceManager to fetch prices. Each row keeps its Price and can redraw itself when that price
 * refreshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyDialog : DialogBase {

    private EBuyDialogType dialogType;
    public UILocalize headerTextLocale;

    public Sprite normalLine;
    public Sprite bestValueLine;
    public Sprite mostPopularLine;

    public Sprite bestValueStar;
    public Sprite mostPopularStar;

    public RectTransform grid;
    public Transform blankItem;

    public Sprite coins;
    public Sprite gems;

    public UI2DSprite dialogBG;

    public override EDialogType GetDialogType() {
        return EDialogType.BuyDialog;
    }

    private void Start() {

    }

    public override void Init (Dictionary<string, object> parameters) {
        // The parameter must hold a boxed int. SetHeaderText and the icon choice read dialogType,
        // so it has to be set before BuildDialog runs.
        dialogType = (EBuyDialogType)((int)parameters["dialogType"]);
        List<Price> list = (List<Price>)(parameters["list"]);

        BuildDialog(list);
        PriceManager.current.GetPrices();
    }

    private void BuildDialog(List<Price> priceList) {
        SetHeaderText();

        Sprite iconSprite = dialogType == EBuyDialogType.coins ? coins : gems;

        foreach (Price data in priceList) {
            GameObject lineObject = GameObject.Instantiate(blankItem.gameObject);
            lineObject.transform.SetParent(grid);
            lineObject.transform.localScale = Vector3.one;

            BuyLineDialog line = lineObject.GetComponent<BuyLineDialog>();

            // Most popular wins over best value when both flags are set, and plain rows get no
            // star.
            Sprite bg = data.isMostPopular ? mostPopularLine: data.isBestValue ? bestValueLine : normalLine;
            Sprite star = data.isMostPopular ? mostPopularStar : data.isBestValue ? bestValueStar : null;

            line.Init(data, iconSprite, bg, star);
        }

        // The template is hidden only after cloning, so the clones start active.
        blankItem.gameObject.SetActive(false);

        // Height grows by 70 per row above a base of 150, so four prices give 430.
        dialogBG.height = 150 + 70 * priceList.Count;
        scaleObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150 + 70 * priceList.Count);
    }

    private void SetHeaderText() {
        switch (dialogType) {
            case EBuyDialogType.coins:
                headerTextLocale.key = "TEXT_HEADER_BUY_COINS";
                break;
            case EBuyDialogType.gems:
                headerTextLocale.key = "TEXT_HEADER_BUY_GEMS";
                break;
            case EBuyDialogType.extra:
                headerTextLocale.key = "TEXT_HEADER_BUY_EXTRA";
                break;
            default:
                break;              
        }

        headerTextLocale.Refresh();
    }

    public void OnCloseClick() {
        HideDialog();
    }

    public override bool OnBackPress() {
        HideDialog();
        return false;
    }
}
