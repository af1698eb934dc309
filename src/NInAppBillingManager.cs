/*
 * Wraps Google Play billing through AndroidInAppPurchaseManager with static handlers. init
 * subscribes once and connects; a successful setup requests product details, and a successful
 * product fetch sets isInited and scans the inventory for purchases still owned. A purchase result
 * is sent to the server through Process_ShopPurchase. PurchaseConsume consumes a SKU and reports
 * the sale to Adbrix and Facebook. Each successful consume rescans the inventory, sending any
 * purchases still owned to the server again as restores.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Pattern;
using System;
using Facebook.Unity;

public class NInAppBillingManager : MonoBehaviour
{

    /// <summary>
    /// ResotrePurchaseMessageBox calls through this, so a restore needs a live instance in the
    /// scene.
    /// </summary>
    public static NInAppBillingManager sm_Instance = null;

    /// <summary>
    /// Becomes true only after product details load successfully; nothing here sets it back to
    /// false.
    /// </summary>
    private static bool _isInited;
    /// <summary>
    /// Guards init so repeat calls neither add handlers twice nor reconnect.
    /// </summary>
    private static bool ListnersAdded = false;
    
    protected void Awake()
    {
        sm_Instance = this;
    }

    protected void Start()
    {
        if (AndroidNativeSettings.Instance != null)
        {
            AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
        }



    }

    protected void OnDestroy()
    {
        sm_Instance = null;
    }

    /// <summary>
    /// Callers can poll this to know whether product details have loaded.
    /// </summary>
    public static bool isInited
    {
        get
        {
            return _isInited;
        }
    }



    // --------------------------------------
    // Events
    //---------------------------------------
    public static void init()
    {
        if (!ListnersAdded)
        {
            //Product & Purchases Events
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;


            // Setup completion arrives through ActionBillingSetupFinished, which
            // OnBillingConnected handles.
            AndroidInAppPurchaseManager.Client.Connect(string.Empty);

            ListnersAdded = true;
        }
    }

    public static void PurchaseProduct(string productID, string payload)
    {
        // An empty id closes the blocking popup and shows a message instead of calling the store.
        if (string.IsNullOrEmpty(productID))
        {
            NPopupNoTouchBox.ClosePopupNoTouchBox();
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_EmptyString_ProductID"));
            return;
        }

        try
        {

            // The payload comes back on the purchase as DeveloperPayload, which
            // OnProcessingPurchasedProduct converts to purchase_seq. Exceptions are logged and not
            // rethrown.
            AndroidInAppPurchaseManager.Client.Purchase(productID, payload);
        }
        catch (Exception)
        {
            Debug.LogError("AndroidInAppPurchaseManager.Client.Purchase");
        }
        
    }
    /// <summary>
    /// currency selects whether cash_price or cash_price_kr is reported. The store consume runs
    /// before any analytics, and a failing consume is logged while the analytics still run.
    /// </summary>
    public static void PurchaseConsume(NetPurchaseInfo purchaseInfo, ushort currency, double cash_price, double cash_price_kr)
    {
        // Null info or an empty store id returns before the popup is closed or anything is
        // consumed.
        if (purchaseInfo == null)
            return;
        if (string.IsNullOrEmpty(purchaseInfo.store_prod_id))
        {
            return;
        }

        Debug.Log("ClosePopupNoTouchBox - PurchaseConsume");
        NPopupNoTouchBox.ClosePopupNoTouchBox();

        try
        {
            AndroidInAppPurchaseManager.Client.Consume(purchaseInfo.store_prod_id);

        }
        catch (Exception)
        {
            Debug.LogError("AndroidInAppPurchaseManager.Client.Consume");

        }


        // -------------------------------------------
        // Adbrix 
        // -------------------------------------------
        double price = cash_price;
        string currency_code = "USD";
        // Picks the price and code used by both analytics calls. Example: TRADE_KO with cash_price
        // 0.99 and cash_price_kr 1200 yields 1200 and KRW. An unknown currency keeps cash_price
        // and USD.
        switch (currency)
        {
            case (ushort)UsType.TRADE_US:
                price = cash_price;
                currency_code = "USD";
                break;
            case (ushort)UsType.TRADE_KO:
                price = cash_price_kr;
                currency_code = "KRW";
                break;
            case (ushort)UsType.TRADE_JP:
                price = cash_price;
                currency_code = "JPY";
                break;
            default:
                break;
        }

        string productName = string.Empty;
        productName = GetProductNameBySKU(purchaseInfo.store_prod_id);
        // The title is wrapped in double quotes for Adbrix. A SKU missing from the product list
        // gives an empty name, which is sent as just two quote marks.
        string productName2 = "\"" + productName + "\"";

        Debug.LogFormat("adbirx - orderID = {0}", purchaseInfo.receipt_key);
        Debug.LogFormat("adbirx - productID = {0}", purchaseInfo.store_prod_id);
        Debug.LogFormat("adbirx - productName = {0}", productName);
        Debug.LogFormat("adbirx - price = {0}", price);
        Debug.LogFormat("adbirx - currency = {0}", currency);
        // Chosen by the same cases as currency_code, so unknown currencies are reported as USD.
        string currencyValue = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.US_USD;
        switch (currency)
        {
            case (ushort)UsType.TRADE_US:
                currencyValue = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.US_USD;
                break;
            case (ushort)UsType.TRADE_KO:
                currencyValue = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW;
                break;
            case (ushort)UsType.TRADE_JP:
                currencyValue = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.JP_JPY;
                break;
        }
        try
        {
            // A quantity of 1 is reported per consume. Plugin failures are logged and do not stop
            // the Facebook step.
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(purchaseInfo.receipt_key, purchaseInfo.store_prod_id, productName2, price, 1, currencyValue, string.Empty);
        }
        catch (Exception)
        {
            Debug.LogError("IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase failed");
        }
        // -------------------------------------------
        // FB
        // -------------------------------------------
        if (SPFacebook.Instance.IsInited)
        {
            try
            {
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter["storeProductId"] = purchaseInfo.store_prod_id;

                Facebook.Unity.FB.LogPurchase((float)price, currency_code, parameter);
            }
            catch (Exception)
            {
                Debug.LogError("FB::PurchaseConsume");
            }

        }
    }

    public static void PurchaseEventLog()
    {
    }

    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate Purchase)
    {
        if (Purchase != null)
        {
            // A developer payload that is not an unsigned integer makes Convert throw here, before
            // anything reaches the server.
            ulong payload = Convert.ToUInt64(Purchase.DeveloperPayload);

            NetPurchaseInfo purchase_info = new NetPurchaseInfo();
            purchase_info.market = NApplication.GetMarketType();
            purchase_info.platform = NPlatformLoginManager.PlatformType;
            purchase_info.usertype = (UserTypeCode)NUserInstance.sm_Instance.m_UserType;
            purchase_info.country = NApplication.GetCountryCode();
            purchase_info.language = NApplication.GetLanguageCode();
            purchase_info.purchase_seq = payload;
            purchase_info.store_prod_id = Purchase.SKU;
            purchase_info.phone_idx = NPermissionInterface.Instance.getLine1Number();
            purchase_info.receipt_key = Purchase.OrderId;
            purchase_info.receipt = Purchase.Signature;
            purchase_info.receipt_json = Purchase.OriginalJson;
            // restore false and a final true argument mark a fresh purchase, unlike the restore
            // path in ResotrePurchase.
            purchase_info.restore = false;

            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(null, false, purchase_info, true));
        }
    }

    static void OnProcessingConsumeProduct(GooglePurchaseTemplate Purchase)
    {
        // The consumed purchase itself is not used; only the inventory scan runs.
        ResotrePurchaseMessageBox();
    }



    static void OnProductPurchased(BillingResult result)
    {
        if (result.IsSuccess)
        {
            OnProcessingPurchasedProduct(result.Purchase);
        }
        else
        {
            // 구매 실패시 처리
            Debug.Log("ClosePopupNoTouchBox - OnProductPurchased - cancel");
            // A response of -1005 shows the buy-cancel text; any other failure shows the Google
            // error text.
            if (result.Response == -1005)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Buy_Cancel"));
            }
            else
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Buy_Google_Error"));
            }
        }

        // Runs on success and on failure, closing the blocking popup in both cases.
        NPopupNoTouchBox.ClosePopupNoTouchBox();

        Debug.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message);
    }

    static void OnProductConsumed(BillingResult result)
    {
        if (result.IsSuccess)
        {
            OnProcessingConsumeProduct(result.Purchase);
        }
        else
        {
            // 콘솜 실패시 처리
            NOkMessageBox.OpenMessageBox(NUtil.Localize(string.Empty), NUtil.Localize("Message_CashShop_GoogleStore_Connect_Failed"));
        }

        Debug.Log("Cousume Responce: " + result.Response.ToString() + " " + result.Message);
    }

    static void OnBillingConnected(BillingResult result)
    {
        // Unsubscribes itself, so a later setup event does not fetch products again.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.IsSuccess)
        {
            RetrieveProducDetails();
        }
        Debug.Log("OnBillingConnected - Connection Responce: " + result.Response.ToString() + " " + result.Message);
    }


    public static void RetrieveProducDetails()
    {
        AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        // The finish handler is added after the request is made, and it removes itself when it
        // runs.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
    }


    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        // A failed fetch shows the connect-failed message and leaves isInited false.
        if (result.IsSuccess)
        {
            // Set before the restore scan, so isInited already reads true inside it.
            _isInited = true;
            ResotrePurchaseMessageBox();

            // Product titles and raw JSON are only logged here.
            foreach (GoogleProductTemplate template in AndroidInAppPurchaseManager.Client.Inventory.Products)
            {

                Debug.Log(template.Title);
                Debug.Log(template.OriginalJson);
            }
            
        }        
        else
        {
            // 상품 등록 실패시 처리
            NOkMessageBox.OpenMessageBox(NUtil.Localize(string.Empty), NUtil.Localize("Message_CashShop_GoogleStore_Connect_Failed"));
        }

        Debug.Log("OnRetrieveProductsFinised - Connection Response: " + result.Response.ToString() + " " + result.Message);
    }

    public static void ResotrePurchaseMessageBox()
    {
        // Stops at the first owned purchase that has product details and hands off to
        // ResotrePurchase. That method then processes every owned purchase, including ones without
        // details.
        if (AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count > 0)
        {
            foreach (GooglePurchaseTemplate pTemplate in AndroidInAppPurchaseManager.Client.Inventory.Purchases)
            {
                if (pTemplate != null && AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(pTemplate.SKU))
                {
                    GoogleProductTemplate product = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(pTemplate.SKU);
                    if (product != null)
                    {
                        sm_Instance.ResotrePurchase();
                        break;
                    }
                }
            }
        }
    }

    public void ResotrePurchase()
    {
        if (AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count > 0)
        {
            // Each owned purchase opens the restore popup and starts its own server coroutine, so
            // several purchases start several requests at once.
            foreach (GooglePurchaseTemplate pTemplate in AndroidInAppPurchaseManager.Client.Inventory.Purchases)
            {
                if (pTemplate != null)
                {
                    if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(pTemplate.SKU))
                    {
                        Debug.LogFormat("Purchase OrderId = {0}", pTemplate.OrderId);
                        Debug.LogFormat("Purchase PackageName = {0}", pTemplate.PackageName);
                        Debug.LogFormat("Purchase SKU = {0}", pTemplate.SKU);
                        Debug.LogFormat("Purchase payload = {0}", pTemplate.DeveloperPayload);
                        Debug.LogFormat("Purchase Time = {0}", pTemplate.Time);
                        // Uses the same conversion and fields as a fresh purchase, but restore is
                        // true and Process_ShopPurchase gets false as its last argument.
                        ulong payload = Convert.ToUInt64(pTemplate.DeveloperPayload);

                        NetPurchaseInfo purchase_info = new NetPurchaseInfo();
                        purchase_info.market = NApplication.GetMarketType();
                        purchase_info.platform = NPlatformLoginManager.PlatformType;
                        purchase_info.usertype = (UserTypeCode)NUserInstance.sm_Instance.m_UserType;
                        purchase_info.country = NApplication.GetCountryCode();
                        purchase_info.language = NApplication.GetLanguageCode();
                        purchase_info.purchase_seq = payload;
                        purchase_info.store_prod_id = pTemplate.SKU;
                        purchase_info.phone_idx = NPermissionInterface.Instance.getLine1Number();
                        purchase_info.receipt_key = pTemplate.OrderId;
                        purchase_info.receipt = pTemplate.Signature;
                        purchase_info.receipt_json = pTemplate.OriginalJson;
                        purchase_info.restore = true;

                        NPopupMessageBox.OpenPopupMessageBox(NUtil.Localize("SystemMSG_ResotrePurchase"), true, false);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(null, false, purchase_info, false));
                    }
                }
            }

        }

    }

    public static string GetProductNameBySKU(string productID)
    {
        foreach (GoogleProductTemplate pTemplate in AndroidInAppPurchaseManager.Client.Inventory.Products)
        {
            // String.Compare is case-sensitive. The first matching SKU's title wins, and no match
            // returns an empty string.
            if (String.Compare(pTemplate.SKU, productID) == 0)
                return pTemplate.Title;
        }

        return string.Empty;
    }
}
