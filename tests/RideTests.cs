using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

public class RideTests
{
	static MotorycleInputScript Bike() { return GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>(); }

	internal static gameManagerSingleton Ride(string track, string dir = null)
	{
		gameManagerSingleton gm = TestHost.StartGame(dir);
		gm.SingleConfirmDisable();
		TestHost.Press("StartMenu", track);
		Host.Run(0.5f);
		return gm;
	}

	/// <summary>Back to the main menu and onto a track again, with the game's options as they stand.</summary>
	internal static void RideAgain(string track)
	{
		TestHost.Load("MainMenu");
		TestHost.Press("StartMenu", track);
		Host.Run(0.5f);
	}

	[Fact]
	public void ThrottleBrakeAndPauseDriveTheBikeAndLeavingSavesTheDistance()
	{
		gameManagerSingleton gm = Ride("CanyonTwoWayFR");
		Assert.Equal("CanyonPass", Application.loadedLevelName);
		Assert.True(gm.gameLevel);
		TestHost.Press("MotorcycleControlPrefab", "AcceleratorPress");
		Host.Run(12f);
		MotorycleInputScript bike = Bike();
		float speed = bike.speed;
		Assert.InRange(speed * 3.6f, 80f, 130f);
		Assert.True(bike.currentGear >= 3);
		Assert.True(bike.currentRevs > bike.minRevs);
		Assert.Equal(Mathf.Round(speed * 3.6f) + "Km/h", TestHost.Text("speedText").text);
		Assert.Equal("Free Ride", TestHost.Text("scoreText").text);
		Assert.True(bike.distanceRiden > 0.1f);

		TestHost.Press("MotorcycleControlPrefab", "AcceleratorRelease");
		TestHost.Press("MotorcycleControlPrefab", "BrakePress");
		Host.Run(2f);
		Assert.True(bike.speed < speed - 5f);

		TestHost.Key(KeyCode.Escape);
		var gui = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();
		Assert.True(gui.pauseMenu.enabled);
		Assert.Equal(0f, Time.timeScale);
		float z = bike.transform.position.z;
		Host.Run(1f);
		Assert.Equal(z, bike.transform.position.z);
		TestHost.Key(KeyCode.Escape);
		Assert.False(gui.pauseMenu.enabled);
		Assert.Equal(1f, Time.timeScale);

		float ridden = bike.distanceRiden;
		gui.MainMenu();
		Host.Run(0.2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(gm.gameLevel);
		Assert.InRange(GamePlayerPrefs.GetFloat("TotalDistance", 0f), ridden - 0.01f, ridden + 0.01f);
		Assert.True(GamePlayerPrefs.GetFloat("Scrambler(Clone)_KmRiden", 0f) > 0.1f);
	}

	[Fact]
	public void RoadPiecesAreLaidAheadAndPooledBehindWithTrafficInTheTracksLanes()
	{
		Ride("CanyonTwoWayFR");
		HighwayPathManager road = HighwayPathManager.Instance;
		Assert.Equal(1, road.lanesEachWay);
		var tiles = Host.Objects().Where(o => o.activeSelf && o.GetComponent<HighwayPathScript>() != null).ToList();
		Assert.Equal(4, tiles.Count);
		Assert.Equal(new[] { 0f, 300f, 600f, 900f }, tiles.Select(t => t.transform.position.z).OrderBy(z => z));
		var cars = Host.Objects().Where(o => o.activeSelf && o.GetComponent<carControlScript>() != null).Select(o => o.GetComponent<carControlScript>()).ToList();
		Assert.Contains(cars, c => c.rightWay);
		Assert.Contains(cars, c => !c.rightWay);
		Assert.All(cars, c => Assert.True(c.rightWay ? c.transform.position.x > 0 : c.transform.position.x < 0));
		Host.Run(0.5f);
		Vector3 rider = GameObject.Find("MotorcycleControlPrefab").transform.position;
		carControlScript car = cars.Where(c => c.isActiveAndEnabled).OrderBy(c => (c.transform.position - rider).sqrMagnitude).First();
		Transform axle = car.transform.Find("Visual/ActiveWheels/Axle");
		Quaternion turned = axle.localRotation;
		Host.Run(0.2f);
		Assert.True(Quaternion.Angle(turned, axle.localRotation) > 1f);
		Assert.Equal(car.rend.material.color, car.transform.Find("Visual/Body/Mesh/Trim").GetComponent<MeshRenderer>().material.color);

		// A car keeps braking for the car ahead in its way while an oncoming one has come and gone
		carControlScript follower = cars.First(c => c.rightWay), leader = cars.First(c => c.rightWay && c.name != follower.name), oncoming = cars.First(c => !c.rightWay);
		GameObject tooClose = follower.transform.Find("TooClose").gameObject;
		tooClose.SendMessage("OnTriggerEnter", leader.GetComponent<Collider>());
		tooClose.SendMessage("OnTriggerEnter", oncoming.GetComponent<Collider>());
		tooClose.SendMessage("OnTriggerExit", oncoming.GetComponent<Collider>());
		tooClose.SendMessage("OnTriggerStay", leader.GetComponent<Collider>());
		Assert.True(follower.isTooClose);

		TestHost.Press("MotorcycleControlPrefab", "AcceleratorPress");
		TestHost.RunUntil(() => road.spawnedTiles == 5, 40f);
		Assert.Null(GameObject.Find("StartTile"));
		Assert.Equal(5, Host.Objects().Count(o => o.activeSelf && o.GetComponent<HighwayPathScript>() != null));
		// The tight road's oncoming cars, respawned ahead too, keep to its one lane
		Assert.All(Host.Objects().Where(o => o.activeSelf && o.GetComponent<carControlScript>() != null && !o.GetComponent<carControlScript>().rightWay), o => Assert.Equal(0f, o.GetComponent<carControlScript>().lane));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OneWayTracksFillThreeLanesWithoutOncomingCars()
	{
		Ride("CountryThreeFR");
		Assert.Equal(3, HighwayPathManager.Instance.lanesEachWay);
		var cars = Host.Objects().Where(o => o.activeSelf && o.GetComponent<carControlScript>() != null).Select(o => o.GetComponent<carControlScript>()).ToList();
		Assert.NotEmpty(cars);
		Assert.All(cars, c => Assert.True(c.rightWay));
		Assert.Equal(new[] { -1f, 0f, 1f }, cars.Select(c => c.lane).Distinct().OrderBy(l => l));
	}

	[Fact]
	public void TimeTrialCountsTimeLeftAndHudFollowsTheUnits()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		gm.ChangeUnitTrype();
		CrashTests.FromTrackSelection(gm, "TimeTrial", "Country", "CountryPlains");
		Assert.Equal("Time Left", TestHost.Text("timeTitleText").text);
		TestHost.Press("Game GUI", "AcceleratorPress");
		Host.Run(5f);
		Assert.EndsWith("Mph", TestHost.Text("speedText").text);
		TestHost.RunUntil(() => Application.loadedLevelName == "Hospital", 95f);
		Assert.True(GamePlayerPrefs.GetFloat("TimeTrialDistance", 0f) > 1f);
		Assert.Equal(GamePlayerPrefs.GetFloat("TimeTrialDistance", 0f), GamePlayerPrefs.GetFloat("Scrambler(Clone)_KmRiden", 0f), 3);
		Host.Frame();
		Assert.Equal("Time Trial", TestHost.Text("roomTitle").text);
		// The bike standing in the hospital runs no second clock and records no ghost over the run
		var menu = GameObject.Find("HospitalMenu").GetComponent<HospitalScript>();
		TestHost.RunUntil(() => !menu.buttonsDisabled, 8f);
		string credits = TestHost.Text("totalCredits").text, ghost = PlayFabClientAPI.PlayerData(gm.playfabPlayerId)["ReplayTest"];
		int cash = gameManagerSingleton.currency;
		Host.Run(100f);
		Assert.Equal((credits, cash, ghost), (TestHost.Text("totalCredits").text, gameManagerSingleton.currency, PlayFabClientAPI.PlayerData(gm.playfabPlayerId)["ReplayTest"]));
	}

	[Fact]
	public void WheeliesOnlyOnceUnlockedAndHornSlideAndTouchControls()
	{
		gameManagerSingleton gm = Ride("CanyonTwoWayFR");
		MotorycleInputScript bike = Bike();
		TestHost.Press("Game GUI", "AcceleratorPress");
		Host.Run(3f);
		Assert.False(bike.WheelieButtonEnabled);
		GameObject.Find("motoSpawner").transform.GetChild(0).GetComponent<motoStatsScript>().SaveDistance(15f);
		gm.SteeringInputButtonText.text = "SLIDE";
		RideAgain("CanyonTwoWayFR");
		bike = Bike();
		TestHost.Press("Game GUI", "AcceleratorPress");
		TestHost.RunUntil(() => bike.WheelieButtonEnabled, 5f);
		Assert.True(GameObject.Find("Wheelie") != null);
		TestHost.Press("Game GUI", "WheeliePress");
		Assert.True(bike.wheelie);
		Assert.Equal(60f, bike.wheelieAngle);

		TestHost.Press("Game GUI", "HornPress");
		Host.Frame();
		Assert.True(bike.hornEffectArea.activeSelf);
		Assert.True(Vector3.Distance(bike.transform.position, bike.hornEffectTransform.position) < 1f);
		TestHost.Press("Game GUI", "HornRelease");
		Assert.False(bike.hornEffectArea.activeSelf);

		var gui = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();
		Assert.True(gui.SlideButtons.activeSelf && !gui.TiltButtons.activeSelf);
		gui.TiltSlider.maxValue = 1f;
		gui.TiltSlider.value = 0.4f;
		Host.Run(0.2f);
		Assert.Equal(0.4f, bike.tiltSliderValue);

		gm.SteeringInputButtonText.text = "TOUCH";
		RideAgain("CanyonTwoWayFR");
		bike = Bike();
		TestHost.Press("Game GUI", "TouchLeftPress");
		Host.Run(0.5f);
		Assert.True(bike.touchLeft);
		Assert.True(bike.touchSliderValue < 0f);

		// A pad's throttle let go during a pause is off after it
		Host.SetJoysticks("Pad");
		gm.SteeringInputButtonText.text = "GAMEPAD";
		RideAgain("CanyonTwoWayFR");
		bike = Bike();
		Host.HoldKey(KeyCode.JoystickButton0);
		Host.Run(2f);
		Assert.True(bike.speed > 5f);
		TestHost.Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Host.ReleaseKey(KeyCode.JoystickButton0);
		Host.Frame();
		TestHost.Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		float paused = bike.speed;
		Host.Run(1f);
		Assert.True(bike.speed < paused);
	}
}

public class CrashTests
{
	static MotorycleInputScript Bike() { return GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>(); }

