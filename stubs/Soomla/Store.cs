// Stand-in for the Soomla store (billing): a market where nothing has been paid; only a test's own call completes a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store {
	/// <summary>
	/// The library's interface also asks for the store version, currencies and categories; this
	/// stub asks only for goods and currency packs.
	/// </summary>
	public interface IStoreAssets {
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public abstract class VirtualItem {
		public string Name, Description, ItemId;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class PurchaseType { }

	public class MarketItem {
		public string ProductId;
		public double Price;
		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	// A good bought once and kept for good.
	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
	}

	/// <summary>
	/// Empty here, while the library's category has a name and the item ids of its goods.
	/// </summary>
	public class VirtualCategory { }

	public static class StoreEvents {
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<bool> OnRestoreTransactionsFinished;

		static StoreEvents() {
			Engine.Resetting += () => { OnMarketPurchase = null; OnRestoreTransactionsFinished = null; };
		}

		internal static void MarketPurchase(PurchasableVirtualItem item, string payload) =>
			OnMarketPurchase?.Invoke(item, payload, new Dictionary<string, string>());
		internal static void RestoreTransactionsFinished(bool success) => OnRestoreTransactionsFinished?.Invoke(success);
	}

	public static class SoomlaStore {
		static IStoreAssets assets;
		static bool restored;
		// Product ids the game asked the market to buy, in order; none of them completes.
		public static readonly List<string> PurchaseRequests = new List<string>();

		static SoomlaStore() {
			Engine.Resetting += () => { assets = null; restored = false; PurchaseRequests.Clear(); };
		}

		public static bool Initialized => assets != null;

		public static bool Initialize(IStoreAssets storeAssets) {
			if (Initialized) return false;
			assets = storeAssets;
			return true;
		}

		static PurchasableVirtualItem FindByProductId(string productId) {
			var items = assets.GetGoods().Cast<PurchasableVirtualItem>().Concat(assets.GetCurrencyPacks());
			return items.FirstOrDefault(i => i.PurchaseType is PurchaseWithMarket m && m.MarketItem.ProductId == productId);
		}

		// The purchase dialog is never answered: the request is noted and nothing is bought.
		public static void BuyMarketItem(string productId, string payload) {
			if (!Initialized) throw new InvalidOperationException("The store is not initialised.");
			if (FindByProductId(productId) == null) throw new ArgumentException("No store item has the product id " + productId);
			PurchaseRequests.Add(productId);
		}

		// The account has bought nothing, so restoring finds nothing to give back.
		public static void RefreshInventory() {
			if (!Initialized) return;
			restored = true;
			StoreEvents.RestoreTransactionsFinished(true);
		}

		public static bool TransactionsAlreadyRestored() => restored;

		// For tests only: the market reports a completed purchase of the item with this product id.
		public static void CompletePurchaseForTest(string productId, string payload = "") {
			var item = Initialized ? FindByProductId(productId) : null;
			if (item == null) throw new ArgumentException("No store item has the product id " + productId);
			StoreEvents.MarketPurchase(item, payload);
		}
	}
}
