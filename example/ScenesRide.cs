// The riding levels: the bike, the HUD, the road pieces and the traffic, with the child
// hierarchy the ride's scripts walk. Art is blank.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public const float TileLength = 300f;

	/// <summary>The prefabs the game manager hands to the ride: lane checker, its container,
	/// the horn's reach, and car colours.</summary>
	static void RidePrefabs(gameManagerSingleton gm)
	{
		GameObject checker = new GameObject("LaneChecker");
		checker.AddComponent<LaneCheckerScript>();
		checker.AddComponent<BoxCollider>().isTrigger = true;
		checker.AddComponent<Rigidbody>().isKinematic = true;
		gm.laneChecker = Host.Prefab(checker);
		gm.laneCheckerContainer = Host.Prefab(new GameObject("LaneCheckerContainer"));
		GameObject horn = new GameObject("HornEffectArea") { tag = "BikeHorn" };
		var reach = horn.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 30f;
		gm.motorcycleHornContainer = Host.Prefab(horn);
		gm.carMaterials = new[] { new Material("car body") { color = Color.blue }, new Material("car body") { color = Color.grey } };
	}

	static void Track()
	{
		gameManagerSingleton gm = gameManagerSingleton.Instance;
		RideBasics();
		var road = new GameObject("HighwayPathManager").AddComponent<HighwayPathManager>();
		road.tilePrefabs = new[] { "StraightTileLOD", "LeftTurnTileLOD", "HalfLeftTurnTileLOD", "RightTurnTileLOD", "HalfRightTurnTileLOD", "StraightTileTunnel" }
			.Select(name => Host.Prefab(Tile(name))).ToArray();
		road.carPrefabs = new[] { Host.Prefab(Car("Sedan", 22f)), Host.Prefab(Car("Van", 18f)) };
		road.startTiles = 3;
		road.startCars = 60;
		road.carDensity = 4;
		road.totalActiveTiles = 3;
		road.twoWay = gm.twoWay;
		GameObject start = Tile("StartTile");
		start.GetComponent<HighwayPathScript>().firstTile = true;
		road.currentTile = start;
		road.deliveryEndTile = Tile("DeliveryEndTile");
		GameObject box = Under(road.deliveryEndTile, "DeliveryBox");
		box.tag = "DeliveryBox";
		box.transform.localPosition = new Vector3(gm.twoWay ? 2 : 0, 0, 60);
		var drop = box.AddComponent<BoxCollider>();
		drop.isTrigger = true;
		drop.size = new Vector3(6, 2, 30);
		box.AddComponent<MeshFilter>();
		box.AddComponent<DeliveryBox>().boxes = new[] { new Mesh { name = "Box" }, new Mesh { name = "BoxOpen" } };
		road.deliveryEndTile.SetActive(false);
		// The ghost bike starts at the rider's height and rides the saved points back
		GameObject ghost = new GameObject("ReplayGhost");
		ghost.transform.position = new Vector3(0, 0.5f, 10);
		Wire(ghost.AddComponent<ReplayController>());
		Scenery(gm);
		new GameObject("CarManager").AddComponent<carManagerScript>();
	}

	/// <summary>Roadside props: a river, a subway line with its train, a gas station, a bump
	/// that pushes the bike up, and a trigger that follows the bike.</summary>
	static void Scenery(gameManagerSingleton gm)
	{
		var river = new GameObject("River");
		river.AddComponent<MeshFilter>().mesh = new Mesh { name = "Water", vertices = Enumerable.Range(0, 16).Select(i => new Vector3(i % 4, 0, i / 4)).ToArray() };
		river.AddComponent<RiverScriptLive>();
		river.AddComponent<RiverOnOff>();
		var line = new GameObject("Subway");
		line.transform.position = new Vector3(40, 0, 200);
		for (int i = 0; i < 2; i++)
		{
			GameObject wagon = Under(line, "Wagon" + i);
			wagon.transform.localPosition = new Vector3(0, 0, 20 * i);
			Under(wagon, "Body").AddComponent<MeshRenderer>();
			wagon.AddComponent<SubwayCar>();
			wagon.AddComponent<Rigidbody>().isKinematic = true;
			wagon.AddComponent<BoxCollider>().size = new Vector3(3, 3, 18);
		}
		line.AddComponent<TrainSpawnerScript>().delay = 1f;
		foreach (var (name, z) in new[] { ("ShowSubway", 150f), ("HideSubway", 0f) })
		{
			var gate = new GameObject(name).AddComponent<BoxCollider>();
			gate.isTrigger = true;
			gate.size = new Vector3(10, 10, 2);
			gate.transform.position = new Vector3(40, 0, z);
		}
		var station = new GameObject("GasStation").AddComponent<MeshRenderer>();
		station.sharedMaterials = new[] { new Material("Gas Station"), new Material("Gas Sign") };
		station.gameObject.AddComponent<GasStationMaterialSwitcher>();
		var bump = new GameObject("Bump") { tag = "RoadLowerLimit" }.AddComponent<BoxCollider>();
		bump.isTrigger = true;
		bump.size = new Vector3(26, 1, 2);
		bump.transform.position = new Vector3(0, 0.5f, 60);
		new GameObject("BikeTrigger").AddComponent<motorcycleExternalTriggerScript>();
	}

	/// <summary>What every riding level and the hospital share: the sun, the clean respawn
	/// point, the HUD and the bike.</summary>
	static void RideBasics()
	{
		GameObject sun = new GameObject("Sun") { tag = "Sun" };
		sun.AddComponent<Light>().intensity = 1.2f;
		Under(sun, "Thunder").AddComponent<WeatherScript>();
		Wire(sun.AddComponent<ambienceScript>());
		new GameObject("CleanRespawn").transform.position = new Vector3(0, 0.5f, 10);

		GameObject gui = new GameObject("Game GUI");
		gui.AddComponent<Canvas>();
		GameObject hud = Under(gui, "HUD");
		Under(hud, "DisableContainer");
		Under(hud, "Wheelie").AddComponent<Button>();
		var rev = Under(hud, "Tachometer").AddComponent<tachometer>();
		rev.analog = false;
		rev.digitalTachometer = Under(rev.gameObject, "TachometerFill").AddComponent<Image>();
		var guiScript = gui.AddComponent<GameGUIScript>();
		guiScript.disableContainer = hud.transform.Find("DisableContainer").gameObject;
		guiScript.guiOfficiallyEnabled = true;
		Wire(guiScript).TiltSlider.minValue = -1f;
		Bike();
		var shots = new GameObject("ScreenShots");
		shots.AddComponent<AudioSource>();
		shots.AddComponent<HiResScreenShots>();
	}

	/// <summary>The hospital after a run: the results board, the patient's X-ray, the menu and
	/// the room (hospital or cafe), over the ride's basics, whose GUI the back key pauses. The
	/// bike stands as crashed, so no clock, distance or ghost recording runs.</summary>
	static void Hospital()
	{
		var menu = new GameObject("HospitalMenu");
		menu.AddComponent<Canvas>();
		var hospital = menu.AddComponent<HospitalScript>();
		hospital.hospitalButtonsOriginalColor = Color.white;
		hospital.hospitalButtonsDisabledColor = Color.grey;
		Under(menu, "Title").AddComponent<Text>().text = "Get well soon";
		foreach (string button in new[] { "Restart Button", "Main Menu Button", "Showroom Button", "Share Button", "Empty Button" })
			Under(Under(menu, button).AddComponent<Button>().gameObject, button + " Text").AddComponent<Text>().text = button.Replace(" Button", "");
		var board = new GameObject("Leaderboard").AddComponent<Leaderboard>();
		board.HospitalMenu = menu;
		board.ScreenShotCode = new GameObject("ScreenShotCode");
		board.ScreenShotCode.AddComponent<DemoScript>();
		board.distanceCreditMultiplier = 100f;
		board.avgSpeedCreditMultiplier = 10f;
		board.highSpeedCreditMultiplier = 5f;
		board.wheelieCreditMultiplier = 10f;
		board.overtakesCreditMultiplier = 50f;
		Wire(board);
		board.distanceRecord.text = "New record!";
		board.newHighScoreText.text = "New high score!";
		board.runStatsPanel.AddComponent<RectTransform>();
		board.tvPanel.AddComponent<RectTransform>();
		var patient = new GameObject("Patient").AddComponent<HospitalPatientScript>();
		patient.Leaderboard = board.gameObject;
		var xray = patient.gameObject.AddComponent<SkinnedMeshRenderer>();
		xray.sharedMesh = new Mesh { name = "Patient" };
		xray.sharedMesh.blendShapeNames.AddRange(new[] { "LeftHand", "RightHand", "LeftLeg", "RightLeg" });
		Wire(patient);
		Wire(new GameObject("GameOverBackGround").AddComponent<GameOverBackGroundChooser>());
		// The bike wakes after the room is chosen: its Awake clears the cafe request
		RideBasics();
		GameObject bike = GameObject.Find("MotorcycleControlPrefab");
		bike.GetComponent<ReplayController>().enabled = false;
		var stands = bike.GetComponent<MotorycleInputScript>();
		stands.playerCrash = stands.humanFatality = true;
	}

	/// <summary>How far the first lane of each way lies from the middle of a two-way road: a
	/// tight road is narrow.</summary>
	static float Kerb(gameManagerSingleton gm) { return gm.tightTrack ? 1.2f : 2f; }

	/// <summary>The player's bike: child 0 the wheelie pivot with the body (ragdoll, camera rig,
	/// the bike spawner, gearbox, horn and intake sounds), then rain, snow, shadow, the road
	/// spawner collider and the car destroyer.</summary>
	static void Bike()
	{
		var root = new GameObject("MotorcycleControlPrefab") { tag = "Player" };
		root.transform.position = new Vector3(gameManagerSingleton.Instance.twoWay ? Kerb(gameManagerSingleton.Instance) : 2, 0.5f, 10);
		root.AddComponent<Rigidbody>().useGravity = false;
		root.AddComponent<AudioSource>();
		root.AddComponent<MotorycleInputScript>();
		Wire(root.AddComponent<ReplayController>(), new GameObject("ReplayMaterials"));
		var hit = root.AddComponent<BoxCollider>();
		hit.size = new Vector3(0.8f, 1.2f, 2f);
		hit.center = new Vector3(0, 0.6f, 0);
		GameObject body = Under(Under(root, "WheeliePivot"), "Body");
		GameObject ragdoll = Under(body, "Ragdoll");
		Under(ragdoll, "Hands").AddComponent<SkinnedMeshRenderer>().gameObject.tag = "hands";
		GameObject skeleton = Under(ragdoll, "Skeleton");
		Under(skeleton, "LegL");
		Under(skeleton, "LegR");
		Under(Under(Under(skeleton, "Spine"), "Chest"), "ChestBone").AddComponent<Rigidbody>().isKinematic = true;
		GameObject head = Under(Under(body, "CameraRig"), "Head");
		head.transform.localRotation = Quaternion.Euler(10, 0, 0);	// the rider looks a little down the road
		head.AddComponent<lookAroundScript>().cameraContainerTransform = head.transform;
		GameObject eyes = Under(head, "RidersEyes");
		eyes.AddComponent<Camera>();
		eyes.tag = "MainCamera";
		Under(eyes, "BikeCamera");
		Spawner().transform.SetParent(body.transform, false);
		foreach (string sound in new[] { "Gearbox", "Horn", "Intake" }) Under(body, sound).AddComponent<AudioSource>();
		Under(root, "Rain");
		Under(root, "Snow");
		Under(root, "Shadow");
		GameObject spawner = Under(root, "RoadSpawner");
		spawner.tag = "RoadSpawner";
		spawner.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 2f);
		Under(root, "CarDestroyer").AddComponent<SphereCollider>().isTrigger = true;
		Under(root, "Headlight").AddComponent<Light>().enabled = false;
		root.AddComponent<PushBikeUpwards>();
		eyes.AddComponent<CameraLayers>();
	}

	/// <summary>A road piece: child 0 the road (end marker and wrong-way barrier, sides,
	/// respawn point), child 1 same-way car spawn points, child 2 oncoming ones, then a parking
	/// bay trigger (and a tunnel). Pieces are laid straight: the turns keep their names, which
	/// the game's bookkeeping reads, but no art bends them.</summary>
	static GameObject Tile(string name)
	{
		// Spawn points sit in the lanes HighwayPathManager gives spawn point j
		gameManagerSingleton gm = gameManagerSingleton.Instance;
		int lanes = gm.tightTrack ? (gm.twoWay ? 1 : 2) : (gm.twoWay ? 2 : 3);
		int[] twoLanes = { 0, 0, 1, 1, 0, 1, 0, 0, 1 };
		var tile = new GameObject(name) { tag = "RoadPiece" };
		tile.AddComponent<HighwayPathScript>();
		var area = tile.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.center = new Vector3(0, 1, TileLength / 2);
		area.size = new Vector3(26, 4, TileLength);
		GameObject road = Under(tile, "Road");
		GameObject ends = Under(road, "Ends");
		GameObject end = Under(ends, "End");
		end.transform.localPosition = new Vector3(0, 0, TileLength);
		GameObject hose = Under(ends, "WrongWayHose");
		hose.tag = "WrongWayHose";
		hose.transform.localPosition = new Vector3(0, 1, -6);
		hose.AddComponent<BoxCollider>().size = new Vector3(26, 2, 1);
		hose.SetActive(false);
		Under(road, "LeftSide");
		Under(road, "RightSide");
		Under(road, "Respawn").transform.localPosition = new Vector3(0, 0.5f, 20);
		GameObject same = Under(tile, "CarSpawns");
		GameObject oncoming = Under(tile, "OncomingCarSpawns");
		for (int j = 0; j < 12; j++)
		{
			int lane = lanes == 3 ? j % 3 - 1 : lanes == 2 ? twoLanes[j % 9] : 0;
			Under(same, "Spawn" + j).transform.localPosition = new Vector3(gm.twoWay ? Kerb(gm) + 4 * lane : lanes == 3 ? 4 * lane : 4 * lane - 2, 0, 40 + 20 * j);
			var back = Under(oncoming, "Spawn" + j);
			back.transform.localPosition = new Vector3(-Kerb(gm) - 4 * (lanes == 2 ? twoLanes[j % 9] : 0), 0, 60 + 20 * j);
			back.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
		GameObject parking = Under(tile, "ParkingTrigger");
		parking.tag = "ParkingTrigger";
		var bay = parking.AddComponent<BoxCollider>();
		bay.isTrigger = true;
		bay.center = new Vector3(0, 1, TileLength / 2);
		bay.size = new Vector3(26, 2, 2);
		if (name == "StraightTileTunnel")
		{
			GameObject tunnel = Under(tile, "Tunnel");
			tunnel.tag = "Tunnel";
			var inside = tunnel.AddComponent<BoxCollider>();
			inside.isTrigger = true;
			inside.center = new Vector3(0, 2, TileLength / 2);
			inside.size = new Vector3(26, 4, TileLength / 2);
			GameObject lights = Under(tunnel, "TunnelLights");
			Under(lights, "DayLights");
			Under(lights, "RainLights");
			lights.AddComponent<TunnelLightScript>();
		}
		return tile;
	}

	/// <summary>A car: child 0 its visual (body with mesh, blinkers, rear lights and
	/// randomizer; wheels, shadow, mirror-flip trigger), child 1 the driver's eyes, child 2 the
	/// horn, child 3 the too-close sensor ahead.</summary>
	static GameObject Car(string name, float speed)
	{
		var car = new GameObject(name) { tag = "car" };
		var control = car.AddComponent<carControlScript>();
		control.carBaseSpeed = speed;
		control.carSpeedRange = 6f;
		control.wheels = new[] { new Mesh { name = "Wheels" } };
		control.body = new[] { new Mesh { name = name + " LOD0" }, new Mesh { name = name + " LOD1" }, new Mesh { name = name + " LOD2" } };
		car.AddComponent<AudioSource>();
		car.AddComponent<Rigidbody>().isKinematic = true;
		var shell = car.AddComponent<BoxCollider>();
		shell.isTrigger = true;
		shell.size = new Vector3(1.8f, 1.5f, 4.5f);
		shell.center = new Vector3(0, 0.75f, 0);
		GameObject visual = Under(car, "Visual");
		GameObject mesh = Under(Under(visual, "Body"), "Mesh");
		// The model's bounds reach out to its mirrors: 3.3 wide, 4.5 long
		mesh.AddComponent<MeshFilter>().mesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, new Vector3(3.3f, 4.5f, 1.5f)) };
		mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material("car body");
		foreach (string part in new[] { "LeftBlinker", "RightBlinker", "RearLights", "Randomizer" }) Under(mesh, part).AddComponent<MeshRenderer>();
		foreach (string part in new[] { "PropWheels", "ActiveWheels", "Shadow" }) Under(visual, part);
		GameObject axle = Under(visual.transform.Find("ActiveWheels").gameObject, "Axle");
		axle.AddComponent<axleScript>();
		Under(axle, "Wheel").AddComponent<MeshFilter>();
		GameObject trim = Under(mesh, "Trim");
		trim.AddComponent<MeshRenderer>();
		trim.AddComponent<CarTextureInheritScript>();
		GameObject mirrors = Under(visual, "MirrorFlipContainer");
		mirrors.tag = "CarMirrorFlipContainer";
		var pass = mirrors.AddComponent<BoxCollider>();
		pass.isTrigger = true;
		pass.size = new Vector3(3.8f, 1.5f, 3f);
		mirrors.AddComponent<mirrorFlipScript>();
		GameObject driver = Under(visual, "Driver");
		driver.AddComponent<SkinnedMeshRenderer>();
		driver.AddComponent<carDriverAnim>();
		Under(car, "DriversEyes");
		Under(car, "Horn").AddComponent<AudioSource>();
		GameObject ahead = Under(car, "TooClose");
		ahead.AddComponent<carTooClose>();
		var sensor = ahead.AddComponent<BoxCollider>();
		sensor.isTrigger = true;
		sensor.center = new Vector3(0, 0.75f, 6f);
		sensor.size = new Vector3(1.5f, 1f, 6f);
		return car;
	}
}
