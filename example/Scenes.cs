// The host's scene table and scene builders: each scene gets the fewest objects its scripts
// look up (by name, tag, child index or field), with blank placeholders for art. Scenes are not
// written as engine files; these builders play that part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Build indices of the scenes the code loads: the riding levels and the hospital at
	/// GAMELEVELS' indices, the tracks 15 to 17 named by the track the main menu loads there.</summary>
	public static readonly string[] Names = { "Prime", "Garage", "ShowRoom", "MainMenu", "AvatarConfiguration", "PaintShop", "PhotoStudio",
		"Hospital", "Cafe", "MotoPartsTest", "Serres", "Desert", "City", "Rainy", "TimeTrial", "CityMadness", "CountryPlains", "CanyonPass" };

	/// <summary>
	/// Cafe shares the Hospital builder; a scene missing here either loads empty or, per Install,
	/// gets Track.
	/// </summary>
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
	{
		{ "Prime", Prime }, { "MainMenu", MainMenu }, { "ShowRoom", ShowRoom }, { "Garage", Garage }, { "PaintShop", PaintShop }, { "Hospital", Hospital }, { "Cafe", Hospital },
		{ "AvatarConfiguration", AvatarConfiguration }, { "PhotoStudio", PhotoStudio }, { "Serres", Serres },
	};

	/// <summary>Sets the host's scene table; a scene with no builder loads empty; from Desert on each is a track.</summary>
	public static void Install()
	{
		// A builder entry takes precedence over Track, so a scene listed in builders never gets
		// Track directly; Serres calls Track itself.
		for (int i = 0; i < Names.Length; i++)
			Host.AddScene(Names[i], builders.TryGetValue(Names[i], out Action b) ? b : i >= (int)GAMELEVELS.Desert ? Track : null);
	}

	// PRIME: the persistent game manager with what its fields reference =====================
	public static readonly string[] BikeNames = { "Scrambler", "Roadster", "Tracker", "Bobber", "Racer" };
	/// <summary>
	/// Parallel to BikeNames by index; Bike reads bikePrices[index], so both arrays must keep the
	/// same length.
	/// </summary>
	static readonly int[] bikePrices = { 2500, 6000, 12000, 25000, 60000 };

	/// <summary>
	/// Order matters: Wire must run before the Nest calls and the binding loop, because they move
	/// the placeholder objects Wire creates. Fields assigned earlier are kept, since Wire only
	/// fills unset engine-object fields. RidePrefabs also needs the game manager before any ride
	/// scene is built.
	/// </summary>
	static void Prime()
	{
		var go = new GameObject("GameManager");
		go.AddComponent<AudioSource>();
		var gm = go.AddComponent<gameManagerSingleton>();
		Under(go, "MusicContainer").AddComponent<AudioSource>();
		GameObject fades = Under(go, "FPSandFadeContainer");
		fades.AddComponent<fadeScript>().fadeOutTexture = new Texture2D(1, 1);
		var red = fades.AddComponent<FadeScriptRed>();
		red.fadeOutTexture = new Texture2D(1, 1);
		// Of the two fades, only the plain one starts enabled.
		red.enabled = false;
		Under(go, "EventSystem").AddComponent<EventSystem>();

		gm.gameVersion = "1.052";
		// The bike's index sets its price and stats.
		gm.motorcycleList = BikeNames.Select((n, i) => Bike(n, i)).ToArray();
		gm.presetMotorcycleColor = new[] { Color.red, Color.blue, Color.white, Color.black, Color.yellow };
		gm.musicClips = new[] { new AudioClip { name = "Track A" }, new AudioClip { name = "Track B" } };
		gm.loadingText = new[] { "Tilt to steer.", "Brake before the corner.", "Close calls score combos." };
		gm.dailyRewardBackgroundColor = new[] { Color.grey, Color.green };
		gm.dailyRewardForegroundColor = new[] { Color.white, Color.yellow };
		Wire(gm);
		Nest(gm, "SingleConfirmScreen", "SingleConfirmScreenTxt");
		Nest(gm, "confirmScreen", "confirmText");
		Nest(gm, "hintCanvas", "hintText");
		Nest(gm, "vUCanvas", "vUText");
		Nest(gm, "CloudSaveCanvas", "PlayfabIDCloudText");
		Nest(gm, "dailyRewardsCanvas", "dailyRewardTvWaitingSignal");
		Nest(gm, "DifficultyLevelsCanvas", "difficultyLevelPopup");
		Nest(gm, "gameManagerScreen", "currencyText", "freeCurrencyGateway");
		Nest(gm, "optionsScreen", "SteeringInputButtonText", "measuringUnitsText", "difficultyLevelText", "playfabIDOptionsText",
			"mirrorToggle", "accelerateLockToggle", "musicToggle", "sfxToggle", "allowRec", "vibrationToggle", "gdprToggle",
			"musicSlider", "sfxSlider", "gamepadConfigButton", "controllerImage");
		// Each binding button is named after its key and holds its text as child 0
		foreach (var (key, text) in new[] { ("key_accelerate", "tAccelerate"), ("key_brake", "tBrake"), ("key_lookLeft", "tLookLeft"),
			("key_lookRight", "tLookRight"), ("key_horn", "tHorn"), ("key_wheelie", "tWheelie"), ("key_pause", "tPause") })
			ObjectOf(gm, text).transform.SetParent(Under(gm.GamepadBindingCanvas.gameObject, key).transform, false);
		Nest(gm, "currencyScreen", "fortyKCostText", "eightyKCostText", "threeHundrentKCostText", "sixFiftyHundrentKCostText",
			"doubleCashCostText", "doubleCRButton", "doubleCRPurchaceButton", "hasDoubleCR", "restorePurchacesBundle");
		Nest(gm, "freeCurrencyScreen", "videoButton", "freebieButton", "facebookButton", "twitterButton");
		// With these canvases disabled, Visible hides everything below them in Screen until the
		// game enables them.
		gm.dailyRewardsCanvas.enabled = gm.GdprCanvas.enabled = gm.GdprCanvas2.enabled = false;
		Transform days = gm.dailyRewardsCanvas.transform;
		// Many numbers from 1, so these are Day1Reward to Day7Reward.
		gm.normalDailyRewardButton = Many<Button>(days, "Day{0}Reward", 7);
		gm.doubleDailyRewardButton = Many<Button>(days, "Day{0}DoubleReward", 7);
		gm.dailyRewardTick = Many<Image>(days, "Day{0}Tick", 7);
		gm.dailyRewardBackground = Many<Image>(days, "Day{0}Background", 7);
		gm.dailyRewardForeground = Many<Image>(days, "Day{0}Foreground", 7);
		Under(gm.creditsScreen.gameObject, "CreditsRoll");
		// CreditsRoll is created first so that Find can return it here.
		gm.creditsScreen.gameObject.AddComponent<creditsScript>().credits = gm.creditsScreen.transform.Find("CreditsRoll");
		new GameObject("AlphaToProduction").AddComponent<AlphaToProductionEnabler>();
		RidePrefabs(gm);
		Color[] palette = { Color.white, Color.black, Color.red, Color.blue };
		// All seven fields hold the same array object, so a change to one element shows in all of
		// them.
		gm.hairColor = gm.skinColor = gm.shirtColor = gm.shoeColor = gm.pantsColor = gm.jacketColor = gm.helmetColor = palette;
		gm.mHairLength = gm.fHairLength = 3;
		gm.mBrowlength = gm.fBrowLength = 2;
		gm.mFacialHairLength = 2;
		gm.NPCPrefabs = new[] { Host.Prefab(Pedestrian()) };
		gm.initialNPCs = 3;
		var parked = new GameObject("ParkedCar") { tag = "ParkedCar" };
		parked.AddComponent<BoxCollider>().isTrigger = true;
		gm.ParkedCarPrefabs = new[] { Host.Prefab(parked) };
		gm.initialParkedCars = 2;
	}

	/// <summary>A pedestrian: its root holds the animated body (stupidUmanLOD) with a
	/// skinned mesh whose hair takes a colour, and a bone with a rigidbody.</summary>
	static GameObject Pedestrian()
	{
		var root = new GameObject("Pedestrian");
		GameObject body = Under(root, "Body");
		body.AddComponent<Animator>();
		Under(body, "Mesh").AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material("hair"), new Material("skin") };
		GameObject bone = Under(body, "Hips");
		bone.tag = "HumanBones";
		bone.AddComponent<Rigidbody>().isKinematic = true;
		bone.AddComponent<BoxCollider>().isTrigger = true;
		body.AddComponent<stupidUmanLOD>();
		return root;
	}

	/// <summary>A bike prefab: child 0 the part categories with their variants, child 1 the
	/// frame (steering with the front wheel as its child 2, side stand), child 2 the four colour
	/// cubes.</summary>
	static GameObject Bike(string name, int index)
	{
		var bike = new GameObject(name);
		var stats = bike.AddComponent<motoStatsScript>();
		stats.motoCompany = "Moto";
		stats.motoName = name;
		stats.motoPrice = bikePrices[index];
		// For index 2: every percentage is 60, acceleration is 5, top speed is 180, sensitivity is
		// 1.4 and brake power is 0.4.
		stats.accelPercentage = stats.topSpdPercentage = stats.sensPercentage = stats.brksPercentage = 40 + 10 * index;
		stats.motoAcceleration = 3f + index;
		stats.motoTopSpeed = 140f + 20f * index;
		stats.motoSensitivity = 1.2f + 0.1f * index;
		stats.motoBrakePower = 0.3f + 0.05f * index;
		stats.motoOriginalMainColor = Color.red;
		stats.motoOriginalSecColor = Color.white;
		stats.motoOriginalDetailColor = Color.black;
		stats.motoOriginalFrameColor = Color.grey;
		GameObject parts = Under(bike, "Parts");
		string[] categories = { "HandleBars", "Mirrors", "FrontLights", "Exhaust", "Instruments", "FrontFender", "RearFender", "SideCovers", "Seat", "Tank",
			"Forks", "RearSuspension", "Shocks", "Brakes", "Tyres", "RearBrake", "Wheels", "Intake", "Motor", "RearLight" };
		for (int c = 0; c < categories.Length; c++)
		{
			GameObject category = Under(parts, categories[c]);
			string[] variants = { "Stock", "Sport", "Race" };
			for (int v = 0; v < variants.Length; v++)
			{
				// Mirrors get their own variant names; every other part is named "<Category>
				// <Variant>", for example "Seat Sport".
				string part = categories[c] == "Mirrors" ? new[] { "Stock Mirrors", "Bar End Mirrors", "No Mirrors" }[v] : categories[c] + " " + variants[v];
				var info = Under(category, part).AddComponent<BikePartInfo>();
				// The category number is its position in the array, so reordering categories
				// renumbers every part.
				info.partCategory = c;
				info.partCompany = v == 0 ? "Moto" : "Speedline";
				info.partName = variants[v] + " " + categories[c];
				info.partDescription = variants[v] + " " + categories[c].ToLower() + " for the " + name + ".";
				// Prices are 0, 400 and 800, so the stock part is free.
				info.partPrice = 400 * v;
				info.partLevel = v;
				info.gameObject.AddComponent<MeshRenderer>();
				if (categories[c] == "HandleBars")
				{
					// The mirror mount moves out with the variant: x is 0.3, 0.4 and 0.5.
					Under(info.gameObject, "MirrorPos").transform.localPosition = new Vector3(0.3f + 0.1f * v, 0.1f, 0.05f);
					Under(info.gameObject, "GripEndMirrorPos").transform.localPosition = new Vector3(0.4f, 0, 0);
				}
				if (categories[c] == "Mirrors")
				{
					// Only the second variant is a grip-end mirror; "No Mirrors" gets MirrorScript
					// but not actualMirrorScript.
					info.gameObject.AddComponent<MirrorScript>().gripEndMirror = v == 1;
					if (v < 2) info.gameObject.AddComponent<actualMirrorScript>();
				}
			}
		}
		GameObject frame = Under(bike, "Frame");
		GameObject steering = Under(frame, "Steering");
		// FrontWheel ends up as child 2 of Steering.
		foreach (string part in new[] { "Bars", "Forks", "FrontWheel" }) Under(steering, part);
		stats.sideStand = Under(frame, "SideStand");
		stats.sideStand.AddComponent<MeshRenderer>();
		GameObject cubes = Under(bike, "ColorCubes");
		foreach (string cube in new[] { "Moto Color 1.Main", "Moto Color 2.Secondary", "Moto Color 3.Detail", "Moto Color 4.Frame" })
			Under(cubes, cube).AddComponent<MeshRenderer>().sharedMaterial = new Material(cube);
		return Host.Prefab(bike);
	}

	// MAIN MENU =============================================================================
	static void MainMenu()
	{
		// Wire returns its component, so the chain adds baseMenuScript to the StartMenu object.
		Wire(new GameObject("StartMenu").AddComponent<menuscript>()).gameObject.AddComponent<baseMenuScript>();
		new GameObject("MenuCamera").AddComponent<accelerometerCameraTest>();
		new GameObject("MenuRider").AddComponent<headMovementScript>();
		new GameObject("Bundle ID").AddComponent<Text>();
		new GameObject("PlayFab ID").AddComponent<Text>();
	}

	// SHOWROOM ==============================================================================
	static void ShowRoom()
	{
		Spawner();
		var menu = new GameObject("ShowRoomMenu");
		menu.AddComponent<Canvas>();
		menu.AddComponent<GarageScript>();
		var stats = new GameObject("StatsCanvas");
		stats.AddComponent<Canvas>();
		Wire(stats.AddComponent<StatsScript>());
		var tracks = new GameObject("TrackSelection");
		tracks.AddComponent<Canvas>();
		Wire(tracks.AddComponent<trackSelect>());
		var padlock = Under(tracks, "DesertPadlock").AddComponent<animatedPadlockScript>();
		padlock.gameObject.AddComponent<Image>();
		padlock.padlockSprite = Enumerable.Range(0, 4).Select(i => new Sprite { name = "Padlock" + i }).ToArray();
		GameObject camera = new GameObject("ShowRoomCamera");
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 1.5f, -5);
		Under(camera, "NarrowScreenSpot").transform.position = new Vector3(0, 2, -7);
		camera.AddComponent<aspectRatioCameraPositioner>();
		var spot = new GameObject("Spotlight");
		spot.transform.position = new Vector3(3, 4, 3);
		spot.AddComponent<Light>();
		// Finds the spawner that Spawner created at the start of this builder, so the two must
		// stay in this order.
		spot.AddComponent<LookAtScript>().target = GameObject.Find("motoSpawner").transform;
		Under(menu, "Arrow").AddComponent<AnimatedArrow>();
		var list = new GameObject("MotoListContainer").AddComponent<MotoListContainer>();
		// The list reads the game manager's instance, which exists only because Prime was loaded
		// earlier.
		list.motorcycleList = gameManagerSingleton.Instance.motorcycleList;
	}

	// THE DEMO RIDE (Serres): a track watched by a panning camera, then the showroom.
	static void Serres()
	{
		Track();
		GameObject demo = new GameObject("DemoCamera");
		var pan = demo.AddComponent<CameraPanScript>();
		pan.panSpeedZ = 0.5f;
		GameObject lens = Under(demo, "Lens");
		lens.AddComponent<Camera>();
		lens.AddComponent<cameraHover>().variance = 0.01f;
		Wire(demo.AddComponent<ImmersiveDemoScript>());
		new GameObject("DemoRider").AddComponent<userInputScript>();
	}

	// GARAGE ================================================================================
	static void Garage()
	{
		GameObject spawner = Spawner().gameObject;
		var switcher = new GameObject("CanvasSwitcher");
		switcher.AddComponent<CanvasSwitcherScript>();
		GarageCanvas(switcher, "TuningCanvas", spawner);
		// Only the parts canvas gets the menu-select script; its placeholders sit under the
		// PartsCanvas object.
		Wire(GarageCanvas(switcher, "PartsCanvas", spawner).gameObject.AddComponent<customizerMenuSelectScript>());
	}

	static upgraderScript GarageCanvas(GameObject switcher, string name, GameObject spawner)
	{
		GameObject canvas = Under(switcher, name);
		canvas.AddComponent<Canvas>();
		var upgrader = canvas.AddComponent<upgraderScript>();
		upgrader.moto = spawner;
		// Wire has to run before the arrows get their buttons, because the arrows are placeholders
		// Wire creates.
		Wire(upgrader);
		upgrader.leftCustomizeArrow.AddComponent<Button>();
		upgrader.rightCustomizeArrow.AddComponent<Button>();
		// Every public field whose name ends in "Camera" must hold a GameObject, or the cast
		// throws; only instrumentCamera stays active.
		foreach (FieldInfo f in typeof(upgraderScript).GetFields().Where(f => f.Name.EndsWith("Camera")))
			((GameObject)f.GetValue(upgrader)).SetActive(f.Name == "instrumentCamera");
		return upgrader;
	}

	// PAINT SHOP ============================================================================
	/// <summary>The picker texture: four known colours, one a quadrant (texture y runs upward).</summary>
	public static readonly Color[] PickerColors = { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.6f, 0.2f), new Color(0.1f, 0.2f, 0.8f), new Color(0.9f, 0.8f, 0.1f) };

	static void PaintShop()
	{
		var picker = new GameObject("colorpickercontainer").AddComponent<colorpicker2>();
		picker.colorPicker = new Texture2D(2, 2) { name = "ColorPicker" };
		// Pixel i goes to x = i % 2, y = i / 2: colour 0 at bottom-left, 1 bottom-right, 2
		// top-left and 3 top-right.
		for (int i = 0; i < 4; i++) picker.colorPicker.SetPixel(i % 2, i / 2, PickerColors[i]);
		picker.presetSlots = Many<Image>(picker.transform, "Preset{0}", 5);
		picker.presetFrames = Many<Image>(picker.transform, "Preset{0}Frame", 5);
		picker.presetSelectedColor = Color.white;
		picker.presetUnselectedColor = Color.grey;
		// The preset panel starts hidden after Wire creates it.
		Wire(picker).presetPanel.SetActive(false);
		// The spawner's placeholders go under PaintShopMenu rather than under the spawner.
		Wire(Spawner(), new GameObject("PaintShopMenu"));
	}

	/// <summary>The bike spawner, its colours opaque as the scene sets them.</summary>
	static MotoSpawner Spawner()
	{
		var spawner = new GameObject("motoSpawner").AddComponent<MotoSpawner>();
		// All four colours start white.
		spawner.mainCol = spawner.secCol = spawner.detCol = spawner.frmCol = Color.white;
		return spawner;
	}

	// AVATAR ================================================================================
	/// <summary>The avatar's root holds the brow, facial hair and hair items in that order, then
	/// the avatar itself with its body mesh and named materials.</summary>
	static void AvatarConfiguration()
	{
		GameObject root = new GameObject("AvatarRoot");
		// These items must stay the first children, in this order, with Avatar added after them.
		foreach (string item in new[] { "Brows A", "Brows B", "Beard", "Moustache", "Short Hair", "Long Hair", "Bald" }) Under(root, item);
		GameObject avatar = Under(root, "Avatar");
		avatar.tag = "Avatar";
		var body = avatar.AddComponent<SkinnedMeshRenderer>();
		body.sharedMesh = new Mesh { name = "Body" };
		body.sharedMesh.blendShapeNames.AddRange(new[] { "Arms", "Chest", "Belly", "Legs" });
		body.sharedMaterials = new[] { "mplouza", "flesh", "Shoes", "Panteloni", "hair", "jacket" }.Select(n => new Material(n)).ToArray();
		avatar.AddComponent<AvatarScript>();
		var configurator = new GameObject("AvatarConfigurator").AddComponent<AvatarConfigurator>();
		Wire(configurator);
		Slider[] sliders = { configurator.armSlider, configurator.chestSlider, configurator.bellySlider, configurator.legSlider };
		for (int i = 0; i < sliders.Length; i++)
		{
			// The loop variable is shared by every iteration, so each listener captures its own
			// copy; without it, all four would pass 4.
			int sliderNo = i;
			sliders[i].maxValue = 100f;
			sliders[i].onValueChanged.AddListener(v => configurator.ValueChanged(sliderNo));
		}
		var select = new GameObject("CharacterSelect").AddComponent<CharacterSelect>();
		select.CharactersAvailable = new[] { avatar };
	}

	// PHOTO STUDIO ==========================================================================
	static void PhotoStudio()
	{
		Spawner();
		GameObject rig = new GameObject("CameraContainer");
		rig.transform.position = new Vector3(0, 1, -5);
		GameObject main = Under(rig, "StudioCamera");
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		Wire(main.AddComponent<PhotoStudioCamera>());
		var orbit = main.AddComponent<cameraRotatescript>();
		// Relies on the spawner created at the start of this builder.
		orbit.target = GameObject.Find("motoSpawner");
		orbit.zoomEnabled = true;
		// zoomSlider exists only after Wire, so its range is set on the returned component:
		// maximum 7, starting at 4.
		Wire(orbit).zoomSlider.maxValue = 7f;
		orbit.zoomSlider.value = 4f;
		var switcher = new GameObject("CameraSwitcher").AddComponent<cameraSwitcher>();
		switcher.cameraArray = new[] { "Street", "Pier", "Field" }.Select(n => { GameObject c = Under(switcher.gameObject, n); c.AddComponent<Camera>(); return c; }).ToArray();
		Wire(switcher);
		var shots = new GameObject("ScreenShots");
		shots.AddComponent<AudioSource>();
		shots.AddComponent<HiResScreenShots>();
		new GameObject("GUI") { tag = "GUI" }.AddComponent<Canvas>();
		new GameObject("WaterMark") { tag = "WaterMark" };
	}

	// HELPERS ===============================================================================
	public static GameObject Under(GameObject parent, string name)
	{
		var go = new GameObject(name);
		// worldPositionStays false keeps the new object at zero local offset under its parent.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T[] Many<T>(Transform parent, string nameFormat, int count) where T : Component
	{
		// Numbers run from 1 to count, so "Preset{0}" with 5 gives Preset1 to Preset5.
		return Enumerable.Range(1, count).Select(i => Under(parent.gameObject, string.Format(nameFormat, i)).AddComponent<T>()).ToArray();
	}

	/// <summary>Gives a component's unset engine-object fields fresh placeholder objects under
	/// it, named after the field, as a scene's wiring would.</summary>
	public static T Wire<T>(T component, GameObject owner = null) where T : Component
	{
		// Walks from the component's own type up through its bases and stops at the first engine
		// type, so engine fields are never touched. DeclaredOnly visits each field once, under the
		// type that declares it.
		for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Only public or SerializeField fields are filled, and a field that already holds
				// an engine object is kept. Arrays and other non-engine values read as null here,
				// and Placeholder then returns null for them.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (f.GetValue(component) as UnityEngine.Object) != null) continue;
				// Without an owner, placeholders are placed under the component's own object.
				object placeholder = Placeholder(f.FieldType, f.Name, owner ?? component.gameObject);
				if (placeholder != null) f.SetValue(component, placeholder);
			}
		return component;
	}

	static object Placeholder(Type type, string name, GameObject owner)
	{
		if (type == typeof(GameObject)) return Under(owner, name);
		if (type == typeof(Transform)) return Under(owner, name).transform;
		// Only concrete engine components are made, because AddComponent cannot create an abstract
		// type; a field typed as a game script is left unset.
		if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract)
			return Under(owner, name).AddComponent(type);
		if (type == typeof(Material)) return new Material(name);
		if (type == typeof(Texture2D)) return new Texture2D(8, 8) { name = name };
		if (type == typeof(Sprite)) return new Sprite { name = name };
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(Mesh)) return new Mesh { name = name };
		if (type == typeof(GUISkin)) return new GUISkin { name = name };
		// Any other type gives null, so the field keeps its value.
		return null;
	}

	/// <summary>A tap on a button: the method on the active object of that name, with an
	/// optional int, float or text argument. False when no such object is active.</summary>
	public static bool Press(string objectName, string method, object arg = null)
	{
		// Find sees active objects only, so an inactive button reports false.
		GameObject target = GameObject.Find(objectName);
		if (target == null) return false;
		// A button handing over an object (a binding button) names it
		bool wantsObject = target.GetComponents<MonoBehaviour>().Select(m => m.GetType().GetMethod(method))
			.Any(m => m != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(GameObject));
		// The text is swapped for the first active object with that name, or null if there is
		// none.
		if (wantsObject && arg is string name) arg = Host.Objects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		// SendMessage calls the method on every script of the target that has it.
		target.SendMessage(method, arg);
		return true;
	}

	/// <summary>Moves placeholders named by fields of a component under another field's object.</summary>
	static void Nest(Component owner, string parentField, params string[] childFields)
	{
		// Each named field must hold a GameObject or a Component; a field name that does not exist
		// makes GetField return null, and the call throws.
		Transform parent = ObjectOf(owner, parentField).transform;
		foreach (string child in childFields) ObjectOf(owner, child).transform.SetParent(parent, false);
	}

	static GameObject ObjectOf(Component owner, string field)
	{
		object value = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
		return value as GameObject ?? ((Component)value).gameObject;
	}

	// WHAT THE PLAYER SEES ==================================================================
	/// <summary>The scene, then each enabled canvas and each visible text, image fill, toggle and
	/// greyed-out button, and whether a recording runs.</summary>
	public static string Screen()
	{
		var s = new StringBuilder("scene " + Application.loadedLevelName + "\n");
		// The road line appears only in a ride, counting active road pieces and cars.
		if (UnityEngine.Object.FindObjectOfType<HighwayPathManager>() != null)
			s.Append("road " + Host.Objects().Count(o => o.activeSelf && o.GetComponent<HighwayPathScript>() != null) + " pieces, "
				+ Host.Objects().Count(o => o.activeSelf && o.GetComponent<carControlScript>() != null) + " cars\n");
		// x is shown to one decimal and z to whole units.
		if (GameObject.Find("MotorcycleControlPrefab") is GameObject bike)
			s.Append("bike at x " + bike.transform.position.x.ToString("0.0") + ", z " + bike.transform.position.z.ToString("0") + "\n");
		// Each root is walked depth-first, parents before children, so the output follows the
		// hierarchy.
		foreach (GameObject go in Host.Objects().Where(o => o.transform.parent == null).SelectMany(Tree).Where(Visible))
		{
			if (go.GetComponent<Canvas>() is Canvas c && c.enabled) s.Append("canvas " + go.name + "\n");
			// Line breaks in multi-line text are shown as " / ".
			if (go.GetComponent<Text>() is Text t && t.enabled && t.text.Trim().Length > 0) s.Append("text " + go.name + ": " + t.text.Replace("\n", " / ") + "\n");
			// Full bars are left out; only a fill below 1 is listed.
			if (go.GetComponent<Image>() is Image i && i.enabled && i.fillAmount < 1f) s.Append("fill " + go.name + ": " + i.fillAmount.ToString("0.00") + "\n");
			// Every visible toggle is listed, but a button only when it is greyed out.
			if (go.GetComponent<Toggle>() is Toggle g) s.Append("toggle " + go.name + ": " + (g.isOn ? "on" : "off") + "\n");
			if (go.GetComponent<Button>() is Button b && !b.interactable) s.Append("button " + go.name + ": off\n");
		}
		if (Everyplay.IsRecording()) s.Append("recording\n");
		return s.ToString();
	}

	/// <summary>
	/// Pre-order recursion: the object itself, then each child's subtree in child order.
	/// </summary>
	static IEnumerable<GameObject> Tree(GameObject go)
	{
		yield return go;
		foreach (Transform child in go.transform)
			foreach (GameObject o in Tree(child.gameObject)) yield return o;
	}

	/// <summary>Active, and under no disabled canvas.</summary>
	public static bool Visible(GameObject go)
	{
		if (!go.activeInHierarchy) return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
		return true;
	}
}
