/*
 * Exercises the cash store, the refund event and the free-cash rewards through the game manager,
 * with store payment, ad availability and sign-in all set by the test. Until
 * StoreInventory.SetPaid(true), purchases leave the balance and the DoubleCR key unchanged and
 * keep the store screen open. Paid purchases close the screen and report through
 * SingleConfirmScreenText. The social-page rewards are paid after a delay and only once per save
 * folder.
 */
using Heyzap;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void UnpaidPurchasesGiveNothingAndPaidOnesPayOnce()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		gm.currencyScreenEnable();
		Assert.True(gm.currencyScreen.enabled);
		Assert.Equal("$1.99", gm.sixFiftyHundrentKCostText.text);

		gm.Buy40KCash();
		gm.Buy650KCash();
		gm.DoubleCR();
		Assert.Equal(5201314, gameManagerSingleton.currency);
		Assert.False(GamePlayerPrefs.HasKey("DoubleCR"));
		Assert.True(gm.currencyScreen.enabled);
		Assert.False(gm.freePurchaces);

		StoreInventory.SetPaid(true);
		gm.Buy80KCash();
		// The store's success path closes the currency screen.
		Assert.Equal(5201314 + 80000, gameManagerSingleton.currency);
		Assert.False(gm.currencyScreen.enabled);
		Assert.Equal("80.000 Cash have been added to your balance", gameManagerSingleton.SingleConfirmScreenText);
		gm.Buy300KCash();
		// 80000 + 300000 = 380000 added in all.
		Assert.Equal(5201314 + 380000, gameManagerSingleton.currency);

		gm.DoubleCR();
		Assert.True(GamePlayerPrefs.HasKey("DoubleCR"));
		Assert.False(gm.doubleCRButton.interactable);
		Assert.True(gm.hasDoubleCR.enabled);
		gm.DoubleCR();
		// A second purchase leaves the item balance at 1.
		Assert.Equal(1, StoreInventory.GetItemBalance("double_cash_id"));

		GamePlayerPrefs.DeleteKey("DoubleCR");
		// With the item still held by the store, restoring brings back the deleted local key.
		gm.RestoreFromStore();
		Assert.True(GamePlayerPrefs.HasKey("DoubleCR"));

		// A refund removes the key, the item and the multiplier, and enables the button again.
		StoreEvents.RaiseMarketRefund(CafeRacerAssets.DOUBLE_CR);
		Assert.False(GamePlayerPrefs.HasKey("DoubleCR"));
		Assert.True(gm.doubleCRButton.interactable);
		Assert.Equal(0, StoreInventory.GetItemBalance("double_cash_id"));
		Assert.Equal("2 x Cash Multiplier has been disabled", gameManagerSingleton.SingleConfirmScreenText);
	}

	[Fact]
	public void TheStoreNeedsSignIn()
	{
		TestHost.Fresh();
		PlayFab.PlayFabClientAPI.Reachable = false;
		gameManagerSingleton gm = TestHost.Boot();
		gm.SingleConfirmDisable();
		gm.currencyScreenEnable();
		// Without sign-in the store screen stays closed and a prompt explains why.
		Assert.False(gm.currencyScreen.enabled);
		Assert.StartsWith("Store connection unavailable", gameManagerSingleton.SingleConfirmScreenText);
	}

	[Fact]
	public void AWatchedVideoAndEachSocialPagePayOnce()
	{
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = TestHost.StartGame(dir);
		gm.SingleConfirmDisable();
		gm.FreeCurrencyScreenEnable();
		Assert.True(gm.freeCurrencyScreen.enabled);
		Assert.True(HZIncentivizedAd.IsAvailable());
		gm.WatchVideo();
		// One frame lets the video reward arrive.
		Host.Frame();
		Assert.Equal(5201314 + 500, gameManagerSingleton.currency);
		Assert.Equal("500 Cash have been added to your balance", gameManagerSingleton.SingleConfirmScreenText);

		// The button is disabled at once, but the 1000 reward only lands between 2 and 2.6 seconds
		// later.
		gm.Facebook();
		Assert.Contains("https://www.facebook.com/examplegame", Host.OpenedUrls);
		Assert.False(gm.facebookButton.interactable);
		Host.Run(2f);
		Assert.Equal(5201314 + 500, gameManagerSingleton.currency);
		Host.Run(0.6f);
		Assert.Equal(5201314 + 1500, gameManagerSingleton.currency);
		gm.Twitter();
		Host.Run(2.6f);
		Assert.Equal(5201314 + 2500, gameManagerSingleton.currency);
		Assert.StartsWith("Thank you for following", gameManagerSingleton.SingleConfirmScreenText);
		gm.FreeCurrencyScreenDisable();
		Assert.False(gm.freeCurrencyScreen.enabled);

		// Restarting on the same folder keeps both social buttons disabled, so neither page can
		// pay twice.
		gm = TestHost.StartGame(dir);
		Assert.False(gm.facebookButton.interactable);
		Assert.False(gm.twitterButton.interactable);
	}
}
