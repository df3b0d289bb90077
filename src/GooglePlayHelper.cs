/*
 * Handles in-app billing through OpenIAB, limited to the Google Play store. OnEnable and OnDisable
 * attach and detach handlers on OpenIABEventManager's static events. Start maps game SKU ids to
 * store product ids and calls OpenIAB.init. When billing is supported, the handlers query the
 * inventory, restore transactions and consume every purchase found. A successful purchase is
 * consumed at once, and NotifyCharge is started for it. Every handler writes its result text to
 * _label, and only a successful inventory query sets _inventory.
 */
using UnityEngine;
using System.Collections;
using OnePF;
using System.Collections.Generic;

public class GooglePlayHelper : MonoBehaviour
{  
    /// <summary>
    /// Game-side SKU ids that OpenIAB calls take; Start maps each one to a Google Play product id.
    /// </summary>
    private const string SKU_710 = "19";//7.1rmb称玉石
    private const string SKU_3030 = "20";//30.1rmb称玉石
    private const string SKU_6 = "6";//6rmb5天
    private const string SKU_30 = "30";//30rmb20天
    private const string SKU_98 = "98";//98rmb15天
    private const string SKU_198 = "198";//198rmb4个月
    private const string SKU_328 = "328";//328rmb6个月
    private const string SKU_648 = "648";//648rmb12个月

    bool _isInitialized;
    /// <summary>
    /// Set only by a successful inventory query, so consumeProduct and TestConsume do nothing until
    /// one has arrived.
    /// </summary>
    Inventory _inventory;
    /// <summary>
    /// Overwritten by every result handler with the text of the latest outcome.
    /// </summary>
    string _label = string.Empty;

    void OnEnable()
    {
        // These are static events, so each += here has a matching -= in OnDisable to stop calls
        // reaching a disabled or destroyed component.
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }


    // Use this for initialization
    void Start ()
    {
        #region SKU映射
        // Each call links a short game SKU to its Google Play product id for later purchase and
        // query calls.
        OpenIAB.mapSku(SKU_710, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item1");
        OpenIAB.mapSku(SKU_3030, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item2");
        OpenIAB.mapSku(SKU_6, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item3");
        OpenIAB.mapSku(SKU_30, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item4");
        OpenIAB.mapSku(SKU_98, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item5");
        OpenIAB.mapSku(SKU_198, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item6");
        OpenIAB.mapSku(SKU_328, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item7");
        OpenIAB.mapSku(SKU_648, OpenIAB_Android.STORE_GOOGLE, "com.example.game.item8");
        #endregion

        var googlePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        // Skips the inventory check and signature verification, and offers Google as the only
        // preferred and available store. The store search tries the installer first and then the
        // best fit. Timeouts are 20 s for the inventory check and 10 s for store discovery.
        var options = new Options
        {
            checkInventoryTimeoutMs = 20000,
            discoveryTimeoutMs = 10000,
            checkInventory = false,
            verifyMode = OptionsVerifyMode.VERIFY_SKIP,
            prefferedStoreNames = new [] {OpenIAB_Android.STORE_GOOGLE},
            availableStoreNames = new [] {OpenIAB_Android.STORE_GOOGLE},
            storeKeys = new Dictionary<string, string> {
                { OpenIAB_Android.STORE_GOOGLE, googlePlayPublicKey }
            },
            storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT,
        };

        // The result is reported through billingSupportedEvent or billingNotSupportedEvent.
        OpenIAB.init(options);
    }

    public void PurchaseProduct(string productId,string developerPayload){
            Debug.Log("PurchaseProduct");
            OpenIAB.purchaseProduct(productId,developerPayload);
    }

    public void queryInventory()
    {
        // Queries only SKU_710; the result arrives in queryInventorySucceededEvent or
        // queryInventoryFailedEvent.
        OpenIAB.queryInventory(new[] {SKU_710});
    }

    public void consumeProduct()
    {
        if (_inventory != null && _inventory.HasPurchase(SKU_710))
        {
            OpenIAB.consumeProduct(_inventory.GetPurchase(SKU_710));
        }
    }

    public void TestPurchase()
    {      
        // android.test.purchased is Google Play's static test product id, which always completes
        // as purchased.
        OpenIAB.purchaseProduct("android.test.purchased");
    }

    public void TestConsume()
    {
        if (_inventory != null && _inventory.HasPurchase("android.test.purchased"))
        {
            OpenIAB.consumeProduct(_inventory.GetPurchase("android.test.purchased"));
        }
    }

    #region events

    void billingSupportedEvent()
    {
        _isInitialized = true;
        Debug.Log("billingSupportedEvent");
        // The inventory result goes to queryInventorySucceededEvent, which consumes every owned
        // purchase.
        OpenIAB.queryInventory();
        OpenIAB.restoreTransactions();
    }

    void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    void queryInventorySucceededEvent(Inventory inventory)
    {
        Debug.Log("queryInventorySucceededEvent: " + inventory);

        if (inventory != null)
        {
            _label = inventory.ToString();
            _inventory = inventory;
            //在进入游戏时消费掉
            var consumemeList = inventory.GetAllPurchases();
            // Consuming every purchase returned so that each consumable can be bought again; each
            // outcome arrives through the consumePurchase events.
            foreach (var item in consumemeList)
            {
                OpenIAB.consumeProduct(item);
            }
        }
    }

    void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);

        _label = error;
    }

    void purchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);

        _label = "PURCHASED:" + purchase;
        //直接在付费成功后消费掉
        OpenIAB.consumeProduct(purchase);

        // The consume request is not awaited, so NotifyCharge starts before consumption is
        // confirmed.
        StartCoroutine(NotifyCharge(purchase));
    }

    void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        Debug.Log("purchaseFailedEvent: " + errorMessage);

        _label = "Purchase Failed: " + errorMessage;
    }

    void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        _label = "CONSUMED: " + purchase.ToString();
    }

    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);

        _label = "Consume Failed: " + error;
    }

	#endregion

    private IEnumerator NotifyCharge(OnePF.Purchase purchase)
    {
        Debug.LogError("通知服务器添加");
        yield return 0;
    }
}