	[Fact]
	public void HittingAPedestrianEndsTheRunInTheHospitalThroughTheRedFade()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		MotorycleInputScript bike = FromTrackSelection(gm, "Endless", "Country", "CountryPlains");
		TestHost.Press("Game GUI", "AcceleratorPress");
		Host.Run(6f);
		GameObject pedestrian = gm.Npcs.Pop();
		pedestrian.SetActive(true);
		pedestrian.transform.position = bike.transform.position + new Vector3(0, 0, 20);
		TestHost.RunUntil(() => bike.playerCrash, 3f);
		Assert.True(bike.humanFatality);
		Assert.False(pedestrian.GetComponentInChildren<Rigidbody>().isKinematic);
		var gui = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();
		TestHost.RunUntil(() => gui.videoResumeMenu.enabled, 4f);
		gui.SkipResumeWithVideo();
		var red = GameObject.Find("FPSandFadeContainer").GetComponent<FadeScriptRed>();
		TestHost.RunUntil(() => red.enabled, 3f);
		TestHost.RunUntil(() => Application.loadedLevelName == "Hospital", 5f);
	}

	/// <summary>A ride started from track selection in the showroom, in a mode and on a track.</summary>
	internal static MotorycleInputScript FromTrackSelection(gameManagerSingleton gm, string mode, string track, string scene)
	{
		TestHost.Load("ShowRoom");
		gm.OpenTrackSelection();
		var tracks = GameObject.Find("TrackSelection").GetComponent<trackSelect>();
		tracks.ChooseMode(mode);
		tracks.StartTrack(track);
		TestHost.RunUntil(() => Application.loadedLevelName == scene);
		Host.Run(0.5f);
		return Bike();
	}

