// Stand-in for Soomla's store (billing, not rebuilt): the goods classes the game's store assets
// build, the store events, and an inventory whose purchases answer unpaid. Only a test's own
// call to StoreInventory.SetPaid makes the billing answer paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
		public string Name { get; }
		public string Description { get; }
		public string ItemId { get; }
		public string ID => ItemId;
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
		public MarketItem MarketItem { get; }
	}

	public class MarketItem
	{
		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
		public string ProductId { get; }
		public double Price { get; }
		/// <summary>
		/// The price is always shown as a dollar sign and two decimals of the given price, whereas
		/// in Soomla this text comes from the market's localised listing.
		/// </summary>
		public string MarketPriceAndCurrency => "$" + Price.ToString("0.00", CultureInfo.InvariantCulture);
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
		public PurchaseType PurchaseType { get; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		/// <summary>
		/// The amount and currency id are dropped here, whereas Soomla's VirtualCurrencyPack keeps
		/// them as CurrencyAmount and CurrencyItemId.
		/// </summary>
		public VirtualCurrencyPack(string name, string description, string itemId, int amount, string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class VirtualCategory
	{
		/// <summary>
		/// The goods ids are dropped here, whereas Soomla's VirtualCategory keeps them.
		/// </summary>
		public VirtualCategory(string name, List<string> goodsItemIds) { Name = name; }
		public string Name { get; }
	}

	public static class StoreEvents
	{
		public delegate void Action();
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketRefund;

		static StoreEvents() { UnityEngine.Host.Resetting += () => { OnSoomlaStoreInitialized = null; OnMarketItemsRefreshFinished = null; OnMarketPurchase = null; OnMarketRefund = null; }; }

		internal static void Initialized() { OnSoomlaStoreInitialized?.Invoke(); }
		internal static void ItemsRefreshed(List<MarketItem> items) { OnMarketItemsRefreshFinished?.Invoke(items); }
		internal static void Purchased(PurchasableVirtualItem item) { OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>()); }
		/// <summary>Raises a refund, as the market does when a purchase is taken back (for a test).</summary>
		public static void RaiseMarketRefund(PurchasableVirtualItem item) { OnMarketRefund?.Invoke(item); }
	}

	public static class SoomlaStore
	{
		internal static IStoreAssets assets;
		public static bool Initialized { get; private set; }
		public static bool IabServiceStarted { get; private set; }
		static SoomlaStore() { UnityEngine.Host.Resetting += () => { assets = null; Initialized = IabServiceStarted = false; }; }

		public static void Initialize(IStoreAssets storeAssets)
		{
			assets = storeAssets;
			Initialized = true;
			StoreEvents.Initialized();
		}
		/// <summary>Connects to the market, which lists every good bought with money and its price.</summary>
		public static void StartIabServiceInBg()
		{
			IabServiceStarted = true;
			RefreshInventory();
		}
		public static void StopIabServiceInBg() { IabServiceStarted = false; }
		/// <summary>Asks the market again for its goods and the purchases kept for the player.</summary>
		public static void RefreshInventory()
		{
			StoreEvents.ItemsRefreshed(StoreInventory.Goods().Select(g => ((PurchaseWithMarket)g.PurchaseType).MarketItem).ToList());
		}
	}

	public static class StoreInventory
	{
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
		static bool paid;
		static StoreInventory() { UnityEngine.Host.Resetting += () => { balances.Clear(); paid = false; }; }

		/// <summary>Makes the billing answer paid: only a test's own call may set this.</summary>
		public static void SetPaid(bool value) { paid = value; }

		internal static IEnumerable<PurchasableVirtualItem> Goods()
		{
			return SoomlaStore.assets == null ? Enumerable.Empty<PurchasableVirtualItem>()
				: SoomlaStore.assets.GetGoods().Where(g => g.PurchaseType is PurchaseWithMarket);
		}

		/// <summary>Asks the market to buy an item: unpaid, nothing is bought and no event is raised.</summary>
		public static void BuyItem(string itemId)
		{
			// Only goods bought with money are found, so an item priced in virtual currency buys
			// nothing here, whereas Soomla charges its price from the player's balance.
			PurchasableVirtualItem item = Goods().FirstOrDefault(g => g.ItemId == itemId);
			if (item == null || !paid) return;
			if (item is LifetimeVG && GetItemBalance(itemId) > 0) return;
			balances[itemId] = GetItemBalance(itemId) + 1;
			StoreEvents.Purchased(item);
		}
		public static int GetItemBalance(string itemId) { return balances.TryGetValue(itemId, out int b) ? b : 0; }
		public static void TakeItem(string itemId, int amount) { balances[itemId] = Math.Max(0, GetItemBalance(itemId) - amount); }
	}
}
