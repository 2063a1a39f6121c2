/*
 * Runs in-app purchases through one persistent component and picks the store by platform: on
 * Android it sets up OpenIAB for the Google store, and on Amazon it registers listeners on the
 * Amazon IAP service. Purchases found in the store inventory, or loaded from OldPurchases, are
 * queued in listPurchase. ConsumeQueue sends them to the game server one at a time. The server
 * reply in OnReceiveRequest then asks the store to consume the purchase, and the consume callbacks
 * clear currentPurchase so the queue moves on. On Amazon, each purchase is reported fulfilled and
 * its receipt is sent to the server, whose reply starts a new purchase-updates query.
 */
using System.Collections;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;
using UnityEngine;

public class OpenIABManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Init. Init returns early while it is non-null, so calling Init again creates
    /// nothing.
    /// </summary>
    public static OpenIABManager current;

    /// <summary>
    /// Set by billingSupportedEvent. Once it is true, Start skips store setup, and in the editor
    /// Start skips it regardless.
    /// </summary>
    bool _isInitialized = false;


    public static void Init()
    {
        if (current != null)
            return;

        var openIAB = new GameObject("OpenIABManager");
        current = openIAB.AddComponent<OpenIABManager>();
        // Keeps the object across scene loads so the billing handlers added in OnEnable stay
        // attached.
        DontDestroyOnLoad(openIAB);

    }

    public void Start()
    {

        if (Application.isEditor == true || _isInitialized == true)
            return;
        

        if (Game.current.gamePlatform == EGamePlatform.Android)
        {
            string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            // Inventory is not checked during init and signature verification is skipped. Only the
            // Google store is offered, with the key above. The inventory is queried later, from
            // billingSupportedEvent.
            OnePF.Options options = new OnePF.Options()
            {
                checkInventoryTimeoutMs = 20000,
                discoveryTimeoutMs = 10000,
                checkInventory = false,
                verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP,
                prefferedStoreNames = new[] {OnePF.OpenIAB_Android.STORE_GOOGLE},
                availableStoreNames = new[] {OnePF.OpenIAB_Android.STORE_GOOGLE},
                storeKeys = new Dictionary<string, string>
                    {
                        {OnePF.OpenIAB_Android.STORE_GOOGLE, base64EncodedPublicKey},
                    },
                storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT
            };

            // The result arrives through OpenIABEventManager as billingSupportedEvent or
            // billingNotSupportedEvent, which OnEnable has already subscribed.
            OnePF.OpenIAB.init(options);

        } else if (Game.current.gamePlatform == EGamePlatform.Amazon)
        {

            iapService = AmazonIapV2Impl.Instance;
            // Amazon results come back through these listeners, not through OpenIABEventManager.
            iapService.AddPurchaseResponseListener(AmazonPurchaseEvent);
            iapService.AddGetPurchaseUpdatesResponseListener(AmazonOnGetPurchaseEvent);
            iapService.AddGetUserDataResponseListener(AmazonOnGetUserDataEvent);

            // Amazon has no billing-supported callback here, so the handler is called directly to
            // fetch pending purchase updates and user data.
            this.billingSupportedEvent();

        }
    }

    /// <summary>
    /// Starts a purchase of sku. On Amazon it returns right after logging the request id, and the
    /// result arrives later in AmazonPurchaseEvent. On other platforms it goes through OpenIAB with
    /// an empty payload and locks the collider until a purchase success, failure or restore
    /// callback unlocks it.
    /// </summary>
    public void BuyProduct(string sku)
    {
        if (Game.current.gamePlatform == EGamePlatform.Amazon)
        {

            var sku_input = new com.amazon.device.iap.cpt.SkuInput() { Sku = sku };
            var requestOutput = iapService.Purchase(sku_input);
                        
            string requestIdString = (string)requestOutput.RequestId;

            if (Game.debug)
                Debug.LogWarning("################ AMAZON #############  requestIdString = " + requestIdString);

            return;

        }

        OnePF.OpenIAB.purchaseProduct(sku, string.Empty);
		Transition.SetLockCollider(true);		
    }

    /// <summary>
    /// Unity runs this when Init's AddComponent attaches the component, which is before Start calls
    /// OpenIAB.init, so the billing callbacks are already wired when init completes.
    /// </summary>
    void OnEnable()
    {

        //getting callbacks for billing events
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.transactionRestoredEvent += purchaseRestoreEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    /// <summary>
    /// Removes exactly the handlers that OnEnable added, one for one.
    /// </summary>
    void OnDisable()
    {

        //unregistering callbacks for billing events

        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.transactionRestoredEvent -= purchaseRestoreEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }


    /// <summary>
    /// Marks setup as done and starts recovering unfinished purchases. On Amazon it requests
    /// purchase updates with Reset false, and requests user data, which AmazonPurchaseEvent later
    /// needs for its server request. On other platforms it queries the inventory, whose result
    /// feeds queryInventorySucceededEvent.
    /// </summary>
    void billingSupportedEvent()
    {
        _isInitialized = true;

        if (Game.debug)
            Debug.Log("####################  billingSupportedEvent #######################");

        if (Game.current.gamePlatform == EGamePlatform.Amazon)
        {
            var rInput = new com.amazon.device.iap.cpt.ResetInput() { Reset = false };
            iapService.GetPurchaseUpdates( rInput );
            iapService.GetUserData();
            return;
        }

        OnePF.OpenIAB.queryInventory();

    }

    /// <summary>
    /// Replaces the queue with the purchases stored in OldPurchases and starts ConsumeQueue only if
    /// there are any.
    /// </summary>
    public void CheckOldPurchase()
    {
        listPurchase = OldPurchases.GetPurchses();

        if (listPurchase.Count > 0)
            StartCoroutine(ConsumeQueue());
    }

    void billingNotSupportedEvent(string error)
    {
        if (Game.debug)
            Debug.Log("#############  billingNotSupportedEvent: " + error);
    }

    void queryInventorySucceededEvent(OnePF.Inventory inventory)
    {

        if (Game.debug)
            Debug.Log("#############  queryInventorySucceededEvent: " + inventory);

        // The inventory's purchases replace the queue. Only when the inventory is empty is
        // OldPurchases tried.
        listPurchase = inventory.GetAllPurchases();

        if (listPurchase.Count > 0)
            StartCoroutine(ConsumeQueue());
        else
            CheckOldPurchase();
    }

    void queryInventoryFailedEvent(string error)
    {
        if (Game.debug)
            Debug.Log("#############  queryInventoryFailedEvent: " + error);
    }

    void purchaseSucceededEvent(OnePF.Purchase purchase)
    {
		Transition.SetLockCollider(false);
		
        if (Game.debug)
            Debug.Log("#############  purchaseSucceededEvent: " + purchase.Sku + " " + purchase.Signature);
        

        // The new purchase is not consumed here; querying the inventory again sends it through
        // ConsumeQueue and the server.
        OnePF.OpenIAB.queryInventory();
    }

    void purchaseFailedEvent(int errorCode, string errorMessage)
    {
		Transition.SetLockCollider(false);
		
        if (Game.debug)
            Debug.Log("#############  purchaseFailedEvent: " + errorMessage);
    }

    void purchaseRestoreEvent(string message)
    {
		Transition.SetLockCollider(false);
		
        if (Game.debug)
            Debug.Log("#############  purchaseRestoreEvent: " + message);
    }

    void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
    {
        if (Game.debug)
            Debug.Log("#############  consumePurchaseSucceededEvent: " + purchase.Sku + " " + purchase.Signature);

        // Only the purchase that ConsumeQueue is waiting on is removed, and setting
        // currentPurchase to null ends its wait. A consume with a different signature leaves the
        // queue still waiting.
        if (currentPurchase.Signature == purchase.Signature)
        {
            listPurchase.Remove(currentPurchase);
            currentPurchase = null;
        }

        // Raised whether or not the signature matched, so listeners refresh after every successful
        // consume.
        EventAggregator.CallEvent(ESlotEvent.SlotEventOnPurchaseEvent, null);        
        
    }

    void consumePurchaseFailedEvent(string error)
    {
        if (Game.debug)
            Debug.Log("#############  consumePurchaseFailedEvent: " + error);
        // A failed consume still drops the purchase and releases ConsumeQueue, so the queue does
        // not retry it.
        listPurchase.Remove(currentPurchase);
        currentPurchase = null;
    }


    /// <summary>
    /// The purchase that is waiting for server processing and consume. ConsumeQueue waits while it
    /// is non-null.
    /// </summary>
    OnePF.Purchase currentPurchase;
    List<OnePF.Purchase> listPurchase = new List<OnePF.Purchase>();

    /// <summary>
    /// Handles one purchase at a time: it posts the head's original JSON and signature to the
    /// server, then checks every 0.5 s until a consume callback sets currentPurchase to null and
    /// removes the purchase. Null entries are dropped without a request. For example, with two
    /// queued purchases, the second is posted only after the first one's consume callback fires.
    /// </summary>
    IEnumerator ConsumeQueue()
    {
        while (listPurchase.Count > 0)
        {
            this.currentPurchase = listPurchase[0];
            if (currentPurchase == null)
            {
                listPurchase.RemoveAt(0);
                continue;
            }

            var parameters = new Dictionary<string, object>();
            parameters.Add("purchase", currentPurchase.OriginalJson);
            parameters.Add("sig", currentPurchase.Signature);

            GameServer.current.Request("payments/google_process", "POST", parameters, OnReceiveRequest);

            while (this.currentPurchase != null)
                yield return new WaitForSeconds(0.5f);
        }
    }


    #region AMAZON

    /// <summary>
    /// Assigned in Start only on Amazon, and used by every Amazon call below.
    /// </summary>
    IAmazonIapV2 iapService;
    /// <summary>
    /// Receipt from the latest Amazon purchase response. AmazonConsume notifies only while it is
    /// non-null, then clears it.
    /// </summary>
    PurchaseReceipt currentAmazonPurchase;
    /// <summary>
    /// Filled by AmazonOnGetUserDataEvent. Its UserId is sent to the server with each Amazon
    /// purchase.
    /// </summary>
    AmazonUserData currentAmazonUserData;


    /// <summary>
    /// Stores the receipt, reports it fulfilled, then posts the user id and receipt id to the
    /// server, whose reply starts another purchase-updates query. A missing response or receipt is
    /// only logged.
    /// </summary>
    void AmazonPurchaseEvent(PurchaseResponse args)
    {
        if (args == null || args.PurchaseReceipt == null) {

            if (Game.debug)
                Debug.LogWarning("################ AMAZON #############  PurchaseResponse = NULL");

            return;
        }


        currentAmazonPurchase = args.PurchaseReceipt;
        string requestId = (string) args.RequestId;
        string userId = (string) args.AmazonUserData.UserId;
        string marketplace = (string) args.AmazonUserData.Marketplace;
        string receiptId = args.PurchaseReceipt.ReceiptId;
        long cancelDate = (long) args.PurchaseReceipt.CancelDate;
        long purchaseDate = (long) args.PurchaseReceipt.PurchaseDate;
        string sku = (string) args.PurchaseReceipt.Sku;
        string productType = (string) args.PurchaseReceipt.ProductType;
        string status = (string) args.Status;

        AmazonConsume( currentAmazonPurchase );

        var parameters = new Dictionary<string, object>();
        parameters.Add("userId", currentAmazonUserData.UserId );
        parameters.Add("receipt", receiptId );

        GameServer.current.Request("payments/amazon_process", "POST", parameters, OnReceiveRequest);

        if (Game.debug)
            Debug.LogWarning("################ AMAZON #############  PurchaseResponse = " + args.ToJson() );
                        

    }

    void AmazonOnGetPurchaseEvent(GetPurchaseUpdatesResponse args){

        if (args == null) {

            if (Game.debug)
                Debug.LogWarning("################ AMAZON #############  GetPurchaseUpdatesResponse = NULL");

            return;
        }

        // AmazonConsume acts only while currentAmazonPurchase is set, so these receipts are
        // reported fulfilled only while a purchase response is pending.
        foreach( PurchaseReceipt purchase in args.Receipts )
            AmazonConsume( purchase );



        if (Game.debug)
            Debug.LogWarning("################ AMAZON #############  GetPurchaseUpdatesResponse = " + args.ToJson() );


    }

    void AmazonOnGetUserDataEvent(GetUserDataResponse args){


        if (args == null) {

            if (Game.debug)
                Debug.LogWarning("################ AMAZON #############  AmazonOnGetUserDataEvent = NULL");

            return;
        }


        currentAmazonUserData = args.AmazonUserData;
        string requestId = (string) args.RequestId;
        string userId = (string) args.AmazonUserData.UserId;
        string marketplace = (string) args.AmazonUserData.Marketplace;
        string status = (string) args.Status;

        if (Game.debug)
            Debug.LogWarning("################ AMAZON #############  AmazonOnGetUserDataEvent = " + args.ToJson() );

    }

    /// <summary>
    /// Reports the given receipt to Amazon as FULFILLED. It is gated on currentAmazonPurchase
    /// rather than on the argument and clears that field, so each purchase response leads to one
    /// notification.
    /// </summary>
    void AmazonConsume(PurchaseReceipt purchase)
    {

        if( currentAmazonPurchase == null )
            return;

        var notify = new NotifyFulfillmentInput();
        notify.ReceiptId = purchase.ReceiptId;
        notify.FulfillmentResult = "FULFILLED";
        iapService.NotifyFulfillment(notify);

        currentAmazonPurchase = null;
    }

	/// <summary>
	/// Server reply handler shared by both stores. A successful reply with a player field updates
	/// the player. Then, on Amazon, it queries purchase updates again; elsewhere it consumes the
	/// purchase ConsumeQueue is waiting on, and that consume callback moves the queue on. The
	/// consume is requested even when the server reports failure.
	/// </summary>
	void OnReceiveRequest(RequestData result)
	{
        if( result.isSuccess && result.Result.fields.ContainsKey("player") )
        {
            Player.UpdatePlayer(result.Result.ToJSON("player"));
        }

        if (Game.current.gamePlatform == EGamePlatform.Amazon)
        {

            var rInput = new com.amazon.device.iap.cpt.ResetInput() { Reset = false };
            iapService.GetPurchaseUpdates( rInput );

            return;
        }


		if(currentPurchase != null)
			OnePF.OpenIAB.consumeProduct (currentPurchase);

	}


    #endregion

}