	/// <summary>An Endless run on the Canyon from track selection, up to the revive offer after
	/// its crash.</summary>
	internal static (MotorycleInputScript, GameGUIScript) EndlessCrash(gameManagerSingleton gm)
	{
		MotorycleInputScript bike = FromTrackSelection(gm, "Endless", "Canyon", "CanyonPass");
		TestHost.Press("Game GUI", "AcceleratorPress");
		Host.Run(6f);
		StopInTheLane(bike);
		var gui = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();
		TestHost.RunUntil(() => gui.videoResumeMenu.enabled, 4f);
		return (bike, gui);
	}

	/// <summary>Stops the bike in its lane: the cars the road piece spawns behind it run into it.</summary>
	internal static void StopInTheLane(MotorycleInputScript bike)
	{
		TestHost.Press("Game GUI", "AcceleratorRelease");
		TestHost.Press("Game GUI", "BrakePress");
		TestHost.RunUntil(() => bike.playerCrash, 20f);
		TestHost.Press("Game GUI", "BrakeRelease");
	}

	[Fact]
	public void AFreeRideCrashRespawnsTheBikeOnTheRoadPieceBlinkingInvulnerable()
	{
		RideTests.Ride("CanyonTwoWayFR");
		MotorycleInputScript bike = Bike();
		TestHost.Press("MotorcycleControlPrefab", "AcceleratorPress");
		Host.Run(6f);
		StopInTheLane(bike);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(GameObject.Find("DisableContainer") != null);
		TestHost.RunUntil(() => !bike.playerCrash, 4f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(bike.GodMode);
		Vector3 respawn = HighwayPathManager.Instance.activeTile.transform.GetChild(0).GetChild(3).position;
		Assert.Equal(respawn.x, bike.transform.position.x, 1);
		TestHost.RunUntil(() => !bike.GodMode, 5f);
		Assert.Equal("CanyonPass", Application.loadedLevelName);
	}

	[Fact]
	public void AnEndlessCrashOffersTheReviveVideoAndAWatchedVideoResumesTheRun()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		var (bike, gui) = EndlessCrash(gm);
		Assert.True(gui.endRunShortcut.activeSelf);

		gui.ResumeWithVideo();
		TestHost.RunUntil(() => !bike.playerCrash, 4f);
		Assert.False(gui.videoResumeMenu.enabled && gui.endRunShortcut.activeSelf);
		Assert.Equal("CanyonPass", Application.loadedLevelName);
	}

