using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the server's price list and opens the shop. Init creates the one instance, which survives
/// scene loads, asks the server for the list and then starts billing.
/// </summary>
public class PriceManager : MonoBehaviour
{
    public static PriceManager current;

    public List<Price> prices = new List<Price>();

    public static void Init()
    {
        if (current == null)
        {
            var priceObject = new GameObject("PriceManager");
            current = priceObject.AddComponent<PriceManager>();
            DontDestroyOnLoad(priceObject);
        }

        GameServer.current.Request("payments/list", current.OnInitPrices);
    }

    void Awake()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventShowPromotion, OnShowPromotion);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowPromotion, OnShowPromotion);
    }

    void OnInitPrices(RequestData req)
    {
        OnGetPrices(req);

        OpenIABManager.Init();
        if (Game.current.gamePlatform == EGamePlatform.Amazon && AmazonManager.instance == null)
            OpenIABManager.current.gameObject.AddComponent<AmazonManager>();
    }

    /// <summary>
    /// Asks the server for the list again; the prices already shown are updated in place and their
    /// rows redrawn.
    /// </summary>
    public void GetPrices()
    {
        GameServer.current.Request("payments/list", OnGetPrices);
    }

    void OnGetPrices(RequestData req)
    {
        foreach (JSON item in req.Result.ToArray<JSON>("list"))
        {
            Price price = prices.Find(p => p.packetName == item.ToString("sku"));
            if (price == null)
            {
                prices.Add(new Price(item));
                continue;
            }

            price.Read(item);
            if (price.OnRefresh != null)
                price.OnRefresh();
        }
    }

    public List<Price> GetPriceListByType(ECurrencyType type)
    {
        return prices.FindAll(p => p.currencyType == type);
    }

    /// <summary>
    /// The coins and gems shops list their currency; the extra shop lists everything else.
    /// </summary>
    public static DialogBase OpenShopDialog(EBuyDialogType type)
    {
        List<Price> list;
        switch (type)
        {
            case EBuyDialogType.coins:
                list = current.GetPriceListByType(ECurrencyType.coin);
                break;
            case EBuyDialogType.gems:
                list = current.GetPriceListByType(ECurrencyType.gem);
                break;
            default:
                list = current.prices.FindAll(p => p.currencyType != ECurrencyType.coin && p.currencyType != ECurrencyType.gem);
                break;
        }

        var parameters = new Dictionary<string, object>();
        parameters.Add("dialogType", (int)type);
        parameters.Add("list", list);
        return DialogManager.ShowDialog(EDialogType.BuyDialog, parameters);
    }

    public static void Buy(string packetName)
    {
        OpenIABManager.current.BuyProduct(packetName);
    }

    void OnShowPromotion(EventMessage mes)
    {
        StartCoroutine(ShowPromotion(((MessageShowPromotion)mes).promotion));
    }

    IEnumerator ShowPromotion(PromotionWindowData promotion)
    {
        DialogBase dialog = OpenShopDialog(promotion.dialogType);
        while (dialog != null)
            yield return null;

        // The queue pauses only after the promotion command, so the resume waits for that pause.
        while (EventAggregator.current.queueIsRuning && !EventAggregator.current.queueIsPaused)
            yield return null;
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
    }
}
