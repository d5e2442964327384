/*
 * Drives the showroom through its menu buttons and the game manager's confirm prompts, and checks
 * browsing, buying, selling, the odometer and track unlocks against saved state. Each test starts
 * through TestHost, either on a new save folder or on one it passes in. ToShowroom closes the
 * welcome prompt first, so any later prompt comes from the showroom. Prompts are answered by
 * calling Confirmed directly, so balances are read straight after without running frames.
 */
using UnityEngine;
using Xunit;

public class ShowroomTests
{
	/// <summary>
	/// Treats the spawner's first child as the bike on display.
	/// </summary>
	static motoStatsScript ShownBike() { return GameObject.Find("motoSpawner").transform.GetChild(0).GetComponent<motoStatsScript>(); }

	/// <summary>
	/// With null, the game starts on a new save folder; with a folder, it restarts on that folder
	/// so earlier purchases remain.
	/// </summary>
	static gameManagerSingleton ToShowroom(string dir = null)
	{
		gameManagerSingleton gm = TestHost.StartGame(dir);
		// Closes the first-start welcome prompt so it does not stand in front of the showroom's
		// prompts.
		gm.SingleConfirmDisable();
		TestHost.Load("ShowRoom");
		return gm;
	}

	[Fact]
	public void BrowsingWrapsAndBuyingOwnsTheBikeOnce()
	{
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = ToShowroom(dir);
		// A new save shows Moto Scrambler. One step back gives Moto Racer, so two steps forward
		// pass Scrambler and land on Moto Roadster.
		Assert.Equal("Moto Scrambler", TestHost.Text("nameAndModel").text);
		TestHost.Press("ShowRoomMenu", "PreviousMotorcycle");
		// Runs a few frames so the labels are refreshed before they are read.
		Host.Run(0.1f);
		Assert.Equal("Moto Racer", TestHost.Text("nameAndModel").text);
		TestHost.Press("ShowRoomMenu", "NextMotorcycle");
		TestHost.Press("ShowRoomMenu", "NextMotorcycle");
		Host.Run(0.1f);
		Assert.Equal("Moto Roadster", TestHost.Text("nameAndModel").text);
		Assert.Equal("15.0", TestHost.Text("runInValue").text);

		TestHost.Press("ShowRoomMenu", "SelectMotorcycle");
		Host.Run(0.2f);
		Assert.True(gm.confirmScreen.enabled);
		Assert.Equal("Do you want to buy this motorcycle for 6,000 Cash?", gm.confirmText.text);
		gm.Confirmed();
		// The second Confirmed finds no open purchase, so the balance falls by 6000 only once.
		gm.Confirmed();
		Assert.Equal(5201314 - 6000, gameManagerSingleton.currency);
		Assert.True(ShownBike().motoOwned);

		// Select on an owned bike skips the prompt and opens track selection in place of the
		// showroom menu.
		TestHost.Press("ShowRoomMenu", "SelectMotorcycle");
		Host.Run(0.2f);
		Assert.True(GameObject.Find("TrackSelection").activeSelf);
		Assert.False(GameObject.Find("ShowRoomMenu") != null);

		// Restarting on the same folder shows that the bike, its ownership and the balance were
		// stored, not just held in memory.
		ToShowroom(dir);
		Assert.Equal("Moto Roadster", TestHost.Text("nameAndModel").text);
		Assert.True(ShownBike().motoOwned);
		Assert.Equal(5201314 - 6000, gameManagerSingleton.currency);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShortCashBuysNothingAndSellingPaysThePriceBack()
	{
		gameManagerSingleton gm = ToShowroom();
		// Leaves exactly 1000 cash.
		gm.CurrencyTake(gameManagerSingleton.currency - 1000);
		TestHost.Press("ShowRoomMenu", "BuyThisMotorcycle");
		gm.Confirmed();
		Assert.Equal(1000, gameManagerSingleton.currency);
		Assert.False(ShownBike().motoOwned);
		// 1000 cash against this bike's price of 2500 leaves 1500 to find.
		Assert.Equal("You need an extra 1,500 Cash to buy this motorcycle. \n \n Do you want to buy some cash now?", gm.confirmText.text);
		Assert.True(gm.confirmScreen.enabled);
		gm.Confirmed();
		Assert.True(gm.currencyScreen.enabled);
		gm.currencyScreenDisable();

		// 1000 + 2000 = 3000 covers the 2500 price, leaving 500.
		gm.CurrencyGive(2000);
		TestHost.Press("ShowRoomMenu", "BuyThisMotorcycle");
		gm.Confirmed();
		Assert.Equal(500, gameManagerSingleton.currency);
		TestHost.Press("ShowRoomMenu", "SellThisMotorcycle");
		// Selling refunds the full price, so 500 + 2500 = 3000. A second sell of the now unowned
		// bike pays nothing.
		Assert.Equal(3000, gameManagerSingleton.currency);
		Assert.False(ShownBike().motoOwned);
		TestHost.Press("ShowRoomMenu", "SellThisMotorcycle");
		Assert.Equal(3000, gameManagerSingleton.currency);
	}

	[Fact]
	public void RiddenDistanceAddsUpAndUnlocksWheeliesAfterTheRunIn()
	{
		ToShowroom();
		motoStatsScript bike = ShownBike();
		bike.SaveDistance(10f);
		bike.SaveDistance(10f);
		Assert.False(bike.wheeliesUnlocked);
		Host.Run(0.1f);
		// The odometer reads 10.0, not 20.0, so the second save in the same scene load added
		// nothing.
		Assert.Equal("00010.0", TestHost.Text("odometerValue").text);

		TestHost.Load("ShowRoom");
		// After a reload, 5.5 more is added, giving 15.5, and wheelies unlock because the total is
		// now past the run-in.
		ShownBike().SaveDistance(5.5f);
		Assert.True(ShownBike().wheeliesUnlocked);
		TestHost.Load("ShowRoom");
		Assert.Equal(15.5f, ShownBike().kmRiden);
		Assert.True(ShownBike().wheeliesUnlocked);
	}

	[Fact]
	public void TracksAreBoughtOnceAndShortCashIsRefused()
	{
		gameManagerSingleton gm = ToShowroom();
		gm.OpenTrackSelection();
		var tracks = GameObject.Find("TrackSelection").GetComponent<trackSelect>();
		tracks.StartTrack("Desert");
		Assert.Equal("Do you want to unlock this track for 7,500 Cash?", gm.confirmText.text);
		gm.Confirmed();
		Assert.Equal(5201314 - 7500, gameManagerSingleton.currency);
		Assert.Equal(1, GamePlayerPrefs.GetInt("DesertTrackOwned", 0));

		// Leaves 1000 against City's price of 15000, so the prompt asks for 14000 more.
		gm.CurrencyTake(gameManagerSingleton.currency - 1000);
		tracks.UnlockTrack("City");
		gm.Confirmed();
		Assert.Equal(1000, gameManagerSingleton.currency);
		Assert.False(GamePlayerPrefs.HasKey("CityTrackOwned"));
		Assert.StartsWith("You need an extra 14,000 Cash", gm.confirmText.text);
		Assert.True(gm.confirmScreen.enabled);

		// Desert is owned now, so starting it loads the level after the fade instead of prompting.
		tracks.StartTrack("Desert");
		Host.Run(1.5f);
		Assert.Equal("Desert", Application.loadedLevelName);
		Assert.True(gm.gameLevel);
	}
}