	[Fact]
	public void DecliningTheReviveEndsTheRunAndSavesItsRecords()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		GamePlayerPrefs.SetFloat("TotalDistance", 3f);
		GamePlayerPrefs.SetFloat("TotalDistanceBackup", 500f);
		var (bike, gui) = EndlessCrash(gm);
		gui.SkipResumeWithVideo();
		Assert.Equal(bike.distanceRiden, GamePlayerPrefs.GetFloat("TopDistance", 0f));
		Assert.Equal(1, GamePlayerPrefs.GetInt("NewTopDistance", 0));
		Assert.Equal(bike.score, GamePlayerPrefs.GetFloat("HighScore2way", 0f));
		Assert.Equal(3f, GamePlayerPrefs.GetFloat("TotalDistance", 0f));
		TestHost.RunUntil(() => Application.loadedLevelName == "Hospital", 3f);
	}

	[Fact]
	public void CloseCallsScoreCombosAndAParkingBayScoresOncePerRoadPiece()
	{
		RideTests.Ride("CanyonTwoWayFR");
		MotorycleInputScript bike = Bike();
		TestHost.Press("MotorcycleControlPrefab", "AcceleratorPress");
		TestHost.RunUntil(() => bike.parkingTriggered, 20f);
		Assert.InRange(bike.parkingScore, 80 * 17, 130 * 17);

		TestHost.RunUntil(() => bike.overtakes > 0, 20f);
		Assert.True(bike.speed * 3.6f >= 100f);
		Assert.True(bike.wrongWayOvertake);
		Assert.Equal(2, bike.overtakes);
		Assert.Equal(1, bike.overtakeCombo);
		Assert.Equal(200f, bike.overtakePoints);
		TestHost.RunUntil(() => bike.overtakeCombo == 0 || bike.overtakeCombo > 1, 10f);
		if (bike.overtakeCombo > 1) Assert.Equal(bike.overtakeCombo * 200f, bike.overtakePoints);
	}
}
