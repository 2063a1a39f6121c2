// Stand-in for the OpenIAB (OnePF) in-app billing SDK: init, purchase, inventory, consume; a purchase is unpaid unless a test sets PayPurchases.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING = 0, VERIFY_SKIP = 1 }

    public enum SearchStrategy { INSTALLER = 0, INSTALLER_THEN_BEST_FIT = 2 }

    public class Options
    {
        public int discoveryTimeoutMs = 5000;
        public bool checkInventory = true;
        public int checkInventoryTimeoutMs = 10000;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;
        public string[] prefferedStoreNames = new string[0];
        public string[] availableStoreNames = new string[0];
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; set; }
        public string Token { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public class Inventory
    {
        readonly List<Purchase> purchases;
        public Inventory(List<Purchase> purchases) { this.purchases = new List<Purchase>(purchases); }
        public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchases); }
    }

    public static class OpenIAB
    {
        /// <summary>Test switch: when true purchases are paid; false (default) they answer unpaid. Only tests change it.</summary>
        public static bool PayPurchases;
        /// <summary>What the store holds: paid purchases not yet consumed.</summary>
        public static readonly List<Purchase> Owned = new List<Purchase>();
        static Options options;
        static int orders;

        public static void init(Options options)
        {
            OpenIAB.options = options;
            // Billing is always reported supported here and the options are only stored; the real
            // SDK binds to a store and can raise billingNotSupportedEvent instead.
            CallbackPump.Post(() => OpenIABEventManager.RaiseBillingSupported());
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (options == null)
            {
                CallbackPump.Post(() => OpenIABEventManager.RaisePurchaseFailed(-1000, "Billing is not initialized"));
                return;
            }
            // Without PayPurchases every purchase fails at once as a user cancel and no purchase
            // flow opens; the real SDK shows the store's purchase dialog.
            if (!PayPurchases)
            {
                CallbackPump.Post(() => OpenIABEventManager.RaisePurchaseFailed(-1005, "User canceled"));
                return;
            }
            int n = ++orders;
            var p = new Purchase { Sku = sku, Token = "token-" + sku + "-" + n };
            p.OriginalJson = JsonSerializer.Serialize(new Dictionary<string, object> {
                { "orderId", "GPA.0000-" + n }, { "productId", sku }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 }, { "developerPayload", developerPayload }, { "purchaseToken", p.Token } });
            // The signature is a Base64 SHA-256 hash of the JSON, not the RSA signature over the
            // purchase data that Google Play sends.
            p.Signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(p.OriginalJson)));
            Owned.Add(p);
            CallbackPump.Post(() => OpenIABEventManager.RaisePurchaseSucceeded(p));
        }

        public static void queryInventory()
        {
            var inventory = new Inventory(Owned);
            CallbackPump.Post(() => OpenIABEventManager.RaiseQueryInventorySucceeded(inventory));
        }

        public static void consumeProduct(Purchase purchase)
        {
            int i = Owned.FindIndex(p => p.Token == purchase.Token);
            if (i < 0)
            {
                CallbackPump.Post(() => OpenIABEventManager.RaiseConsumePurchaseFailed("Item not owned: " + purchase.Sku));
                return;
            }
            Owned.RemoveAt(i);
            CallbackPump.Post(() => OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase));
        }

        /// <summary>For tests: unpaid again, empty store, not initialised.</summary>
        public static void ResetStandIn()
        {
            PayPurchases = false;
            Owned.Clear();
            options = null;
            orders = 0;
        }
    }
}
