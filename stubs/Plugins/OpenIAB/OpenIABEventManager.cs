// Stand-in for the OpenIAB SDK's OpenIABEventManager: billing events (OpenIAB posts them to the next frame through CallbackPump).
using System;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    /// <summary>
    /// Nothing in this class raises billingNotSupportedEvent, queryInventoryFailedEvent or
    /// transactionRestoredEvent, which the real SDK raises on store failures and restores.
    /// </summary>
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void RaiseQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
    internal static void RaisePurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
    internal static void RaisePurchaseFailed(int errorCode, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, message); }
    internal static void RaiseConsumePurchaseSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
    internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}
