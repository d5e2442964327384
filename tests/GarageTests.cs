/*
 * xUnit tests of the garage reached from the ShowRoom: tuning stages and their prices, the cash
 * check and stage cap, and custom parts that must survive a restart. ToGarage starts the game,
 * presses a ShowRoom handler and waits for the Garage scene. Bike looks up the stats script of the
 * first child under motoSpawner on each call, so it sees the bike currently in the scene.
 * Assertions compare shown texts, currency, per-bike upgrade prefs and the bike's computed stats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests
{
	static motoStatsScript Bike() { return GameObject.Find("motoSpawner").transform.GetChild(0).GetComponent<motoStatsScript>(); }

	/// <summary>
	/// dir goes to StartGame; the test that restarts on the same save passes one from
	/// TestHost.Fresh, the others leave it null.
	/// </summary>
	static gameManagerSingleton ToGarage(string handler, string dir = null)
	{
		gameManagerSingleton gm = TestHost.StartGame(dir);
		gm.SingleConfirmDisable();
		TestHost.Load("ShowRoom");
		TestHost.Press("ShowRoomMenu", handler);
		TestHost.RunUntil(() => Application.loadedLevelName == "Garage");
		// A short run after the scene switch lets the garage set up before the test reads it.
		Host.Run(0.2f);
		return gm;
	}

	[Fact]
	public void TuningStagesRaiseTheStatAndResetLowersIt()
	{
		gameManagerSingleton gm = ToGarage("Tune");
		var text = TestHost.Text("upgradeCostValueText");
		float stock = Bike().motoFinalAcceleration;
		// Scrambler: stat sum 160, so the first stage costs 250 + 160 x 3 x 1
		Assert.Equal("Stock", TestHost.Text("upgradeStageText").text);
		Assert.Equal("730 Cash", text.text);

		TestHost.Press("TuningCanvas", "UpgradeSelectedCategory");
		Assert.Equal(5201314 - 730, gameManagerSingleton.currency);
		Assert.Equal("Stage 1", TestHost.Text("upgradeStageText").text);
		// Each stage adds 160 x 3 = 480 to the price, so the stages cost 730, 1,210, 1,690, 2,170
		// and 2,650.
		Assert.Equal("1,210 Cash", text.text);
		// The key starts with the spawned bike's object name, which includes (Clone).
		Assert.Equal(1, GamePlayerPrefs.GetInt("Scrambler(Clone)SpeedUpgrade", 0));
		Assert.True(Bike().motoFinalAcceleration > stock);

		// Reset returns the stage and the stat to stock but refunds none of the 730 spent.
		TestHost.Press("TuningCanvas", "ResetSelectedStats");
		Assert.Equal("Stock", TestHost.Text("upgradeStageText").text);
		Assert.Equal(stock, Bike().motoFinalAcceleration);
		Assert.Equal(5201314 - 730, gameManagerSingleton.currency);
	}

	[Fact]
	public void AnUpgradeNeedsMoreCashThanItsPriceAndStopsAtStageFive()
	{
		gameManagerSingleton gm = ToGarage("Tune");
		TestHost.Press("TuningCanvas", "categorySelectBrakes");
		// Taking all but 730 leaves exactly the price. The upgrade is refused, so cash must exceed
		// the price, and the message reports an extra 0.
		gm.CurrencyTake(gameManagerSingleton.currency - 730);
		TestHost.Press("TuningCanvas", "UpgradeSelectedCategory");
		Assert.Equal(730, gameManagerSingleton.currency);
		Assert.Equal("You need an extra 0 cash for this upgrade", gameManagerSingleton.SingleConfirmScreenText);

		gm.CurrencyGive(100000);
		// Six presses with plenty of cash stop at Stage 5 and the sixth charges nothing, so
		// 100,730 falls by only the five prices, 8,450 in all.
		for (int i = 0; i < 6; i++) TestHost.Press("TuningCanvas", "UpgradeSelectedCategory");
		Assert.Equal("Stage 5", TestHost.Text("upgradeStageText").text);
		Assert.Equal("Maxed Out", TestHost.Text("upgradeCostValueText").text);
		Assert.Equal(5, GamePlayerPrefs.GetInt("Scrambler(Clone)BrakesUpgrade", 0));
		Assert.Equal(100730 - (730 + 1210 + 1690 + 2170 + 2650), gameManagerSingleton.currency);
	}

	[Fact]
	public void ABoughtPartIsFittedAndStaysAfterARestart()
	{
		// The fresh folder is reused by the restart at the end to check that the bought part is
		// kept.
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = ToGarage("Customize", dir);
		Assert.True(gm.garageTuning == false);
		// Choosing the exhaust switches to the exhaust camera, with the left arrow disabled at the
		// stock part; CameraToggle flips between the exhaust and customize cameras.
		TestHost.Press("PartsCanvas", "CategorySelect", "Exhaust");
		Host.Frame();
		Assert.Equal("EXHAUST", TestHost.Text("upgradeCategoryText").text);
		Assert.Equal("Stock", TestHost.Text("upgradeStageText").text);
		var upgrader = GameObject.Find("PartsCanvas").GetComponent<upgraderScript>();
		Assert.Same(upgrader.exhaustCamera, upgrader.activeCamera);
		Assert.False(upgrader.leftCustomizeArrow.GetComponent<UnityEngine.UI.Button>().interactable);
		upgrader.CameraToggle();
		Assert.Same(upgrader.customizeCamera, upgrader.activeCamera);
		upgrader.CameraToggle();
		Assert.True(upgrader.exhaustCamera.activeSelf && !upgrader.customizeCamera.activeSelf);
		// Stepping to the next part previews it on the bike before purchase: the Sport exhaust is
		// already active at 400 cash.
		TestHost.Press("PartsCanvas", "NextCustomPart");
		Host.Frame();
		Assert.Equal("Speedline Sport Exhaust (Stage 1)", TestHost.Text("upgradeStageText").text);
		Assert.Equal("400 Cash", TestHost.Text("upgradeCostValueText").text);
		Assert.True(Bike().transform.Find("Parts/Exhaust/Exhaust Sport").gameObject.activeSelf);
		float stock = Bike().motoFinalTopSpeed;

		// Buying charges 400 once and raises top speed, and a second buy of the fitted part costs
		// nothing. The next part is the last, so the right arrow turns off.
		TestHost.Press("PartsCanvas", "BuySelectedPart");
		Host.Frame();
		Assert.Equal(5201314 - 400, gameManagerSingleton.currency);
		Assert.Equal("Fitted", TestHost.Text("upgradeCostValueText").text);
		Assert.True(Bike().motoFinalTopSpeed > stock);
		TestHost.Press("PartsCanvas", "BuySelectedPart");
		Assert.Equal(5201314 - 400, gameManagerSingleton.currency);
		TestHost.Press("PartsCanvas", "NextCustomPart");
		Host.Frame();
		Assert.False(upgrader.rightCustomizeArrow.GetComponent<UnityEngine.UI.Button>().interactable);
		TestHost.Press("PartsCanvas", "PreviousCustomPart");

		// The mirror's x is compared against its stored original; fitting the next handlebar moves
		// it by 0.4.
		Transform mirror = Bike().transform.Find("Parts/Mirrors/Stock Mirrors");
		float bareX = mirror.GetComponent<MirrorScript>().originalMirrorPos.x;
		TestHost.Press("PartsCanvas", "CategorySelect", "HandleBars");
		TestHost.Press("PartsCanvas", "NextCustomPart");
		TestHost.Press("PartsCanvas", "BuySelectedPart");
		Assert.Equal(bareX + 0.4f, mirror.localPosition.x, 3);

		// The first Escape returns the parts canvas to its main menu and the second leaves for the
		// ShowRoom. There the bought Sport exhaust is on the bike, and the Race one, only
		// previewed, is absent.
		TestHost.Key(KeyCode.Escape);
		Assert.True(GameObject.Find("PartsCanvas").GetComponent<customizerMenuSelectScript>().mainMenu);
		TestHost.Key(KeyCode.Escape);
		TestHost.RunUntil(() => Application.loadedLevelName == "ShowRoom");
		Host.Run(0.1f);
		Assert.True(Bike().transform.Find("Parts/Exhaust/Exhaust Sport").gameObject.activeSelf);
		Assert.Null(Bike().transform.Find("Parts/Exhaust/Exhaust Race"));

		// A new start on the same folder must load part 1 into slot 3 of motoParts and show the
		// Sport exhaust again.
		TestHost.StartGame(dir);
		TestHost.Load("ShowRoom");
		Assert.Equal(1, Bike().motoParts[3]);
		Assert.True(Bike().transform.Find("Parts/Exhaust/Exhaust Sport").gameObject.activeSelf);
	}
}
