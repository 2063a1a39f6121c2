using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Purchases kept on the device from before, under OLD_PURCHASES as {"list": [{"sku", "token",
/// "purchase", "sig"}]}, with "purchase" the store's original JSON and "sig" its signature.
/// </summary>
public static class OldPurchases
{
    const string KEY = "OLD_PURCHASES";

    /// <summary>
    /// Hands the kept purchases over once and forgets them; the store keeps any that are not
    /// consumed, so the inventory query finds those again.
    /// </summary>
    public static List<OnePF.Purchase> GetPurchses()
    {
        var list = new List<OnePF.Purchase>();
        if (!PlayerPrefs.HasKey(KEY))
            return list;

        JSON json = new JSON(PlayerPrefs.GetString(KEY));
        foreach (JSON item in json.ToArray<JSON>("list"))
        {
            list.Add(new OnePF.Purchase()
            {
                Sku = item.ToString("sku"),
                Token = item.ToString("token"),
                OriginalJson = item.ToString("purchase"),
                Signature = item.ToString("sig")
            });
        }

        PlayerPrefs.DeleteKey(KEY);
        PlayerPrefs.Save();
        return list;
    }
}
