using Soomla.Store;

/// <summary>
/// Google Play counterpart of CafeRacerAmazonAssets, with the same goods, prices and version and
/// ids without _am.
/// </summary>
public class CafeRacerAssets : IStoreAssets {

	/// <summary>
	/// Keep in step with the Amazon asset version when metadata changes.
	/// </summary>
	public int GetVersion() {
		return 2;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {fortyKGood, eightyKGood, threeHunKGood, sixFiftyKGood, DOUBLE_CR};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}

		/// <summary>
		/// The item id and the market product id must stay identical for purchases to map back to
		/// this good.
		/// </summary>
		public static VirtualGood fortyKGood = new SingleUseVG(
			"40k Cash", 											// name
			"Buy 40.000 ingame Cash", // description
			"40k_cash_id",										// identifying item_id
			new PurchaseWithMarket("40k_cash_id", 1.99)			// purchase method is with real money through Google Play
		);
	
		public static VirtualGood eightyKGood = new SingleUseVG(
			"80k Cash", 											// name
			"Buy 80.000 ingame Cash", // description
			"80k_cash_id",										// identifying item_id
			new PurchaseWithMarket("80k_cash_id", 1.99)			// purchase method is with real money through Google Play
		);
	
	public static VirtualGood threeHunKGood = new SingleUseVG(
			"300k Cash", 											// name
			"Buy 300.000 ingame Cash", // description
			"300k_cash_id",										// identifying item_id
			new PurchaseWithMarket("300k_cash_id", 1.99)			// purchase method is with real money through Google Play
		);

	public static VirtualGood sixFiftyKGood = new SingleUseVG(
			"650k Cash", 											// name
			"Buy 650.000 ingame Cash", // description
			"650k_cash_id",										// identifying item_id
			new PurchaseWithMarket("650k_cash_id", 1.99)			// purchase method is with real money through Google Play
		);
	
	/// <summary>
	/// Lifetime purchase, owned once; the other goods are single-use and can be rebought.
	/// </summary>
	public static VirtualGood DOUBLE_CR = new LifetimeVG(
			"2 x Cash",
			"Get double ingame cash for every run", // description
			"double_cash_id", 									 // identifying item_id
			new PurchaseWithMarket("double_cash_id", 4.99) 	 // purchase method is with real money through Google Play
		);

}
