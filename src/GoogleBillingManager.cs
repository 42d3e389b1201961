/*
 * Static wrapper around the Android in-app purchase manager; its effect is to turn the remove-ads
 * product into the PlayerPrefs value Ads = 1. init registers that product, hooks the purchase,
 * consume and setup events, and loads the store. Once billing connects it asks for product
 * details. When they arrive it marks itself ready and reapplies every owned purchase, so the flag
 * comes back from the store's inventory.
 */
using UnityEngine;

public class GoogleBillingManager : MonoBehaviour {
    public const string PURCHAS_REMOVE_ADS = "remove_ad";

    public const string PURCHAS_1 = "pay_1";
    public const string PURCHAS_2 = "pay_2";
    public const string PURCHAS_3 = "pay_3";
    public const string PURCHAS_4 = "pay_4";

    private static bool _isInited = false;

    /// <summary>
    /// Lets init run only once: Core calls it from Awake, and each repeat would otherwise add every
    /// handler again.
    /// </summary>
    private static bool ListnersAdded = false;
   

    // Use this for initialization
    public static void init() {

        if (ListnersAdded)
            return;

        AndroidInAppPurchaseManager.Instance.AddProduct(PURCHAS_REMOVE_ADS);

        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        
        AndroidInAppPurchaseManager.Instance.LoadStore();
        ListnersAdded = true;
    }

    public static void purchase(string SKU)
    {
        AndroidInAppPurchaseManager.Instance.Purchase(SKU);
    }

    public static void consume(string SKU)
    {
        AndroidInAppPurchaseManager.Instance.Consume(SKU);
    }

    //  GET PROPETIS

    public static bool isInited
    {
        get
        {
            return _isInited;
        }
    }

    /// <summary>
    /// Only the remove-ads SKU has an effect; other SKUs pass through with no change.
    /// </summary>
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        switch (purchase.SKU)
        {
            case PURCHAS_REMOVE_ADS:
                PlayerPrefs.SetInt("Ads", 1);
                break;
        }
    }

    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
    }

    private static void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }
    }


    private static void OnBillingConnected(BillingResult result)
    {
        // Unsubscribes first so this one-time handler does not run on a later setup event.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        }
    }

    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
        if (result.isSuccess)
        {
            // isInited becomes true only after a successful product fetch; a failed connection or
            // fetch leaves it false.
            _isInited = true;

            foreach (GooglePurchaseTemplate tmp in AndroidInAppPurchaseManager.Instance.Inventory.Purchases)
            {
                SKUApplay(tmp.SKU);
            }
        }
    }

    static void SKUApplay(string _SKU)
    {
        switch (_SKU)
        {
            case PURCHAS_REMOVE_ADS:
                PlayerPrefs.SetInt("Ads", 1);
                break;
        }
    }
}
