using System.IO;
using System.Linq;
using PlayFab;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class AfterRideTests
{
	/// <summary>
	/// Returns the input script on the bike's control object in whichever scene is loaded; it is
	/// called here after the delivery track has started.
	/// </summary>
	static MotorycleInputScript Bike() { return GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>(); }

	/// <summary>An Endless run on the Canyon from track selection, ended by a crash and a
	/// declined revive.</summary>
	static MotorycleInputScript EndlessRunToHospital(gameManagerSingleton gm)
	{
		var (bike, gui) = CrashTests.EndlessCrash(gm);
		// After the revive is declined, the helper waits up to three seconds for the Hospital
		// scene, then runs one more frame so callers find its objects started.
		gui.SkipResumeWithVideo();
		TestHost.RunUntil(() => Application.loadedLevelName == "Hospital", 3f);
		Host.Frame();
		return bike;
	}

	[Fact]
	public void TheHospitalTalliesTheRunPaysItOnceAndLetsThePlayerLeave()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		MotorycleInputScript bike = EndlessRunToHospital(gm);
		int cash = gameManagerSingleton.currency;
		var board = GameObject.Find("Leaderboard").GetComponent<Leaderboard>();
		var menu = GameObject.Find("HospitalMenu").GetComponent<HospitalScript>();
		var patient = GameObject.Find("Patient").GetComponent<HospitalPatientScript>();
		// The patient's damage must equal the leaderboard's broken hands plus broken legs. The
		// left-leg x-ray blend shape, index 2, is fully on at 100 or off at 0, together with the
		// leg support.
		Assert.Equal(patient.crashDamageResult, board.brokenHands + board.brokenLegs);
		var xray = patient.GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(patient.leftLeg ? 100f : 0f, xray.GetBlendShapeWeight(2));
		Assert.Equal(patient.leftLeg, patient.leftLegSupport.activeSelf);
		// Buttons start disabled while the run is tallied; the test waits up to six seconds for
		// them before reading the credits shown.
		Assert.True(menu.buttonsDisabled);
		Assert.Equal(1, gm.timesPlayed);
		Assert.Equal(bike.distanceRiden.ToString("0.00 Km"), TestHost.Text("distanceActualText").text);

		TestHost.RunUntil(() => !menu.buttonsDisabled, 6f);
		int credits = int.Parse(TestHost.Text("totalCredits").text);
		Assert.True(credits > 0);
		// Currency must rise by exactly the credits shown, and running three more seconds below
		// must not pay them a second time.
		Assert.Equal(cash + credits, gameManagerSingleton.currency);
		Host.Frame();
		Assert.True(board.distanceRecord.enabled);
		Host.Run(3f);
		Assert.Equal(cash + credits, gameManagerSingleton.currency);
		var gui = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();
		// Escape opens the pause menu and a second Escape closes it; no error may have been logged
		// up to here.
		TestHost.Key(KeyCode.Escape);
		Assert.True(gui.pauseMenu.enabled);
		TestHost.Key(KeyCode.Escape);
		Assert.False(gui.pauseMenu.enabled);
		Assert.Empty(Host.Errors);

		// Sharing must write the run photo under the save folder; only the file's existence is
		// checked.
		board.ShareRunResults();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Cafe Racer Photos", "CafeRacerRun.jpg")));
		// Restarting from the Hospital returns to the track in Endless mode, and ending that run
		// from the GUI goes back to the Hospital.
		menu.restartLevel();
		TestHost.RunUntil(() => Application.loadedLevelName == "CanyonPass", 3f);
		Assert.Equal("Endless", gm.gameMode);
		Host.Run(1f);
		TestHost.Press("Game GUI", "EndRun");
		TestHost.RunUntil(() => Application.loadedLevelName == "Hospital", 3f);
		Assert.Equal("Park Cafe", TestHost.Text("roomTitle").text);
		GameObject.Find("HospitalMenu").GetComponent<HospitalScript>().MainMenu();
		TestHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 5f);
		// Loading the Hospital directly, with no ride before it, must still let the player pause
		// and leave for the main menu within a second.
		TestHost.Load("Hospital");
		TestHost.Key(KeyCode.Escape);
		TestHost.Press("Game GUI", "MainMenu");
		TestHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 1f);
	}

	[Theory]
	[InlineData(0, 504)]
	[InlineData(1, 756)]
	[InlineData(2, 1008)]
	public void CreditsArePerStatTimesDifficultyTrackAndCashMultiplier(int difficulty, int expected)
	{
		// Dividing each expected total by the 2.4 shown gives 210, 315 and 420, so the same stats
		// pay 1, 1.5 and 2 times as much at difficulties 0, 1 and 2. The x2.4 matches the 1.2
		// track multiplier times 2 with DoubleCR set.
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SetDifficultyLevel(difficulty);
		gm.gameMode = "Endless";
		gm.trackCashMultiplier = 1.2f;
		// The run's stats are in prefs before the Hospital loads, with no ride before it.
		GamePlayerPrefs.SetInt("DoubleCR", 1);
		GamePlayerPrefs.SetFloat("DistanceRiden", 1.5f);
		GamePlayerPrefs.SetFloat("TimeRiden", 60f);
		GamePlayerPrefs.SetInt("Overtakes", 4);
		TestHost.Load("Hospital");
		Assert.Equal(expected.ToString(), TestHost.Text("totalCredits").text);
		Assert.Equal("x2.4", TestHost.Text("DoubleCRText").text);
	}

	[Fact]
	public void ADeliveryStoppedInTheBoxPaysTheRewardInTheShowroomAndRaisesTheStreak()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		// The delivery mission loads CountryPlains in Mission mode with a mileage of 3, and flags
		// the bike for delivery.
		TestHost.Press("StartMenu", "DeliveryMissionLoad");
		Host.Run(0.5f);
		Assert.Equal("CountryPlains", Application.loadedLevelName);
		Assert.Equal("Mission", gm.gameMode);
		Assert.Equal(3f, gm.deliveryMileage);
		MotorycleInputScript bike = Bike();
		Assert.True(bike.deliveryMission);
		// With the accelerator held, the test waits up to 150 seconds for the road to start the
		// delivery; by then more than the mileage of 3 must have been ridden.
		TestHost.Press("Game GUI", "AcceleratorPress");
		HighwayPathManager road = HighwayPathManager.Instance;
		TestHost.RunUntil(() => road.deliveryinitiated, 150f);
		Assert.True(bike.distanceRiden > 3f);
		float box = GameObject.Find("DeliveryBox").transform.position.z;
		// The bike rides on until it is within 40 units of the delivery box along z, then brakes
		// so the mission can complete.
		TestHost.RunUntil(() => bike.transform.position.z > box - 40f, 30f);
		TestHost.Press("Game GUI", "AcceleratorRelease");
		TestHost.Press("Game GUI", "BrakePress");
		TestHost.RunUntil(() => gm.missionCompleted, 10f);
		Assert.Equal("Bike \nDelivered", TestHost.Text("missionText").text);
		// Cash is read before the move to the ShowRoom. There, after a frame, 400 must have been
		// added, with the thank-you message shown and a streak of 1 stored.
		int cash = gameManagerSingleton.currency;
		TestHost.RunUntil(() => Application.loadedLevelName == "ShowRoom", 5f);
		Host.Frame();
		Assert.Equal(cash + 400, gameManagerSingleton.currency);
		Assert.StartsWith("Thanks for helping out!", gameManagerSingleton.SingleConfirmScreenText);
		Assert.Equal(1, GamePlayerPrefs.GetInt("MissionsInARow", 0));
	}

	[Fact]
	public void AMissionStreakCapsTheRewardDistanceAndBike()
	{
		// Two starts share one fresh folder. The streak of 30 is written between them, and the
		// second start must give reward 1000, distance 15 and bike 4.
		string dir = TestHost.Fresh();
		TestHost.StartGame(dir);
		GamePlayerPrefs.SetInt("MissionsInARow", 30);
		gameManagerSingleton gm = TestHost.StartGame(dir);
		Assert.Equal(1000, gm.missionReward);
		Assert.Equal(15f, gm.deliveryMileage);
		Assert.Equal(4, gm.missionBike);
	}

	[Fact]
	public void ARecordedRunIsSavedAndAGhostRidesItBack()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		// The track starts with no ghost. Riding until the recorder finishes must store 200
		// entries under ReplayTest, and the second value of entry r150, read as z, must be past
		// 500.
		TestHost.Press("StartMenu", "CountryThreeFR");
		Host.Run(0.5f);
		Assert.False(GameObject.Find("ReplayGhost") != null);
		TestHost.Press("Game GUI", "AcceleratorPress");
		var recorder = GameObject.Find("MotorcycleControlPrefab").GetComponent<ReplayController>();
		TestHost.RunUntil(() => recorder.finished, 45f);
		Host.Frame();
		JSONNode run = JSON.Parse(PlayFabClientAPI.PlayerData(gm.playfabPlayerId)["ReplayTest"]);
		Assert.Equal(200, run.Count);
		float recordedZ = run["r150"][1];
		Assert.True(recordedZ > 500f);

		// With recording off, a restart brings up a ghost. After 10 seconds it must be past z 50
		// at height 0.5, to three decimals, and it must keep moving forward over the next 5
		// seconds.
		gm.replayRunRecord = false;
		TestHost.Press("Game GUI", "restartLevel");
		TestHost.RunUntil(() => GameObject.Find("ReplayGhost") != null, 5f);
		Transform ghost = GameObject.Find("ReplayGhost").transform;
		Host.Run(10f);
		float z = ghost.position.z;
		Assert.True(z > 50f);
		Assert.Equal(0.5f, ghost.position.y, 3);
		Host.Run(5f);
		Assert.True(ghost.position.z > z);

		// A run recorded in fixed steps is saved whole too
		gm.replayRunRecord = true;
		TestHost.Press("Game GUI", "restartLevel");
		TestHost.RunUntil(() => GameObject.Find("ReplayGhost") == null, 5f);
		recorder = GameObject.Find("MotorcycleControlPrefab").GetComponent<ReplayController>();
		// This recording ends on timeOut, with rayWinterlich turned off first, and its stored run
		// has 199 entries.
		recorder.rayWinterlich = false;
		Host.Run(0.2f);
		TestHost.Press("Game GUI", "AcceleratorPress");
		TestHost.RunUntil(() => recorder.timeOut, 25f);
		Host.Frame();
		Assert.Equal(199, JSON.Parse(PlayFabClientAPI.PlayerData(gm.playfabPlayerId)["ReplayTest"]).Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AllowedRecordingRunsDuringARideAndTheResultsShareIt()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		// Recording is allowed through the options toggle before the run, so Everyplay must be
		// recording or paused when the Hospital is reached.
		gm.OptionsScreenEnable();
		gm.allowRec.isOn = true;
		gm.OptionsScreenDisable();
		EndlessRunToHospital(gm);
		Assert.True(Everyplay.IsRecording() || Everyplay.IsPaused());
		var board = GameObject.Find("Leaderboard").GetComponent<Leaderboard>();
		// Once the share button shows, recording has stopped, and sharing opens the modal once.
		TestHost.RunUntil(() => board.everyPlayShare.activeSelf, 8f);
		Assert.False(Everyplay.IsRecording());
		board.EveryPlayShare();
		Assert.Equal(1, Everyplay.SharingModalShown);

		// Starting and stopping by hand toggles IsRecording, and the stop opens the sharing modal
		// a second time.
		gm.EVStart();
		Assert.True(Everyplay.IsRecording());
		gm.EVStop();
		Assert.False(Everyplay.IsRecording());
		Assert.Equal(2, Everyplay.SharingModalShown);
	}
}
