/*
 * Subscribes to purchase and restore events, then initializes the store with the IAPAsset catalog.
 * A completed No Ads purchase stores a no_ads flag and hides this object.
 */
using UnityEngine;
using Soomla.Store;

public class IAPUtil : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnRestoreTransactionsFinished += OnTransactionsRestored;
        SoomlaStore.Initialize(new IAPAsset());
    }

    public void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions has been restored!");
    }

    public void restorePurchases()
    {
        if (!SoomlaStore.TransactionsAlreadyRestored())
        {
            SoomlaStore.RefreshInventory();
        }
    }

    public void purchaseNoAds()
    {
        // A purchase requested before the store is initialized does nothing.
        if (SoomlaStore.Initialized)
        {
            SoomlaStore.BuyMarketItem(IAPAsset.NO_ADDS_PRODUCT_ID, "");
        }

    }

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra)
    {

        // Only the No Ads item is handled; any other purchased item is ignored here.
        if (pvi.ItemId == IAPAsset.NO_ADS.ItemId)
        {
            turnOffAds();


        }

    }


    public void turnOffAds()
    {
        // Stores 1 under no_ads for other code to read, then deactivates this object.
        PlayerPrefs.SetInt("no_ads", 1);
        if (gameObject)
        {

            gameObject.SetActive(false);
        }
    }
}
