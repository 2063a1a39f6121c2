// Stand-in for the Amazon In-App Purchasing v2 Unity plugin (com.amazon.device.iap.cpt): user data, purchase, purchase updates, fulfilment; a purchase is unpaid unless a test sets PayPurchases.
using System.Collections.Generic;
using System.Text.Json;

namespace com.amazon.device.iap.cpt
{
    public class RequestOutput { public string RequestId { get; set; } }
    public class SkuInput { public string Sku { get; set; } }
    public class ResetInput { public bool Reset { get; set; } }
    public class NotifyFulfillmentInput { public string ReceiptId { get; set; } public string FulfillmentResult { get; set; } }

    public class AmazonUserData { public string UserId { get; set; } public string Marketplace { get; set; } }

    public class PurchaseReceipt
    {
        public string ReceiptId { get; set; }
        public long CancelDate { get; set; }
        public long PurchaseDate { get; set; }
        public string Sku { get; set; }
        public string ProductType { get; set; }
    }

    public abstract class AmazonResponse
    {
        public string RequestId { get; set; }
        public AmazonUserData AmazonUserData { get; set; }
        /// <summary>"SUCCESSFUL", "FAILED", "NOT_SUPPORTED" ...</summary>
        public string Status { get; set; }
        public string ToJson() { return JsonSerializer.Serialize(this, GetType()); }
    }

    public class GetUserDataResponse : AmazonResponse { }
    /// <summary>On "FAILED", PurchaseReceipt is null (as in the real SDK).</summary>
    public class PurchaseResponse : AmazonResponse { public PurchaseReceipt PurchaseReceipt { get; set; } }
    public class GetPurchaseUpdatesResponse : AmazonResponse { public List<PurchaseReceipt> Receipts { get; set; } public bool HasMore { get; set; } }

    public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);
    public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);
    public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);

    public interface IAmazonIapV2
    {
        RequestOutput GetUserData();
        RequestOutput Purchase(SkuInput skuInput);
        RequestOutput GetPurchaseUpdates(ResetInput resetInput);
        void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput);
        void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
    }

    /// <summary>Answers each request at once through the registered listeners.</summary>
    public class AmazonIapV2Impl : IAmazonIapV2
    {
        /// <summary>Test switch: when true purchases are paid; false (default) they answer "FAILED". Only tests change it.</summary>
        public static bool PayPurchases;
        /// <summary>Paid receipts not yet fulfilled (returned by GetPurchaseUpdates).</summary>
        public static readonly List<PurchaseReceipt> Unfulfilled = new List<PurchaseReceipt>();
        /// <summary>Fulfilment notices received, in order.</summary>
        public static readonly List<NotifyFulfillmentInput> Fulfillments = new List<NotifyFulfillmentInput>();
        public static readonly AmazonUserData UserData = new AmazonUserData { UserId = "amzn-user-1", Marketplace = "US" };

        static AmazonIapV2Impl instance;
        public static IAmazonIapV2 Instance { get { return instance ?? (instance = new AmazonIapV2Impl()); } }

        GetUserDataResponseDelegate userDataListeners;
        PurchaseResponseDelegate purchaseListeners;
        GetPurchaseUpdatesResponseDelegate updatesListeners;
        int requests;

        RequestOutput NextRequest() { return new RequestOutput { RequestId = "amzn-request-" + (++requests) }; }

        public RequestOutput GetUserData()
        {
            var output = NextRequest();
            if (userDataListeners != null)
                userDataListeners(new GetUserDataResponse { RequestId = output.RequestId, AmazonUserData = UserData, Status = "SUCCESSFUL" });
            return output;
        }

        public RequestOutput Purchase(SkuInput skuInput)
        {
            var output = NextRequest();
            var response = new PurchaseResponse { RequestId = output.RequestId, AmazonUserData = UserData, Status = "FAILED" };
            if (PayPurchases)
            {
                response.Status = "SUCCESSFUL";
                response.PurchaseReceipt = new PurchaseReceipt { ReceiptId = "amzn-receipt-" + skuInput.Sku + "-" + requests,
                    Sku = skuInput.Sku, ProductType = "CONSUMABLE", PurchaseDate = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                Unfulfilled.Add(response.PurchaseReceipt);
            }
            // The listener runs inside Purchase, before the request id is returned, unlike the
            // real plugin, whose response arrives later from the native side.
            if (purchaseListeners != null) purchaseListeners(response);
            return output;
        }

        public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
        {
            // resetInput is ignored here and the answer is always the paid receipts not yet
            // fulfilled; in the real plugin Reset chooses whether the updates start over from the
            // beginning.
            var output = NextRequest();
            if (updatesListeners != null)
                updatesListeners(new GetPurchaseUpdatesResponse { RequestId = output.RequestId, AmazonUserData = UserData, Status = "SUCCESSFUL",
                    Receipts = new List<PurchaseReceipt>(Unfulfilled), HasMore = false });
            return output;
        }

        public void NotifyFulfillment(NotifyFulfillmentInput input)
        {
            Fulfillments.Add(input);
            if (input.FulfillmentResult == "FULFILLED") Unfulfilled.RemoveAll(r => r.ReceiptId == input.ReceiptId);
        }

        public void AddGetUserDataResponseListener(GetUserDataResponseDelegate d) { userDataListeners += d; }
        public void AddPurchaseResponseListener(PurchaseResponseDelegate d) { purchaseListeners += d; }
        public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate d) { updatesListeners += d; }

        /// <summary>For tests: unpaid again, no receipts, a fresh Instance with no listeners.</summary>
        public static void ResetStandIn()
        {
            PayPurchases = false;
            Unfulfilled.Clear();
            Fulfillments.Clear();
            instance = null;
        }
    }
}
