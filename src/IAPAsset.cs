/*
 * Describes the store catalog: a single lifetime No Ads good bought through the market for 2.99,
 * with empty lists of currencies, packs and categories.
 */
using UnityEngine;

using Soomla.Store;

public class IAPAsset : IStoreAssets
{

    public const string NO_ADDS_PRODUCT_ID = "net.example.mst.noads";
    public const string NO_ADDS_ITEM_ID = "net.example.mst.noads";
	/// <summary>
	/// A lifetime good stays owned once bought. Its item id and its market product id are the same
	/// string.
	/// </summary>
	public static VirtualGood NO_ADS = new LifetimeVG(
		"No Ads", 														// name
		"Removes ads from the game",						            // description
		NO_ADDS_PRODUCT_ID, 														    // item id
		new PurchaseWithMarket(NO_ADDS_PRODUCT_ID, 2.99));				  // the way this virtual item is purchased


    public int GetVersion()
    {
        return 0;
    }

	public VirtualCurrency[] GetCurrencies() { 
		return new VirtualCurrency[]{ };
	}
	
	public VirtualGood[] GetGoods() { 
		return new VirtualGood[]{ NO_ADS }; 
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() { 
		return new VirtualCurrencyPack[]{ };
	}

	public VirtualCategory[] GetCategories() { 
		return new VirtualCategory[]{ }; 
	}

}
