using Soomla.Store;

public class CafeRacerAmazonAssets : IStoreAssets {

	/// <summary>
	/// Soomla compares this version to detect changed asset metadata; raise it whenever goods
	/// change.
	/// </summary>
	public int GetVersion() {
		return 2;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}
	
	/// <summary>
	/// Only goods listed here are registered; the empty arrays mean no currencies, packs or
	/// categories.
	/// </summary>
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
		/// A SingleUseVG can be bought repeatedly; its item id equals the market product id passed
		/// to PurchaseWithMarket.
		/// </summary>
		public static VirtualGood fortyKGood = new SingleUseVG(
			"40k Cash", 											// name
			"Buy 40.000 ingame Cash", // description
			"40k_cash_id_am",										// identifying item_id
			new PurchaseWithMarket("40k_cash_id_am", 1.99)			// purchase method is with real money through Amazon
		);
	
		public static VirtualGood eightyKGood = new SingleUseVG(
			"80k Cash", 											// name
			"Buy 80.000 ingame Cash", // description
			"80k_cash_id_am",										// identifying item_id
			new PurchaseWithMarket("80k_cash_id_am", 1.99)			// purchase method is with real money through Amazon
		);
	
	public static VirtualGood threeHunKGood = new SingleUseVG(
			"300k Cash", 											// name
			"Buy 300.000 ingame Cash", // description
			"300k_cash_id_am",										// identifying item_id
			new PurchaseWithMarket("300k_cash_id_am", 1.99)			// purchase method is with real money through Amazon
		);

	public static VirtualGood sixFiftyKGood = new SingleUseVG(
			"650k Cash", 											// name
			"Buy 650.000 ingame Cash", // description
			"650k_cash_id_am",										// identifying item_id
			new PurchaseWithMarket("650k_cash_id_am", 1.99)			// purchase method is with real money through Amazon
		);
	
	/// <summary>
	/// A LifetimeVG is bought once and kept; the _am suffix keeps these ids apart from the Google
	/// Play set.
	/// </summary>
	public static VirtualGood DOUBLE_CR = new LifetimeVG(
			"2 x Cash",
			"Get double ingame cash for every run", // description
			"double_cash_id_am", 									// identifying item_id
			new PurchaseWithMarket("double_cash_id_am", 4.99)	 	// purchase method is with real money through Amazon
		);

}
