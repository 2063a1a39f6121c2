// Stand-in for the OpenIAB SDK's OpenIABEventManager: billing events, delivered on the next frame as the native side's messages are.
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static OpenIABEventManager instance;
    static readonly List<Action> pending = new List<Action>();

    /// <summary>Queues an event for the next frame, creating the (kept across scenes) manager object if needed.</summary>
    internal static void Post(Action raise)
    {
        if (instance == null)
        {
            var go = new GameObject("OpenIABEventManager");
            instance = go.AddComponent<OpenIABEventManager>();
            DontDestroyOnLoad(go);
        }
        pending.Add(raise);
    }

    internal static void ClearPending() { pending.Clear(); }

    void Update()
    {
        var now = pending.ToArray();
        pending.Clear();
        foreach (var raise in now) raise();
    }

    void OnDestroy() { pending.Clear(); }

    internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void RaiseQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
    internal static void RaisePurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
    internal static void RaisePurchaseFailed(int errorCode, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, message); }
    internal static void RaiseConsumePurchaseSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
    internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}
