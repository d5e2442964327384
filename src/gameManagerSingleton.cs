/*
 * Keeps one game manager alive across scenes. It holds the player's settings, currency, mission
 * and reward state, and runs the overlay menus, audio, rewarded ads, store purchases and PlayFab
 * cloud saves. Awake reads GamePlayerPrefs, registers the singleton with DontDestroyOnLoad, hides
 * the overlay canvases and fills the NPC and parked-car pools. Start sets up the Soomla store,
 * logs into PlayFab with the device id and starts LeavePrime, which waits for
 * playfabConnectionChecked before loading the main menu. OnLevelWasLoaded finds scene objects by
 * name and decides whether the scene is a game level, which later decides music, the currency
 * counter, back-key handling and cloud saving. Update polls static flags set by the ad listener
 * and the single-confirm callers, so those take visible effect on the next frame.
 */
using Soomla.Store;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using Heyzap;

public class gameManagerSingleton : MonoBehaviour
{
	/// <summary>
	/// Static min/max pairs, so every script that reads them sees the same values no matter which
	/// manager instance exists.
	/// </summary>
	public static float motoMinAcc = 1.5f, motoMaxAcc = 10.0f;
	public static float motoMinSpd = 90.0f, motoMaxSpd = 250.0f;
	public static float motoMinSen = 1f, motoMaxSen = 2f;
	public static float motoMinBrk = 0.1f, motoMaxBrk = 0.8f;
	public static float motoTunMult = 2.0f;

	private static gameManagerSingleton instance;

	[HideInInspector]public int replayTimestep = 5;
	[HideInInspector]public float replaySpeedMultiplier = 40.0f;
	[HideInInspector]public bool  replayRunRecord = true;

	/// <summary>
	/// Parameterless signature shared by the six static events below. Each Changed/Camera/No method
	/// raises its event only after a null check, so calling one with no subscribers does nothing.
	/// </summary>
	public delegate void CustomizationChange();
	
	public static event CustomizationChange MirrorPositionChanged;
	public static event CustomizationChange RearLightPositionChanged;
	public static event CustomizationChange EnableCamera;
	public static event CustomizationChange DisableCamera;
	public static event CustomizationChange DisableRearPlateCanvas;
	public static event CustomizationChange DisableInstrumentCanvas;
	
	public GameObject playerMotorcycle;
	
	private string testStr;
	private int    testInt;
	private float  testFloat;
	
	/// <summary>
	/// Set in Awake by the first manager to wake. A later manager finds it non-null and destroys
	/// its own component, so other code reaches the surviving manager through this property rather
	/// than through a scene lookup.
	/// </summary>
	public static gameManagerSingleton Instance
	{
		get;
		private set;
	}
	
	private string logInMethod;
	
	public string playfabPlayerId;
	public bool playfabLoggedIn = false;
	public bool playfabSynced = false;
	public bool playfabConnectionChecked = false;
	
	/// <summary>
	/// GetUserData key lists. Awake adds one name to each, so PlayFabCloudCompare downloads only
	/// the Main Data entry.
	/// </summary>
	public List<string> playfabMainDataKey;
	public List<string> playfabBaseDataKey;
	/// <summary>
	/// Number of Main Data uploads this device knows of. It is mirrored to LocalMainSaveVersion and
	/// compared with the cloud SaveVersion in PlayFabCloudCompare. It only goes up after an upload
	/// succeeds or a download copies the cloud value.
	/// </summary>
	public int localMainSaveVersion;
	
	/// <summary>
	/// Debounce flag for WaitAndSaveMainData: while it is true, further calls end at once instead
	/// of queuing another upload.
	/// </summary>
	public bool waitingToSaveMainData = false;
	
	public Text playfabIDOptionsText;

	// SAVE/LOAD DATA DRAFTS
	PlayFab.Json.JsonObject customizationDataJson;

	/// <summary>
	/// Fraction of the captured native size that CheckGameOptions passes to SetResolution. At 1.0
	/// the screen keeps its full width and height.
	/// </summary>
	private float resolutionQuality = 1.0f;
	public Vector2 screenResolution;

	public bool workingMirrors = false;
	public Toggle mirrorToggle;

	public bool gamepad = false;
	public bool acceleratorLock;
	public Toggle accelerateLockToggle;
	public GameObject gamepadConfigButton;

	/// <summary>
	/// Static so that the ad listener, a field initializer with no instance access, can stop it. It
	/// is found by name in CheckGameOptions, so Awake must have run CheckGameOptions before
	/// anything touches it.
	/// </summary>
	public static AudioSource music;
	public AudioClip[] musicClips;
	public static bool musicDisabled = false;
	/// <summary>
	/// True while an ad is playing its audio. Update will not start a new music clip while it is
	/// set.
	/// </summary>
	public static bool muteMusic = false;

	public float gameAudioVolume;

	public bool sfxDisabled;
	public Toggle musicToggle, sfxToggle;
	public Slider musicSlider, sfxSlider;
	
	public bool hasRiver;
	public float riverHeight;
	/// <summary>
	/// Ping-pongs between about 0 and 100 in Update, moving riverBlendSpeed per frame while
	/// hasRiver is on.
	/// </summary>
	public float riverBlendOne = 0f;
	public bool riverUp = true;
	public float riverBlendSpeed = 1.0f;
		
	public GameObject eventSystGo;
	public EventSystem eventSyst;
	
	[HideInInspector]public bool gamePaused;
	
	public Image controllerImage;
	
	public bool Amazon = false;
	public bool iOS = false;
	/// <summary>
	/// Becomes true only after the store reports a finished item refresh. IABServiceStarted refuses
	/// to open the currency screen until then, unless freePurchaces is on.
	/// </summary>
	private bool canConnectToStore = false;

	public bool FPS = false;
	/// <summary>
	/// When true, every Buy and DoubleCR call skips the store and grants the item locally at once.
	/// </summary>
	public bool freePurchaces = false;
	public int targetFrameRate = 30;
	
	public string gameVersion;
	public Text vUText;
	public bool showEveryplayIcons = false;


	// ==========================================

	public GameObject[] motorcycleList;
	public GameObject[] otherMotorcycleList;
	
	public Material mirrorBlankMat, mirrorRenderTextureMat;
	public int customizationCategoriesLength = 20;

	public int otherMotorcycle;
	
	public bool otherMotorcycleSelect = false;

	public Color[] presetMotorcycleColor;
	public GameObject motoSlot;
	
	public bool gameLevel;
	
	// Need for tight curves on showroom track
	public bool tightTrack;
	
	public int timesPlayed;
	public int hasRated;
	public bool timeToRate;
	
	public bool twoWay;

	public GameObject laneCheckerContainer, laneChecker;
	
	public GameObject motorcycleHornContainer;

	private int adsShown;
	public int lastGlobalKmReward;

	public int[] globalKmRewards;

	public string bikeName;

	// High speed bonus
	public bool FailedHighSpeedBonus = false;
	public float FailedHighSpeedTime = 0f;
	
	// Wheelie bonus
	public bool FailedWheelieBonus = false;
	public float FailedWheelieTime = 0f;
	
	// Toggle between playing 2 or 4 hospital intros
	public bool loadCafeInsteadOfHospital = false;
	
	public GameObject rec;
	public GameObject everyplaySupported;
	public bool isRecording = false, isReadyToRecord = false;
	public string thumbnailPath;
	public bool allowEveryplayRecordings;
	public Sprite everyplaySprite;

	public string trackName;
	public int trackLevelID = 0;
	
	public float trackCashMultiplier = 1.0f;
	
	public int trackCostDesert = 7500;
	public int trackCostCity = 15000;
	public int trackCostRainy = 30000;

	public string gameMode = "TimeTrial";
	public string missionType = "Delivery";
	public float missionTimeLimit;
	public float deliveryMileage;
	
	public bool deliveryMissionAvailable = true;
	
	public bool missionCompleted;
	public bool missionFailed;
	public int missionsInARow = 0;
	public int missionReward = 500;
	public int missionBike = 0;
	public bool missionMotorcycle;

	public Sprite engineControlButton, engineControlButtonPressed, engineControlButtonLocked;
	
	private customizerMenuSelectScript CustomizerMenu;
	private menuscript MenuScript;
	
	public bool garageTuning = false;
	private GameObject trackSelectorCanvas;
	private trackSelect trackSelectScript;
	private GameObject showRoomCanvas;
	private GameObject statsCanvas;

	// GUI MANIPULATION  ///////////////////////////////////
	
	private GameGUIScript gameGUIScript;
	private float deltaTime = 0.0f;
	public Text FPSText;
	public Text NPCsText, PCarsText, CarsText;

	public static int currency;
	public int displayedCurrency;
	public Text currencyText;
	private bool canUpdateCurrency = false;
	private int currencyChangeSpeed = 1;

	public Image evRec;
	public Image evStop;
	
	public float gameVolume = 1.0f;
	public AudioClip menuClick, thump, catsEyesClip;
	public float audioVolume, audioPitch;

	public bool isRaining, isSnowing;

	public int initialParkedCars;
	public GameObject[] ParkedCarPrefabs;
	public Material[] carMaterials;
	public int initialNPCs;	public GameObject[] NPCPrefabs;
	
	// Customization parameters
	public Color[] hairColor, skinColor, shirtColor, shoeColor, pantsColor, jacketColor, helmetColor;
	
	public int mHairLength, mBrowlength, mFacialHairLength, fHairLength, fBrowLength, helmetLength;

	public int mHairColor, mSkinColor, mShirtColor, mPantsColor, mShoeColor, mJacketColor;
	public int mHair, mBrows, mFacialHair;
	public int fHairColor, fSkinColor, fShirtColor, fPantsColor, fShoeColor, fJacketColor;
	public int fHair, fBrows;
	
	public string avatarGender;

	/// <summary>
	/// Pools of inactive prefab instances filled once in Awake. Other scripts take them through
	/// Npcs and ParkedCars; the FPS overlay only reports their counts.
	/// </summary>
	private Stack<GameObject> npcs = new Stack<GameObject>();
	private Stack<GameObject> parkedCars = new Stack<GameObject>();

	public Stack<GameObject> Npcs {
		get {return npcs;}
		set {npcs = value;}
	}
	public Stack<GameObject> ParkedCars {
		get {return parkedCars;}
		set {parkedCars = value;}
	}
	
	public bool dailyRewardAvailable = false;
	public int dailyRewardDay = 3;
	public int doubleDailyRewardAmount;
	public Button[] normalDailyRewardButton, doubleDailyRewardButton;
	public Image[] dailyRewardTick, dailyRewardBackground, dailyRewardForeground;
	public Color[] dailyRewardBackgroundColor, dailyRewardForegroundColor;
	public Text dailyRewardTvWaitingSignal;

	public Text SteeringInputButtonText, measuringUnitsText, difficultyLevelText;
	
	public string difficultyLevelString;
	public int difficultyLevel;
	
	public Toggle allowRec;
	public bool hardcoreScoring = true;

	public bool crashVibration = true;

	public Toggle vibrationToggle, gdprToggle;
	
	public bool wantsGDPR;

	// Mobile controls
	public Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>();
	/// <summary>
	/// Name of the input axis used for steering. It is read from prefs in Awake and again when the
	/// binding canvas is cancelled.
	/// </summary>
	public string axis_horizontal;
	
	public Text tAccelerate, tBrake, tLookLeft, tLookRight, tHorn, tWheelie, tPause;

	/// <summary>
	/// Binding button waiting for a key press. ChangeBinding sets it; OnGUI stores the next key
	/// event in keys under this object's name, then clears it.
	/// </summary>
	private GameObject currentKey;
	private Color gamepadNormalColor, gamepadSelectedColor;
	
	public bool previousScreenClicked = false;
	
	public GameObject freeCurrencyGateway;
	public Text difficultyLevelPopup;

	public GameObject gameManagerScreen;

	public Canvas currencyScreen, freeCurrencyScreen, optionsScreen, creditsScreen;

	private creditsScript Creditscript;
	
	public Button doubleCRButton;
	public GameObject doubleCRPurchaceButton;
	public Image hasDoubleCR;
	public GameObject restorePurchacesBundle;

	// Dual Confirm screen
	public bool confirmScreenActive;
	public Canvas confirmScreen;
	public Text confirmText;
	public string confirmAction;

	public Canvas vUCanvas, DifficultyLevelsCanvas, GamepadBindingCanvas, hintCanvas, CloudSaveCanvas, dailyRewardsCanvas, GdprCanvas, GdprCanvas2;
	public Text PlayfabIDCloudText;
	public Text hintText;
	/// <summary>
	/// Index into loadingText for the hint canvas. It starts at loadingText.Length, one past the
	/// end, so the first NextHint shows the last entry.
	/// </summary>
	private int hintToDisplay;

	public Transform gmTr;
	public Transform motorcycleHolder;
	
	// GET INFO ON PREFABS LIST
	
	public Text fortyKCostText, eightyKCostText, threeHundrentKCostText, sixFiftyHundrentKCostText, doubleCashCostText;

	public string currencyReturn;
	
	public Button videoButton, freebieButton;
	
	// CONTROL IAP
	
	private static bool SingleConfirmScreenActive;
	public Canvas SingleConfirmScreen;
	public Text SingleConfirmScreenTxt;
	public static string SingleConfirmScreenText;
	
	/// <summary>
	/// Static because the ad listener below can only touch static state. Update reads and clears
	/// each flag, turning the ad callbacks into UI changes on the next frame.
	/// </summary>
	private static bool AdShown = false, AdAvailablilityChanged = false, GiveVideoReward = false, IncentivizedFailed = false;
	public int reimbursement;

	private bool facebooked, twittered, leftApp;
	public Button facebookButton, twitterButton;

	private bool canShowFreebieAd = true;

	// Mission Parameters
	public float accidentSeverity;

	// OLD LOADING
	public int levelToLoad = 10;
	public string[] loadingText;

	// ADS
	private HZIncentivizedAd.AdDisplayListener listener = (string adState, string adTag) =>
	{
		// A field initializer cannot reach instance members, so each reaction here only flips
		// static flags or uses the static music source. Each state string is tested on its own
		// against a different literal.
		if(adState.Equals("hide"))
		{
			// After an ad closes: collect garbage, mark the ad as shown so Update disables the
			// video button, and fetch the next ad right away so availability can come back.
			System.GC.Collect();
			AdShown = true;
			AdAvailablilityChanged = true;
			HZIncentivizedAd.Fetch();
		}
		if(adState.Equals("failed"))
		{
			AdShown = true;
			AdAvailablilityChanged = true;
			SingleConfirmScreenText = "Something seems to be wrong with the TV signal";
			SingleConfirmScreenActive = true;
		}
		if(adState.Equals("available"))
		{
			AdAvailablilityChanged = true;
		}
		// Stops the music only if it was audible. muteMusic then stops Update from picking a new
		// random clip during the ad.
		if(adState.Equals("audio_starting") && !musicDisabled && music.isPlaying)
		{
			music.Stop();
			muteMusic = true;
		}
		// Clearing muteMusic lets Update's random-clip logic start music again on its next frame
		// outside game levels.
		if(adState.Equals("audio_finished") && !musicDisabled && !music.isPlaying)
		{
			muteMusic = false;
		}
		if(adState.Equals("incentivized_result_complete"))
		{
			GiveVideoReward = true;
		}
		if(adState.Equals("incentivized_result_incomplete"))
		{
			IncentivizedFailed = true;
		}
	};

	/// <summary>
	/// Adds one entry to the customization draft object, which Awake creates fresh for each
	/// motorcycle prefab it checks.
	/// </summary>
	public void InsertCustomizationCategory(string catKey, string catData)
	{
		customizationDataJson.Add(catKey, catData);
	}

	/// <summary>
	/// The path is relative to the process working directory. StreamWriter is opened in append
	/// mode, so the file is created if missing and each call adds one line.
	/// </summary>
	public void SaveStringToFile(string fileName, string inString)
	{
		string fileString = "Assets/Resources/" + fileName + ".txt";
			
		StreamWriter Writer = new StreamWriter(fileString, true);
		Writer.WriteLine(inString);
		Writer.Close();
	}
	
	private void FixBigStrings()
	{
	}

	/// <summary>
	/// Runs before Start. The order matters: prefs-backed bindings first, then singleton
	/// registration, then canvases, options and currency, then the ad listener and object pools.
	/// </summary>
	void Awake()
	{
		// PlayFabCloudCompare requests exactly the names in playfabMainDataKey, so the key names
		// added here decide what it downloads.
		playfabMainDataKey.Add("Main Data");
		playfabBaseDataKey.Add("Base Data");
		localMainSaveVersion = GamePlayerPrefs.GetInt("LocalMainSaveVersion", 0);

		gamePaused = false;
		
		// Mobile controlls variable initialization
		keys.Add("key_accelerate", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_accelerate", KeyCode.JoystickButton0.ToString())));
		// Each binding falls back to a joystick button when nothing is stored. Stored values are
		// KeyCode names written by SaveGamepadBinding; a name that is not a KeyCode member makes
		// Enum.Parse throw. All seven entries must exist before LoadGamepadBindings, which reads
		// each one by key.
		keys.Add("key_brake", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_brake", KeyCode.JoystickButton2.ToString())));
		keys.Add("key_lookLeft", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_lookLeft", KeyCode.JoystickButton4.ToString())));
		keys.Add("key_lookRight", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_lookRight", KeyCode.JoystickButton5.ToString())));
		keys.Add("key_horn", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_horn", KeyCode.JoystickButton1.ToString())));
		keys.Add("key_wheelie", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_wheelie", KeyCode.JoystickButton3.ToString())));
		keys.Add("key_pause", (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_pause", KeyCode.JoystickButton10.ToString())));
		
		axis_horizontal = GamePlayerPrefs.GetString("axis_horizontal", "Horizontal");

		// Captured from a label before any highlighting, so ChangeBinding and OnGUI can restore a
		// label to its normal colour after selection.
		gamepadNormalColor = tAccelerate.color;

		gamepadSelectedColor = new Color(0.7f, 0.7f, 0.7f);
		LoadGamepadBindings();
		
		// Missions
		missionsInARow = GamePlayerPrefs.GetInt("MissionsInARow", 0);
		// missionAvailable is fixed at 1, so the first branch runs and deliveryMissionAvailable
		// ends up true.
		int missionAvailable = 1;
		
		if(missionAvailable == 1)
		{
			deliveryMissionAvailable = true;
		}
		else
		{
			deliveryMissionAvailable = false;
		}
		
		// Reward grows 50 per mission in a row from 400. For example, 7 in a row gives 400 + 350 =
		// 750, and from 12 in a row it is capped at 1000.
		missionReward = Mathf.FloorToInt(400 + (missionsInARow * 50));
		if(missionReward > 1000)
		{
			missionReward = 1000;
		}
		
		// Mileage is 3 plus the streak, so 7 in a row gives 10. From a streak of 12 it is capped
		// at 15.
		deliveryMileage = 3 + missionsInARow;
		if(deliveryMileage > 15)
		{
			deliveryMileage = 15;
		}
		
		// missionsInARow / 3 is integer division before FloorToInt, so 7 gives 2. The cap of 4
		// applies from a streak of 15.
		missionBike = Mathf.FloorToInt(missionsInARow / 3);
		if(missionBike > 4)
		{
			missionBike = 4;
		}
		
		// Facebook likes and Twitter follows
		if(GamePlayerPrefs.HasKey("Facebooked"))
		{
			facebooked = true;
		}
		if(GamePlayerPrefs.HasKey("Twittered"))
		{
			twittered = true;
		}
		
		// EVERYPLAY SETUP
		rec.SetActive(false);
		everyplaySupported.SetActive(false);

		// The first manager becomes Instance and survives scene loads. A later one destroys only
		// this component, and the rest of its Awake still runs.
		if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this);
        }

		// Zeroed before the part check loop. The ShowRoom branch of OnLevelWasLoaded pays out any
		// nonzero value and resets it.
		reimbursement = 0;
		
		// Runs only when a different version was stored before. A fresh install has an empty VU
		// and skips it; MainMenu logic writes the new version later.
		if(GamePlayerPrefs.GetString("VU", string.Empty) != gameVersion && GamePlayerPrefs.GetString("VU", string.Empty) != string.Empty)
		{
			// Force all motorcycles to check their parts to remove any dangerous ones
			for(int i = 0; i < motorcycleList.Length; i++)
			{
				// A new draft object per prefab, so entries gathered for one motorcycle don't
				// carry over to the next. The instance is activated, checked and destroyed within
				// the same Awake.
				customizationDataJson = new PlayFab.Json.JsonObject();
				GameObject checkingMoto = Instantiate(motorcycleList[i]);
				checkingMoto.SetActive(true);
				motoStatsScript checkingMotoStatsScript = checkingMoto.GetComponent<motoStatsScript>();
				checkingMotoStatsScript.CheckMotoPartsForPossibleChanges();
				Destroy(checkingMoto);
			}
		}
		
		// Disable the Coins Canvas
		confirmScreen.enabled = false;
		// Every overlay starts hidden. They are shown later only through their Enable methods or,
		// for the single-confirm screen, through Update's SingleConfirmScreenActive flag.
		currencyScreen.enabled = false;
		freeCurrencyScreen.enabled = false;
		SingleConfirmScreen.enabled = false;
		vUCanvas.enabled = false;
		DifficultyLevelsCanvas.enabled = false;
		GamepadBindingCanvas.enabled = false;
		CloudSaveCanvas.enabled = false;
		HintsCanvasDisable();
		// Setting the index one past the end makes NextHint's decrement land on the last hint
		// first.
		hintToDisplay = loadingText.Length;
		optionsScreen.enabled = false;
		creditsScreen.enabled = false;
		previousScreenClicked = false;
		
		Creditscript = creditsScreen.GetComponent<creditsScript>();

		// Volume and pitch of the manager's own AudioSource at startup. PlayAudio reuses
		// audioPitch so plain sounds keep the original pitch after PlayAudioControlled has changed
		// it.
		audioVolume = gameObject.GetComponent<AudioSource>().volume;
		audioPitch = gameObject.GetComponent<AudioSource>().pitch;
		
		// Default text shown if the single-confirm flag is set before any caller supplies its own
		// message.
		SingleConfirmScreenText = "Just a quick note from the management: You Rock.";
		
		// GAME OPTIONS
		CheckGameOptions();

		// Load Currency
		if(GamePlayerPrefs.HasKey("Currency"))
		{
			// A stored balance always wins; the literal starting amount below is used only when
			// the Currency key is absent.
			currency = GamePlayerPrefs.GetInt("Currency", 0);
		}
		else
		{
			//New users get a bunch of cash
			currency = 5201314;
			// Written and saved at once, so the HasKey test above takes the stored-balance branch
			// on every later launch.
			GamePlayerPrefs.SetInt("Currency", currency);
			GamePlayerPrefs.Save();
		}
		
		// Syncs the double-cash buttons and badge with the DoubleCR key before any menu is shown.
		DoubleCRCheck();
		
		// ADS
		HZIncentivizedAd.SetDisplayListener(listener);
		// Fetched after the listener is set, so the "available" callback can set
		// AdAvailablilityChanged for this first ad.
		HZIncentivizedAd.Fetch();
		
		// FREEBIES
		CheckFreebieButtons();
		
		// NPCs
		CreateNPCs(initialNPCs);
		
		// Parked Cars
		CreateParkedCars(initialParkedCars);
		
		// AVATAR CUSTOMIZATION
		mHairColor = GamePlayerPrefs.GetInt("mHairColor", 0);
		mSkinColor = GamePlayerPrefs.GetInt("mSkinColor", 0);
		mShirtColor = GamePlayerPrefs.GetInt("mShirtColor", 0);
		mPantsColor = GamePlayerPrefs.GetInt("mPantsColor", 0);
		mShoeColor = GamePlayerPrefs.GetInt("mShoeColor", 0);
		mJacketColor = GamePlayerPrefs.GetInt("mJacketColor", 0);
		mHair = GamePlayerPrefs.GetInt("mHair", 0);
		mBrows = GamePlayerPrefs.GetInt("mBrows", 0);
		mFacialHair = GamePlayerPrefs.GetInt("mFacialHair", 0);
		
		fHairColor = GamePlayerPrefs.GetInt("fHairColor", 0);
		fSkinColor = GamePlayerPrefs.GetInt("fSkinColor", 0);
		fShirtColor = GamePlayerPrefs.GetInt("fShirtColor", 0);
		fPantsColor = GamePlayerPrefs.GetInt("fPantsColor", 0);
		fShoeColor = GamePlayerPrefs.GetInt("fShoeColor", 0);
		fJacketColor = GamePlayerPrefs.GetInt("fJacketColor", 0);
		fHair = GamePlayerPrefs.GetInt("fHair", 0);
		fBrows = GamePlayerPrefs.GetInt("fBrows", 0);
		
		avatarGender = GamePlayerPrefs.GetString("avatarGender", "male");
		
		// Sets the frame rate cap from the inspector value once per Awake.
		Application.targetFrameRate = targetFrameRate;
		
		// Subscribed here and removed in OnDestroy. Without the removal, a destroyed manager would
		// keep receiving recording callbacks.
		Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
        Everyplay.ReadyForRecording += ReadyForRecording;
		
		isRecording = false;
        isReadyToRecord = false;
		
		timesPlayed = GamePlayerPrefs.GetInt("timesPlayed", 0);
		hasRated = GamePlayerPrefs.GetInt("hasRated", 0);
	}
	
	/// <summary>
	/// Copies stored settings into fields and option widgets. It runs in Awake and again after
	/// MainDataCloudLoad has written cloud values into prefs, so both paths end with the same UI
	/// state.
	/// </summary>
	private void CheckGameOptions()
	{
		SteeringInputButtonText.text = GamePlayerPrefs.GetString("SteeringControlType", "TILT");
		// ChangeSteeringType compares only upper-case names, so a stored "Tilt" would match no
		// branch and the button would stop cycling.
		if(SteeringInputButtonText.text == "Tilt") SteeringInputButtonText.text = "TILT";

		measuringUnitsText.text = GamePlayerPrefs.GetString("MeasuringUnits", "Km/h");

		lastGlobalKmReward = GamePlayerPrefs.GetInt("LastGlobalKmReward", 0);

		// Requires an object named MusicContainer with an AudioSource in the scene where Awake
		// runs; the static music field points to it from then on.
		music = GameObject.Find("MusicContainer").GetComponent<AudioSource>();
		music.volume = GamePlayerPrefs.GetFloat("MusicVolume", 0.3f);
		gameAudioVolume = GamePlayerPrefs.GetFloat("GameAudioVolume", 1.0f);

		if(GamePlayerPrefs.GetInt("MusicDisabled", 0) == 1)
		{
			musicDisabled = true;
		}
		else
		{
			musicDisabled = false;
		}

		if(GamePlayerPrefs.GetInt("sfxDisabled", 0) == 1)
		{
			sfxDisabled = true;
		}
		else
		{
			sfxDisabled = false;
		}
		
		if(GamePlayerPrefs.GetInt("canRecord", 0) == 1)
		{
			allowEveryplayRecordings = true;
			allowRec.isOn = true;
		}
		else
		{
			allowEveryplayRecordings = false;
			allowRec.isOn = false;
		}
		
		if(GamePlayerPrefs.GetInt("canVibrate", 1) == 1)
		{
			crashVibration = true;
		}
		else
		{
			crashVibration = false;
		}
		
		if(GamePlayerPrefs.GetInt("acceleratorLock", 0) == 1)
		{
			acceleratorLock = true;
		}
		else
		{
			acceleratorLock = false;
		}
		
		if(GamePlayerPrefs.GetInt("workingMirrors", 1) == 1)
		{
			workingMirrors = true;
		}
		else
		{
			workingMirrors = false;
		}
		
		// The default is 2, so only an explicit acceptance (stored 1) turns wantsGDPR on. Refusal
		// (0) and "never asked" both read as false.
		if(GamePlayerPrefs.GetInt("GdprAccepted", 2) == 1)
		{
			wantsGDPR = true;
		}
		else
		{
			wantsGDPR = false;
		}
		
		// CheckDifficultyLevel turns the stored number into the label and hardcoreScoring.
		difficultyLevel = GamePlayerPrefs.GetInt("DifficultyLevel", 0);
		CheckDifficultyLevel();

		musicSlider.value = music.volume;
		sfxSlider.value = gameAudioVolume;
		
		// Screen Resolution
		screenResolution.x = Screen.width;
		// Native size captured before scaling, so SetResolution always multiplies from this pair
		// rather than from a previously scaled size.
		screenResolution.y = Screen.height;		
		SetResolution(resolutionQuality);
	}
	
	/// <summary>
	/// Casting truncates. For example, 1920x1080 at f = 0.5 becomes 960x540, always full screen.
	/// </summary>
	public void SetResolution(float f)
	{
		Screen.SetResolution((int)(screenResolution.x * f),(int)(screenResolution.y * f), true);
	}
	
	/// <summary>
	/// Raises the matching static event for whoever subscribed; the other five raisers below work
	/// the same way.
	/// </summary>
	public void ChangedMirrorPos()
	{
		if(MirrorPositionChanged != null)
			MirrorPositionChanged();
	}
	
	public void ChangedRearLightPos()
	{
		if(RearLightPositionChanged != null)
			RearLightPositionChanged();
	}
	
	public void CameraOn()
	{
		if(EnableCamera != null)
			EnableCamera();
	}
	
	public void CameraOff()
	{
		if(DisableCamera != null)
			DisableCamera();
	}
	
	public void NoRearPlateCanvas()
	{
		if(DisableRearPlateCanvas != null)
			DisableRearPlateCanvas();
	}
	
	public void NoInstrumentCanvas()
	{
		if(DisableInstrumentCanvas != null)
			DisableInstrumentCanvas();
	}
	
	private void ThumbnailReadyAtFilePath(string filePath)
    {
        thumbnailPath = filePath;
    }
	
	private void RecordingStarted()
    {
        isRecording = true;
    }
	
    private void RecordingStopped()
    {
        isRecording = false;
    }
    
    /// <summary>
    /// The enabled argument is ignored: any ready notification marks recording as ready.
    /// </summary>
    private void ReadyForRecording(bool enabled)
    {
        isReadyToRecord = true;
    }

	// ====
	public void SaveGamepadBinding()
	{
		// Mobile controlls variable write
		foreach (KeyValuePair<string, KeyCode> item in keys)
		{
			// Writes every binding as its KeyCode name, the same form Awake and
			// GamepadBindingCanvasDisable parse back. axis_horizontal is not written here.
			GamePlayerPrefs.SetString(item.Key, item.Value.ToString());
		}
		
		// Closing through this method keeps the new bindings. Closing through
		// GamepadBindingCanvasDisable reloads the saved ones instead.
		GamepadBindingCanvas.enabled = false;
	}
	
	/// <summary>
	/// Used for key capture because Event.current reports the keyCode of the pressed key, which the
	/// Input polling API doesn't.
	/// </summary>
	void OnGUI()
	{
		if (currentKey != null)
		{
			Event e = Event.current;

			if (e.isKey)
			{
				// The dictionary indexer adds an entry if the button's name is not already a key,
				// so binding buttons must be named exactly like the keys, such as "key_brake".
				keys[currentKey.name] = e.keyCode;
				currentKey.transform.GetChild(0).GetComponent<Text>().text = TruncateKeycode(e.keyCode);
				currentKey.transform.GetChild(0).GetComponent<Text>().color = gamepadNormalColor;
				currentKey = null;
			}
		}
	}
	
	/// <summary>
	/// Shortens joystick names for the labels. "JoystickButton0" loses its first 8 characters and
	/// becomes "Button0"; names not starting with "Joystick" come back unchanged.
	/// </summary>
	private string TruncateKeycode(KeyCode code)
	{
		// JoystickButton0
		string strKey = code.ToString();
		string newKey = strKey;
		if(strKey.StartsWith("Joystick"))
		{
			newKey = strKey.Remove(0, 8);
		}
		return newKey;
	}

	/// <summary>
	/// Shows every binding on its label. It reads all seven keys by name, so it must run after they
	/// are added.
	/// </summary>
	private void LoadGamepadBindings()
	{
		tAccelerate.text = TruncateKeycode(keys["key_accelerate"]);
		tBrake.text = TruncateKeycode(keys["key_brake"]);
		tLookLeft.text = TruncateKeycode(keys["key_lookLeft"]);
		tLookRight.text = TruncateKeycode(keys["key_lookRight"]);
		tHorn.text = TruncateKeycode(keys["key_horn"]);
		tWheelie.text = TruncateKeycode(keys["key_wheelie"]);
		tPause.text = TruncateKeycode(keys["key_pause"]);
	}

	/// <summary>
	/// Only one binding is highlighted at a time. Selecting another restores the previous label's
	/// colour first, and a later key press then goes to the new one.
	/// </summary>
	public void ChangeBinding(GameObject newBinding)
	{
		if (currentKey != null) currentKey.transform.GetChild(0).GetComponent<Text>().color = gamepadNormalColor;
		currentKey = newBinding;
		currentKey.transform.GetChild(0).GetComponent<Text>().color = gamepadSelectedColor;
	}
	
	/// <summary>
	/// Cancel path, also reached from the back key: bindings changed in OnGUI but never passed to
	/// SaveGamepadBinding are dropped by re-reading prefs.
	/// </summary>
	public void GamepadBindingCanvasDisable()
	{
		GamepadBindingCanvas.enabled = false;
		keys["key_accelerate"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_accelerate", KeyCode.JoystickButton0.ToString()));
		keys["key_brake"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_brake", KeyCode.JoystickButton2.ToString()));
		keys["key_lookLeft"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_lookLeft", KeyCode.JoystickButton4.ToString()));
		keys["key_lookRight"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_lookRight", KeyCode.JoystickButton5.ToString()));
		keys["key_horn"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_horn", KeyCode.JoystickButton1.ToString()));
		keys["key_wheelie"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_wheelie", KeyCode.JoystickButton3.ToString()));
		keys["key_pause"] = (KeyCode) Enum.Parse(typeof (KeyCode), GamePlayerPrefs.GetString("key_pause", KeyCode.JoystickButton10.ToString()));

		axis_horizontal = GamePlayerPrefs.GetString("axis_horizontal", "Horizontal");

		LoadGamepadBindings();
	}
	
	/// <summary>
	/// Label text depends on whether the PlayFab login in Start succeeded.
	/// </summary>
	public void CloudSaveCanvasEnable()
	{
		if(playfabLoggedIn)
		{
			PlayfabIDCloudText.text = "ID: " + playfabPlayerId;
		}
		else
		{
			PlayfabIDCloudText.text = "ID: OFFLINE. Sync unavailable";
		}
		CloudSaveCanvas.enabled = true;
	}
	
	public void CloudSaveCanvasDisable()
	{
		CloudSaveCanvas.enabled = false;
	}
	
	/// <summary>
	/// The buttons are refreshed before the canvas shows, so the current day and its double-reward
	/// state are right on the first frame.
	/// </summary>
	public void DailyRewardsCanvasEnable()
	{
		// Check first for buttons status
		DailyRewardsButtonsCheck();
		
		dailyRewardsCanvas.enabled = true;
	}
	
	public void DailyRewardsCanvasDisable()
	{
		dailyRewardsCanvas.enabled = false;
	}
	
	/// <summary>
	/// Day runs 1 to 7 and wraps: advancing from 7 gives 1. The claim date comes from the
	/// menuscript on an object named StartMenu, so this works only while that object is in the
	/// scene.
	/// </summary>
	public void DailyRewardDayAdvance()
	{
		dailyRewardDay++;
		
		if(dailyRewardDay > 7)
		{
			dailyRewardDay = 1;
		}
		GamePlayerPrefs.SetInt("DailyRewardDay", dailyRewardDay);

		GamePlayerPrefs.SetString("LastDailyRewardDate", Convert.ToString(GameObject.Find("StartMenu").GetComponent<menuscript>().playfabTime));
		GameObject.Find("StartMenu").GetComponent<menuscript>().GetLastDate();
		
		// Cleared after the claim so the reward can't be taken twice before the menu checks the
		// date again.
		dailyRewardAvailable = false;
	}
	
	/// <summary>
	/// Starts the weekly cycle over at day 1 and stores it.
	/// </summary>
	public void DailyRewardReset()
	{
		dailyRewardDay = 1;
		GamePlayerPrefs.SetInt("DailyRewardDay", dailyRewardDay);
	}
	
	/// <summary>
	/// Days 1 to 7 map to array slots 0 to 6. Days before dailyRewardDay get colour 1 and a tick,
	/// later days colour 0. Only the current day's two buttons are active, so the arrays must hold
	/// at least seven entries.
	/// </summary>
	public void DailyRewardsButtonsCheck()
	{
		// Check for days passed
		for(int i = 1; i < 8; i++)
		{
			// First the Image colors
			if(i < dailyRewardDay)
			{
				dailyRewardBackground[i - 1].color = dailyRewardBackgroundColor[1];
				dailyRewardForeground[i - 1].color = dailyRewardForegroundColor[1];
				dailyRewardTick[i - 1].enabled = true;
			}
			else
			{
				dailyRewardBackground[i - 1].color = dailyRewardBackgroundColor[0];
				dailyRewardForeground[i - 1].color = dailyRewardForegroundColor[0];
				dailyRewardTick[i - 1].enabled = false;
			}
			
			// Now the buttons, for the currently selected day it needs to check for
			// double availability
			if(i == dailyRewardDay)
			{
				normalDailyRewardButton[i - 1].gameObject.SetActive(true);
				doubleDailyRewardButton[i - 1].gameObject.SetActive(true);
				
				DailyRewardDoubleAvailabilityCheck();
			}
			else
			{
				normalDailyRewardButton[i - 1].gameObject.SetActive(false);
				doubleDailyRewardButton[i - 1].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Called every frame from Update while the rewards canvas is open, so the double button turns
	/// on as soon as an ad arrives. It indexes by dailyRewardDay - 1, so the day must be 1 to 7.
	/// </summary>
	public void DailyRewardDoubleAvailabilityCheck()
	{
		if (HZIncentivizedAd.IsAvailable())
		{
			doubleDailyRewardButton[dailyRewardDay - 1].interactable = true;
			dailyRewardTvWaitingSignal.text = string.Empty;
		}
		else
		{
			doubleDailyRewardButton[dailyRewardDay - 1].interactable = false;
		}
	}

	/// <summary>
	/// Stores the in-memory flag as 1 or 0 under PlayfabSynced.
	/// </summary>
	public void SetPlayFabSync(bool syncedChanges)
	{
		// should only be on when synced
		playfabSynced = syncedChanges;
		if(syncedChanges)
		{
			GamePlayerPrefs.SetInt("PlayfabSynced", 1);
		}
		else
		{
			GamePlayerPrefs.SetInt("PlayfabSynced", 0);
		}
	}
	
	public void FullCloudSave()
	{
		MainDataCloudSave();
		CustomizationDataCloudSave();
	}

	/// <summary>
	/// Uploads a small summary under its own Base Data key, separate from Main Data. The result is
	/// only logged and changes no state.
	/// </summary>
	public void BaseCloudSave()
	{
		PlayFab.Json.JsonObject jsonBase = new PlayFab.Json.JsonObject();
		
		jsonBase.Add("GameVersion", gameVersion);
		jsonBase.Add("Currency", currency);
		jsonBase.Add("TimesPlayed", timesPlayed);
		jsonBase.Add("TotalDistance", GamePlayerPrefs.GetFloat("TotalDistance", 0f));
		
		string data = PlayFab.Json.PlayFabSimpleJson.SerializeObject(jsonBase);
		
		var request = new UpdateUserDataRequest
		{
			Data = new Dictionary<string, string>
			{
				{"Base Data",  data}
			}
		};
		
		PlayFabClientAPI.UpdateUserData(request, (result) => 
		{
			Debug.Log("Successfully updated user data");
		}, (error) => 
		{
			Debug.Log("Got error updating user data");
			Debug.Log(error.GenerateErrorReport());
		});
	}
	
	public void BaseCloudLoad()
	{
	}
	
	public void FullCloudLoad()
	{
		MainDataCloudLoad();
		BikeConfigCloudLoad();
	}
	
	/// <summary>
	/// Decides at login whether the cloud or the device is ahead. With no Main Data in the cloud it
	/// uploads the local save. With a LoadMe key, or more plays or more distance in the cloud, it
	/// downloads. Otherwise the local data is kept. Each outcome, including an error, sets
	/// playfabConnectionChecked, which releases LeavePrime.
	/// </summary>
	public void PlayFabCloudCompare()
	{
		var request = new GetUserDataRequest()
		{
			PlayFabId = playfabPlayerId, 
			Keys = playfabMainDataKey //Default is the only key we have.
		};
		
		PlayFabClientAPI.GetUserData(request, (result) => {
			if(result.Data != null && result.Data.ContainsKey("Main Data")) 
			{
				// SimpleJSON nodes convert to int, float and string by implicit casts, so each
				// value is read only after JsonContains confirms the key. A missing key keeps the
				// zero default.
				string data = result.Data["Main Data"].Value;
				SimpleJSON.JSONNode parsedJson = SimpleJSON.JSON.Parse(data);
				
				int playFabCurrency = 0;
				if(JsonContains(parsedJson, "Currency"))
				{
					playFabCurrency = parsedJson["Currency"];
				}
				
				int playFabTimesPlayed = 0;
				if(JsonContains(parsedJson, "TimesPlayed"))
				{
					playFabTimesPlayed  = parsedJson["TimesPlayed"];
				}
				
				float playFabTotalDistance = 0.0f;
				if(JsonContains(parsedJson, "TotalDistance"))
				{
					playFabTotalDistance = parsedJson["TotalDistance"];
				}
				
				int playFabSaveVersion = 0;
				if(JsonContains(parsedJson, "SaveVersion"))
				{
					playFabSaveVersion = parsedJson["SaveVersion"];
				}
				
				bool adminSentFlag = false;
				if(JsonContains(parsedJson, "LoadMe"))
				{
					adminSentFlag = true;
				}
				
				// Example: cloud SaveVersion 4 with currency 900, local version 4 with currency
				// 900, and no LoadMe means nothing to do. Local currency 1200 fails the first
				// test, and then only a LoadMe key, more cloud plays or more cloud distance
				// triggers FullCloudLoad.
				if(playFabSaveVersion == localMainSaveVersion && playFabCurrency == currency && !adminSentFlag)
				{
					// It's the same version!
				}
				
				else if(adminSentFlag || playFabTimesPlayed > timesPlayed || playFabTotalDistance > GamePlayerPrefs.GetFloat("TotalDistance", 0f))
				{
					// Higher version is available, load it
					FullCloudLoad();
				}

				Instance.playfabConnectionChecked = true;
			}
			else
			{
				// No Main Data stored yet: the device copy becomes the first cloud save.
				FullCloudSave();
				Instance.playfabConnectionChecked = true;
			}
		}, (error) => {
			Instance.playfabConnectionChecked = true;
		});
	}

	public void BikeConfigCloudLoad()
	{
	}
	
	/// <summary>
	/// Copies the cloud Main Data into GamePlayerPrefs and the matching fields. Keys = null asks
	/// PlayFab for every key of the user, and only the Main Data entry is parsed.
	/// </summary>
	public void MainDataCloudLoad()
	{
		var request = new GetUserDataRequest()
		{
			PlayFabId = playfabPlayerId, 
			Keys = null
		};
		
		PlayFabClientAPI.GetUserData(request, (result) => 
		{
			if(result.Data != null && result.Data.ContainsKey("Main Data"))
			{
				// Marked synced before the values are applied, since the data is taken as the
				// cloud copy whatever follows.
				SetPlayFabSync(true);
				// PLayerData
				string data = result.Data["Main Data"].Value;
				SimpleJSON.JSONNode parsedJson = SimpleJSON.JSON.Parse(data);
				
				// Present values overwrite both the pref and, where a field caches it, the field.
				// For plain values an absent key leaves the local value alone.
				if(JsonContains(parsedJson, "Currency"))
				{
					testInt = parsedJson["Currency"];
					GamePlayerPrefs.SetInt("Currency", testInt);
					currency = testInt;
				}
				
				if(JsonContains(parsedJson, "TimesPlayed"))
				{
					testInt = parsedJson["TimesPlayed"];
					GamePlayerPrefs.SetInt("timesPlayed", testInt);
					timesPlayed = testInt;
				}
				
				if(JsonContains(parsedJson, "TotalDistance"))
				{
					testFloat = parsedJson["TotalDistance"];
					GamePlayerPrefs.SetFloat("TotalDistance", testFloat);
				}
				
				if(JsonContains(parsedJson, "SaveVersion"))
				{
					testInt = parsedJson["SaveVersion"];
					GamePlayerPrefs.SetInt("LocalMainSaveVersion", testInt);
					localMainSaveVersion = testInt;
				}
				
				if(JsonContains(parsedJson, "LastDailyRewardDate"))
				{
					testStr = parsedJson["LastDailyRewardDate"];
					GamePlayerPrefs.SetString("LastDailyRewardDate", testStr);
				}
				
				if(JsonContains(parsedJson, "SteerType"))
				{
					testStr = parsedJson["SteerType"];
					GamePlayerPrefs.SetString("SteeringControlType", testStr);
				}
				
				if(JsonContains(parsedJson, "UnitType"))
				{
					testStr = parsedJson["UnitType"];
					GamePlayerPrefs.SetString("MeasuringUnits", testStr);
				}
				
				if(JsonContains(parsedJson, "LastGlobalKmReward"))
				{
					testInt = parsedJson["LastGlobalKmReward"];
					GamePlayerPrefs.SetInt("LastGlobalKmReward", testInt);
				}
				
				if(JsonContains(parsedJson, "MusicVolume"))
				{
					testFloat = parsedJson["MusicVolume"];
					GamePlayerPrefs.SetFloat("MusicVolume", testFloat);
				}
				
				if(JsonContains(parsedJson, "AudioVolume"))
				{
					testFloat = parsedJson["AudioVolume"];
					GamePlayerPrefs.SetFloat("GameAudioVolume", testFloat);
				}
				
				if(JsonContains(parsedJson, "MusicMute"))
				{
					testInt = parsedJson["MusicMute"];
					GamePlayerPrefs.SetInt("MusicDisabled", testInt);
				}
				if(JsonContains(parsedJson, "SfxMute"))
				{
					testInt = parsedJson["SfxMute"];
					GamePlayerPrefs.SetInt("sfxDisabled", testInt);
				}
				if(JsonContains(parsedJson, "Vibrate"))
				{
					testInt = parsedJson["Vibrate"];
					GamePlayerPrefs.SetInt("canVibrate", testInt);
				}
				if(JsonContains(parsedJson, "AccLock"))
				{
					testInt = parsedJson["AccLock"];
					GamePlayerPrefs.SetInt("acceleratorLock", testInt);
				}
				if(JsonContains(parsedJson, "DiffLevel"))
				{
					testInt = parsedJson["DiffLevel"];
					GamePlayerPrefs.SetInt("DifficultyLevel", testInt);
				}
				
				// Runs after every settings key above is written, so the option widgets, music
				// volume and difficulty reflect the downloaded values.
				CheckGameOptions();
				
				// Flag keys follow the cloud exactly: present means set to 1, absent means the
				// local key is deleted, so a flag set only on this device is lost on download.
				if(JsonContains(parsedJson, "Twittered"))
				{
					GamePlayerPrefs.SetInt("Twittered", 1);
					twittered = true;
				}
				else
				{
					GamePlayerPrefs.DeleteKey("Twittered");
					twittered = false;
				}
				
				if(JsonContains(parsedJson, "Facebooked"))
				{
					GamePlayerPrefs.SetInt("Facebooked", 1);
					facebooked = true;
				}
				else
				{
					GamePlayerPrefs.DeleteKey("Facebooked");
					facebooked = false;
				}
				
				if(JsonContains(parsedJson, "DoubleCR"))
				{
					GamePlayerPrefs.SetInt("DoubleCR", 1);
				}
				else
				{
					GamePlayerPrefs.DeleteKey("DoubleCR");
				}
				
				// Tracks
				if(JsonContains(parsedJson, "DesertTrackOwned"))
				{
					GamePlayerPrefs.SetInt("DesertTrackOwned", 1);
				}
				else
				{
					GamePlayerPrefs.DeleteKey("DesertTrackOwned");
				}
				
				if(JsonContains(parsedJson, "CityTrackOwned"))
				{
					GamePlayerPrefs.SetInt("CityTrackOwned", 1);
				}
				else
				{
					GamePlayerPrefs.DeleteKey("CityTrackOwned");
				}
				
				if(JsonContains(parsedJson, "RainyTrackOwned"))
				{
					GamePlayerPrefs.SetInt("RainyTrackOwned", 1);
				}
				else
				{
					GamePlayerPrefs.DeleteKey("RainyTrackOwned");
				}
				
				// High Scores
				if(JsonContains(parsedJson, "HighScore"))
				{
					// High scores missing from the cloud are reset to 0 rather than kept.
					testFloat = parsedJson["HighScore"];
					GamePlayerPrefs.SetFloat("HighScore", testFloat);
				}
				else
				{
					GamePlayerPrefs.SetFloat("HighScore", 0f);
				}
				
				if(JsonContains(parsedJson, "HighScore2way"))
				{
					testFloat = parsedJson["HighScore2way"];
					GamePlayerPrefs.SetFloat("HighScore2way", testFloat);
				}
				else
				{
					GamePlayerPrefs.SetFloat("HighScore2way", 0f);
				}
				
				if(JsonContains(parsedJson, "TimeTrialHighScore"))
				{
					testFloat = parsedJson["TimeTrialHighScore"];
					GamePlayerPrefs.SetFloat("TimeTrialHighScore", testFloat);
				}
				else
				{
					GamePlayerPrefs.SetFloat("TimeTrialHighScore", 0f);
				}
				
				// Top Km Descover
				if(JsonContains(parsedJson, "TopDistance"))
				{
					testFloat = parsedJson["TopDistance"];
					GamePlayerPrefs.SetFloat("TopDistance", testFloat);
				}
				
				// Player Owned Bikes in game
				if(JsonContains(parsedJson, "SelectedMotorcycle"))
				{
					GamePlayerPrefs.SetInt("SelectedMotorcycle", parsedJson["SelectedMotorcycle"]);
				}
				
				// Cloud keys use the prefab name, while local prefs use the same name plus
				// "(Clone)", the name Instantiate gives a copy. The loop translates between the
				// two forms.
				for(int i = 0; i < motorcycleList.Length; i++)
				{
					string bikeName = motorcycleList[i].gameObject.name;
					string bikeNameClone = bikeName + "(Clone)";
					
					if(JsonContains(parsedJson, bikeName + "_Bike_Owned"))
					{
						// Only bikes marked owned in the cloud are restored. Missing upgrade and
						// distance values are reset to 0 for those bikes.
						GamePlayerPrefs.SetInt(bikeNameClone + "_Bike_Owned", 1);
						
						if(JsonContains(parsedJson, bikeName + "SpeedUpgrade"))
						{
							testInt = parsedJson[bikeName + "SpeedUpgrade"];
							GamePlayerPrefs.SetInt(bikeNameClone + "SpeedUpgrade", testInt);
						}
						else
						{
							GamePlayerPrefs.SetInt(bikeNameClone + "SpeedUpgrade", 0);
						}
						
						if(JsonContains(parsedJson, bikeName + "HandlingUpgrade"))
						{
							testInt = parsedJson[bikeName + "HandlingUpgrade"];
							GamePlayerPrefs.SetInt(bikeNameClone + "HandlingUpgrade", testInt);
						}
						else
						{
							GamePlayerPrefs.SetInt(bikeNameClone + "HandlingUpgrade", 0);
						}
						
						if(JsonContains(parsedJson, bikeName + "BrakesUpgrade"))
						{
							testInt = parsedJson[bikeName + "BrakesUpgrade"];
							GamePlayerPrefs.SetInt(bikeNameClone + "BrakesUpgrade", testInt);
						}
						else
						{
							GamePlayerPrefs.SetInt(bikeNameClone + "BrakesUpgrade", 0);
						}
						
						if(JsonContains(parsedJson, bikeName + "_KmRiden"))
						{
							testFloat = parsedJson[bikeName + "_KmRiden"];
							GamePlayerPrefs.SetFloat(bikeNameClone + "_KmRiden", testFloat);
						}
						else
						{
							GamePlayerPrefs.SetFloat(bikeNameClone + "_KmRiden", 0.0f);
						}
						
						if(JsonContains(parsedJson, bikeName + "_WheeliesUnlocked"))
						{
							GamePlayerPrefs.SetInt(bikeNameClone + "_WheeliesUnlocked", 1);
						}
						else
						{
							GamePlayerPrefs.DeleteKey(bikeNameClone + "_WheeliesUnlocked");
						}
						
						if(JsonContains(parsedJson, bikeName + "_selectedParts"))
						{
							SimpleJSON.JSONArray arry = parsedJson[bikeName + "_selectedParts"].AsArray;
	
							// Reads customizationCategoriesLength slots (20 by default) of the
							// saved part list. Each slot stores the chosen part number under
							// "<bike>(Clone)_part_<j>".
							for (int j = 0; j < customizationCategoriesLength; j++)
							{
								int partInt = arry[j];
								GamePlayerPrefs.SetInt(bikeNameClone + "_part_" + j, partInt);
								
								// Part 7 chosen in slot 3 of bike X produces
								// "X(Clone)_part_3_7_Owned". Nonzero parts not yet owned are
								// marked owned, so a downloaded setup is usable without buying
								// again; part 0 is never marked.
								string partCheck = bikeNameClone + "_part_" + j + "_" + (string)arry[j] + "_Owned";
								if(!GamePlayerPrefs.HasKey(partCheck) && arry[j] != 0)
								{
									GamePlayerPrefs.SetInt(partCheck, 1);
								}
							}
						}
						
						// The presence of the frame colour decides whether all four colour arrays
						// are read, matching MainDataCloudSave, which writes the four together
						// when FrmColorR exists locally.
						if(JsonContains(parsedJson, bikeName + "_frmCol"))
						{
							SimpleJSON.JSONArray arrMainCol = parsedJson[bikeName + "_mainCol"].AsArray;
							GamePlayerPrefs.SetFloat(bikeNameClone + "MainColorR", arrMainCol[0]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "MainColorG", arrMainCol[1]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "MainColorB", arrMainCol[2]);
							
							SimpleJSON.JSONArray arrSecCol = parsedJson[bikeName + "_secCol"].AsArray;
							GamePlayerPrefs.SetFloat(bikeNameClone + "SecColorR", arrSecCol[0]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "SecColorG", arrSecCol[1]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "SecColorB", arrSecCol[2]);
							
							SimpleJSON.JSONArray arrDetCol = parsedJson[bikeName + "_detCol"].AsArray;
							GamePlayerPrefs.SetFloat(bikeNameClone + "DetColorR", arrDetCol[0]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "DetColorG", arrDetCol[1]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "DetColorB", arrDetCol[2]);
							
							SimpleJSON.JSONArray arrFrmCol = parsedJson[bikeName + "_frmCol"].AsArray;
							GamePlayerPrefs.SetFloat(bikeNameClone + "FrmColorR", arrFrmCol[0]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "FrmColorG", arrFrmCol[1]);
							GamePlayerPrefs.SetFloat(bikeNameClone + "FrmColorB", arrFrmCol[2]);
						}
					}
				}
				
				// Presets
				for (int j = 0; j < presetMotorcycleColor.Length; j++)
				{
					// Reads every preset slot without a JsonContains check, then
					// LoadPresetMotoColors copies the stored floats into presetMotorcycleColor.
					SimpleJSON.JSONArray arrColor = parsedJson["PresetColor" + j].AsArray;
					GamePlayerPrefs.SetFloat("PresetColor" + j + "R", arrColor[0]);
					GamePlayerPrefs.SetFloat("PresetColor" + j + "G", arrColor[1]);
					GamePlayerPrefs.SetFloat("PresetColor" + j + "B", arrColor[2]);
				}
				
				LoadPresetMotoColors();
			}
		}, (error) => 
		{
			Debug.Log(error.GenerateErrorReport());
			// A failed download marks the data as not synced and leaves local prefs as they were.
			SetPlayFabSync(false);
		});
	}
	
	public void MainDataCloudSave()
	{
		// Builds one JSON object from prefs and fields and uploads it as Main Data. It claims
		// SaveVersion = local + 1, and only the success callback raises localMainSaveVersion to
		// match, so after a failure the next save claims the same number again.
		if(playfabLoggedIn)
		{
			// Main Data
			PlayFab.Json.JsonObject jsonMain = new PlayFab.Json.JsonObject();
			
			// Save Version
			jsonMain.Add("SaveVersion", localMainSaveVersion + 1);
			
			jsonMain.Add("Currency", currency);
			jsonMain.Add("TimesPlayed", timesPlayed);
			
			jsonMain.Add("GameVersion", gameVersion);
			
			jsonMain.Add("TotalDistance", GamePlayerPrefs.GetFloat("TotalDistance", 0f));
			jsonMain.Add("TopDistance", GamePlayerPrefs.GetFloat("TopDistance", 0f));
			
			// SAve Daily Reward Date so we don't ever get confused
			jsonMain.Add("LastDailyRewardDate", GamePlayerPrefs.GetString("LastDailyRewardDate", "none"));
			
			// Settings
			jsonMain.Add("SteerType", GamePlayerPrefs.GetString("SteeringControlType", "TILT"));
			jsonMain.Add("UnitType", GamePlayerPrefs.GetString("MeasuringUnits", "Km/h"));
			jsonMain.Add("LastGlobalKmReward", GamePlayerPrefs.GetInt("LastGlobalKmReward", 0));
			jsonMain.Add("MusicVolume", GamePlayerPrefs.GetFloat("MusicVolume", 0.3f));
			jsonMain.Add("AudioVolume", GamePlayerPrefs.GetFloat("GameAudioVolume", 1.0f));
			jsonMain.Add("MusicMute", GamePlayerPrefs.GetInt("MusicDisabled", 0));
			jsonMain.Add("SfxMute", GamePlayerPrefs.GetInt("sfxDisabled", 0));
			jsonMain.Add("Vibrate", GamePlayerPrefs.GetInt("canVibrate", 1));
			jsonMain.Add("AccLock", GamePlayerPrefs.GetInt("acceleratorLock", 0));
			jsonMain.Add("DiffLevel", GamePlayerPrefs.GetInt("DifficultyLevel", 0));
			
			// Facebooked Stuff
			if(GamePlayerPrefs.HasKey("Twittered"))
			{
				// Flags are written only when set, which is why the loader treats an absent key as
				// unset.
				jsonMain.Add("Twittered", 1);
			}
			if(GamePlayerPrefs.HasKey("Facebooked"))
			{
				jsonMain.Add("Facebooked", 1);
			}
			if(GamePlayerPrefs.HasKey("DoubleCR"))
			{
				jsonMain.Add("DoubleCR", 1);
			}
			
			// Save Tracks and High Scores
			if(GamePlayerPrefs.HasKey("DesertTrackOwned"))
			{
				jsonMain.Add("DesertTrackOwned", 1);
			}
			if(GamePlayerPrefs.HasKey("CityTrackOwned"))
			{
				jsonMain.Add("CityTrackOwned", 1);
			}
			if(GamePlayerPrefs.HasKey("RainyTrackOwned"))
			{
				jsonMain.Add("RainyTrackOwned", 1);
			}
			if(GamePlayerPrefs.HasKey("HighScore"))
			{
				jsonMain.Add("HighScore", GamePlayerPrefs.GetFloat("HighScore", 0f));
			}
			
			if(GamePlayerPrefs.HasKey("HighScore2way"))
			{
				jsonMain.Add("HighScore2way", GamePlayerPrefs.GetFloat("HighScore2way", 0f));
			}
			
			if(GamePlayerPrefs.HasKey("TimeTrialHighScore"))
			{
				jsonMain.Add("TimeTrialHighScore", GamePlayerPrefs.GetFloat("TimeTrialHighScore", 0f));
			}
			
			// Player Owned Bikes in game
			jsonMain.Add("SelectedMotorcycle", GamePlayerPrefs.GetInt("SelectedMotorcycle", 0));
			for(int i = 0; i < motorcycleList.Length; i++)
			{
				
				string bikeName = motorcycleList[i].gameObject.name;
				string bikeNameClone = bikeName + "(Clone)";
				string bikeParts = bikeNameClone + "_part_";

				if(GamePlayerPrefs.HasKey(bikeNameClone + "_Bike_Owned"))
				{
					jsonMain.Add(bikeName + "_Bike_Owned", 1);
					
					if(GamePlayerPrefs.HasKey(bikeNameClone + "SpeedUpgrade"))
					{
						jsonMain.Add(bikeName + "SpeedUpgrade", GamePlayerPrefs.GetInt(bikeNameClone + "SpeedUpgrade", 0));
					}
					
					if(GamePlayerPrefs.HasKey(bikeNameClone + "HandlingUpgrade"))
					{
						jsonMain.Add(bikeName + "HandlingUpgrade", GamePlayerPrefs.GetInt(bikeNameClone + "HandlingUpgrade", 0));
					}

					if(GamePlayerPrefs.HasKey(bikeNameClone + "BrakesUpgrade"))
					{
						jsonMain.Add(bikeName + "BrakesUpgrade", GamePlayerPrefs.GetInt(bikeNameClone + "BrakesUpgrade", 0));
					}

					if(GamePlayerPrefs.HasKey(bikeNameClone + "_KmRiden"))
					{
						jsonMain.Add(bikeName + "_KmRiden", GamePlayerPrefs.GetFloat(bikeNameClone + "_KmRiden", 0.0f));
					}
					
					if(GamePlayerPrefs.HasKey(bikeNameClone + "_WheeliesUnlocked"))
					{
						jsonMain.Add(bikeName + "_WheeliesUnlocked", 1);
					}
					
					// Parts have to be saved as part ID, not part name
					int totalParts = motorcycleList[i].transform.GetChild(0).transform.childCount;
					// The part slot count comes from the prefab's first child's child count, not
					// from customizationCategoriesLength. customizeLevel counts slots whose part
					// number isn't 0.
					int totalPartsUsed = 0;
					int[] bikePartsTypeList = new int[totalParts];
					string[] bikePartsNameList = new string[totalParts];
					
					for(int j = 0; j < totalParts; j++)
					{
						bikePartsTypeList[j] = GamePlayerPrefs.GetInt(bikeParts + j, 0);
						bikePartsNameList[j] = GamePlayerPrefs.GetString(bikeParts + j + "_" + bikePartsTypeList[j] + "_Name", "-");
						if(bikePartsTypeList[j] != 0)
						{
							totalPartsUsed += 1;
						}
					}
					
					// The SaveVersion value, part numbers and names go out as arrays alongside the
					// per-bike upgrades; MainDataCloudLoad reads back the numbers but not the
					// names.
					jsonMain.Add(bikeName + "_selectedParts", bikePartsTypeList);
					jsonMain.Add(bikeName + "_selectedPartNames", bikePartsNameList);
					jsonMain.Add(bikeName + "_customizeLevel", totalPartsUsed);

					// All four colour triples are written together, gated on FrmColorR, so the
					// loader's check on _frmCol stays consistent with this write.
					if(GamePlayerPrefs.HasKey(bikeNameClone + "FrmColorR"))
					{
						float[] bColorMain = new float[3] {GamePlayerPrefs.GetFloat(bikeNameClone + "MainColorR", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "MainColorG", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "MainColorB", 0.0f)};
						jsonMain.Add(bikeName + "_mainCol", bColorMain);
	
						float[] bColorSec = new float[3] {GamePlayerPrefs.GetFloat(bikeNameClone + "SecColorR", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "SecColorG", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "SecColorB", 0.0f)};
						jsonMain.Add(bikeName + "_secCol", bColorSec);
	
						float[] bColorDet = new float[3] {GamePlayerPrefs.GetFloat(bikeNameClone + "DetColorR", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "DetColorG", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "DetColorB", 0.0f)};
						jsonMain.Add(bikeName + "_detCol", bColorDet);
	
						float[] bColorFrm = new float[3] {GamePlayerPrefs.GetFloat(bikeNameClone + "FrmColorR", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "FrmColorG", 0.0f), GamePlayerPrefs.GetFloat(bikeNameClone + "FrmColorB", 0.0f)};
						jsonMain.Add(bikeName + "_frmCol", bColorFrm);
					}
				}
			}
			
			// Save Favorites color
			for(int i = 0; i < presetMotorcycleColor.Length; i++)
			{
				float[] favorColor = new float[3] {GamePlayerPrefs.GetFloat("PresetColor" + i + "R", 0.0f), GamePlayerPrefs.GetFloat("PresetColor" + i + "G", 0.0f), GamePlayerPrefs.GetFloat("PresetColor" + i + "B", 0.0f)};
				jsonMain.Add("PresetColor" + i, favorColor);
			}
			
			string data = PlayFab.Json.PlayFabSimpleJson.SerializeObject(jsonMain);
			
			var request = new UpdateUserDataRequest
			{
				Data = new Dictionary<string, string>
				{
					{"Main Data",  data}
				}
			};
			
			PlayFabClientAPI.UpdateUserData(request, (result) => 
			{
				// Success commits the version bump claimed in the upload and clears the unsaved
				// marker.
				SetPlayFabSync(true);
				localMainSaveVersion += 1;
				GamePlayerPrefs.SetInt("LocalMainSaveVersion", localMainSaveVersion);
				GamePlayerPrefs.SetInt("UnsavedPlayfabChanges", 0);
			}, (error) => 
			{
				Debug.Log(error.GenerateErrorReport());
				SetPlayFabSync(false);
				// Failure or an offline session sets UnsavedPlayfabChanges to 1 as a record that
				// the cloud copy is behind.
				GamePlayerPrefs.SetInt("UnsavedPlayfabChanges", 1);
			});
		}
		else
		{
			GamePlayerPrefs.SetInt("UnsavedPlayfabChanges", 1);
		}
	}
	
	public void CustomizationDataCloudSave()
	{
	}
	
	/// <summary>
	/// Scans every key rather than indexing, since a SimpleJSON lookup of an absent key doesn't
	/// tell presence apart. Each key's ToString is the quoted JSON text, so Substring drops the
	/// first and last characters: "\"Currency\"" becomes "Currency". An empty object returns false.
	/// </summary>
	public bool JsonContains(SimpleJSON.JSONNode inJson, string keyToCheck)
	{
		bool contains = false;

		foreach (SimpleJSON.JSONNode item in inJson.Keys)
		{
			string itemToCheck = item.ToString();
			itemToCheck = itemToCheck.Substring(1, itemToCheck.Length - 2);

			if(itemToCheck == keyToCheck)
			{
				contains = true;
			}
		}
		
		return contains;
	}
	
	void Start()
	{
		// Hidden at start; nothing in the manager turns it back on.
		restorePurchacesBundle.SetActive(false);
		
		// Overrides the field's inspector default with the stored day, 1 if none was stored.
		dailyRewardDay = GamePlayerPrefs.GetInt("DailyRewardDay", 1);
		
		difficultyLevelPopup.enabled=false;	
		
		// A stored slot-4 red value is taken as proof the presets were saved before. Otherwise the
		// inspector colours are written out as the first saved set.
		if(GamePlayerPrefs.HasKey("PresetColor4R"))
		{
			LoadPresetMotoColors();
		}
		else
		{
			SavePresetMotoColors();
		}
		
		// Enable current FPS info
		if(FPS)
		{
			FPSText.enabled = true;
			NPCsText.enabled = true;
			PCarsText.enabled = true;
			CarsText.enabled = true;
		}
		else
		{
			FPSText.enabled = false;
			NPCsText.enabled = false;
			PCarsText.enabled = false;
			CarsText.enabled = false;
		}
		
		gameManagerScreen.SetActive(false);
		// Store handlers are added before SoomlaStore.Initialize, so the initialized and refresh
		// events raised during setup reach this object. OnDestroy removes them.
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketRefund += onMarketRefund;
		StoreEvents.OnSoomlaStoreInitialized += SoomlaStoreInitialized;
		StoreEvents.OnMarketItemsRefreshFinished += MarketItemsRefreshFinished;

		if(Amazon)
		{
			SoomlaStore.Initialize(new CafeRacerAmazonAssets());
		}
		else
		{
			SoomlaStore.Initialize(new CafeRacerAssets());
		}

		// Sign in with this device's id; the main menu opens once the cloud save is checked
		PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true }, (result) =>
		{
			// On success the cloud compare runs and sets playfabConnectionChecked in every
			// outcome. On failure the flag is set here, so the game goes on offline with
			// playfabLoggedIn false, and MainDataCloudSave then only marks changes unsaved.
			playfabPlayerId = result.PlayFabId;
			playfabLoggedIn = true;
			PlayFabCloudCompare();
		}, (error) =>
		{
			playfabConnectionChecked = true;
		});
		StartCoroutine(LeavePrime());
	}

	/// <summary>
	/// Polls once per frame until the login path sets the flag, then loads the main menu.
	/// OnLevelWasLoaded restarts it if the Prime scene is loaded again.
	/// </summary>
	private IEnumerator LeavePrime()
	{
		while(!playfabConnectionChecked)
		{
			yield return null;
		}
		SceneManager.LoadScene("MainMenu");
	}
	
	/// <summary>
	/// Undoes every event subscription from Awake and Start and stops the background billing
	/// service.
	/// </summary>
	private void OnDestroy()
	{
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
		Everyplay.ReadyForRecording -= ReadyForRecording;
		
		StoreEvents.OnMarketPurchase -= onMarketPurchase;
		StoreEvents.OnMarketRefund -= onMarketRefund;
		StoreEvents.OnSoomlaStoreInitialized -= SoomlaStoreInitialized;
		StoreEvents.OnMarketItemsRefreshFinished -= MarketItemsRefreshFinished;
		
		SoomlaStore.StopIabServiceInBg();
	}
	
	// An early tester's distance counts toward the distance rewards.
	public void AlphaTestersRewarder(float alphaDistance)
	{
		GamePlayerPrefs.SetFloat("TotalDistance", GamePlayerPrefs.GetFloat("TotalDistance", 0f) + alphaDistance);
	}

	/// <summary>
	/// Pays 500 per threshold crossed: 10 km, 50 km, then one 50 km step per call. Example: 120 km
	/// with last 0 passes all three checks, giving 1500 and moving last through 10 and 50 to 100,
	/// with the next reward at 150. From 170 km with last 100 only one step is paid, giving last
	/// 150.
	/// </summary>
	public void CheckGlobalKmReward()
	{
		if(Mathf.FloorToInt (GamePlayerPrefs.GetFloat("TotalDistance", 0f)) > lastGlobalKmReward)
		{
			int totalKm = Mathf.FloorToInt (GamePlayerPrefs.GetFloat("TotalDistance", 0f));
			int rewardCash = 0;
			int nextReward = 0;

			if(totalKm > 10 && lastGlobalKmReward == 0)
			{
				rewardCash +=500;
				lastGlobalKmReward = 10;
				nextReward = 50;
			}
			if(totalKm > 50 && lastGlobalKmReward < 50)
			{
				rewardCash +=500;
				lastGlobalKmReward = 50;
				nextReward = 100;
			}
			if(totalKm > lastGlobalKmReward + 50 && totalKm > 100)
			{
				rewardCash +=500;
				lastGlobalKmReward += 50;
				nextReward = lastGlobalKmReward +50;
			}
			
			// Pays and announces only when the milestone moved past the stored one, so calling
			// this again with no new distance does nothing.
			if(lastGlobalKmReward > GamePlayerPrefs.GetInt("LastGlobalKmReward", 0))
			{
				GamePlayerPrefs.SetInt("LastGlobalKmReward", lastGlobalKmReward);
				CurrencyGive(rewardCash);
				SingleConfirmScreenActive = true;
				// Units follow the options label. In miles, 150 km shows as FloorToInt(150 ×
				// 0.621371) = 93.
				if(measuringUnitsText.text == "Km/h")
				{
					if(nextReward > 0)
					{
						SingleConfirmScreenText = "Recognising your commitment for riding " + lastGlobalKmReward + " km, you have been awarded " + rewardCash + " Cash. Next distance reward at " + nextReward + "km";
					}
					else
					{
						SingleConfirmScreenText = "Recognising your commitment for riding " + lastGlobalKmReward + " km, you have been awarded " + rewardCash + " Cash.";
					}
				}
				else
				{
					if(nextReward > 0)
					{
						SingleConfirmScreenText = "Recognising your commitment for riding " + Mathf.FloorToInt(lastGlobalKmReward * 0.621371f) + " miles, you have been awarded " + rewardCash + " Cash. Next distance reward at " + Mathf.FloorToInt(nextReward * 0.621371f) + "miles";
					}
					else
					{
						SingleConfirmScreenText = "Recognising your commitment for riding " + Mathf.FloorToInt(lastGlobalKmReward * 0.621371f) + " miles, you have been awarded " + rewardCash + " Cash.";
					}
				}
			}
		}

	}
	
	/// <summary>
	/// The billing service starts only after the store says it is initialized.
	/// currencyScreenDisable stops it again.
	/// </summary>
	private void SoomlaStoreInitialized()
	{
		SoomlaStore.StartIabServiceInBg();
	}
	
	/// <summary>
	/// Opens the paid screen only when neither currency screen is already open, so the two never
	/// stack.
	/// </summary>
	public void currencyScreenEnable()
	{
		if(!currencyScreen.enabled && !freeCurrencyScreen.enabled)
		{
			IABServiceStarted();
		}
	}
	
	public void TestSetCurrency(int testCurrency)
	{
		currency = testCurrency;
	}

    public void IABServiceStarted()
    {
		// Opening needs both a finished store refresh and a PlayFab login, so purchases can reach
		// the cloud save. freePurchaces skips both checks.
		if((canConnectToStore && playfabLoggedIn) || freePurchaces)
		{
			currencyScreen.enabled = true;
		}
		else
		{
			SingleConfirmEnable("Store connection unavailable. \n Please try again later");
		}
		MenuClick();
    }
	
	public void currencyScreenDisable()
	{
		currencyScreen.enabled = false;
		SoomlaStore.StopIabServiceInBg();
		MenuClick();
	}
	
	/// <summary>
	/// The day is advanced before the cash is given, and CurrencyGive uploads Main Data, so the
	/// upload includes the new claim date.
	/// </summary>
	public void NormalDailyReward(int amount)
	{
		DailyRewardsCanvasDisable();
		DailyRewardDayAdvance();
		
		SingleConfirmScreenActive = true;
		CurrencyGive(amount);
		SingleConfirmScreenText = amount.ToString() + " Cash have been added to your balance";
	}
	
	/// <summary>
	/// Only records the amount and shows an ad. The reward is paid by Update when the
	/// complete-result flag arrives while the rewards canvas is still open.
	/// </summary>
	public void DoubleDailyReward(int amount)
	{
		doubleDailyRewardAmount = amount;
		HZIncentivizedAd.Show();	// Advertisement display
	}
	
	public void DoubleDailyRewardCompleted()
	{
		DailyRewardsCanvasDisable();
		DailyRewardDayAdvance();
		
		SingleConfirmScreenActive = true;
		CurrencyGive(doubleDailyRewardAmount);
		SingleConfirmScreenText = doubleDailyRewardAmount.ToString() + " Cash have been added to your balance";
	}
	
	/// <summary>
	/// Each Give method closes the currency screen (stopping the billing service), adds and uploads
	/// the cash, then sets the static message that Update shows on the next frame.
	/// </summary>
	public void Give40kCR()
	{
		currencyScreenDisable();
		CurrencyGive(40000);
		MenuClick();
		
		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = "40.000 Cash have been added to your balance";
	}

	public void Give80kCR()
	{
		currencyScreenDisable();
		CurrencyGive(80000);
		MenuClick();
		
		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = "80.000 Cash have been added to your balance";
	}

	public void Give300kCR()
	{
		currencyScreenDisable();
		CurrencyGive(300000);
		MenuClick();
		
		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = "300.000 Cash have been added to your balance";
	}

	public void Give650kCR()
	{
		currencyScreenDisable();
		CurrencyGive(650000);
		MenuClick();

		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = "650.000 Cash have been added to your balance";
	}
	
	/// <summary>
	/// Deletes every stored pref, including currency and bindings, then quits. The next launch runs
	/// the first-run paths again.
	/// </summary>
	public void ResetGame()
	{
		GamePlayerPrefs.DeleteAll();
		Application.Quit();
	}
	
	// GET BACK DOUBLE CR
	public void RestoreFromStore()
	{
		// Asks the store to refresh owned items. A double-cash item owned in the store but missing
		// locally is restored when MarketItemsRefreshFinished runs.
		SoomlaStore.RefreshInventory();
	}
	
	/////////////////////////////////////////
	
	public void DoubleCR()
	{
		// Product ids differ only by the "_am" suffix for the Amazon flag. With freePurchaces the
		// item is granted without the store; the other Buy methods follow the same pattern.
		if(!freePurchaces)
		{
			if(Amazon)
			{
				StoreInventory.BuyItem("double_cash_id_am");
			}
			else
			{
				StoreInventory.BuyItem("double_cash_id");
			}		
		}
		else
		{
			DoubleCRPurchaced();
		}
	}
	
	public void Buy40KCash()
	{
		if(!freePurchaces)
		{
			if(Amazon)
			{
				StoreInventory.BuyItem("40k_cash_id_am");
			}
			else
			{
				StoreInventory.BuyItem("40k_cash_id");
			}
		}
		else
		{
			Give40kCR();
		}
	}

	public void Buy80KCash()
	{
		if(!freePurchaces)
		{
			if(Amazon)
			{
				StoreInventory.BuyItem("80k_cash_id_am");
			}
			else
			{
				StoreInventory.BuyItem("80k_cash_id");
			}
		}
		else
		{
			Give80kCR();
		}
	}

	public void Buy300KCash()
	{
		if(!freePurchaces)
		{
			if(Amazon)
			{
				StoreInventory.BuyItem("300k_cash_id_am");
			}
			else
			{
				StoreInventory.BuyItem("300k_cash_id");
			}
		}
		else
		{
			Give300kCR();
		}
	}

	public void Buy650KCash()
	{
		if(!freePurchaces)
		{
			if(Amazon)
			{
				StoreInventory.BuyItem("650k_cash_id_am");
			}
			else
			{
				StoreInventory.BuyItem("650k_cash_id");
			}
		}
		else
		{
			Give650kCR();
		}
	}
	
	/// <summary>
	/// Stores the DoubleCR key, which MainDataCloudSave uploads and DoubleCRCheck reads to hide the
	/// purchase button and show the owned badge.
	/// </summary>
	private void DoubleCRPurchaced()
	{
		currencyScreenDisable();
		GamePlayerPrefs.SetInt("DoubleCR", 1);
		doubleCRButton.enabled = false;
		MenuClick();
		
		DoubleCRCheck();
		
		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = "2 x Cash Multiplier has been activated";
	}
	
	/// <summary>
	/// Removes the local key and one store unit, then shows the button again and announces that the
	/// multiplier is off.
	/// </summary>
	public void NoDoubleCR()
	{
		GamePlayerPrefs.DeleteKey("DoubleCR");
		if(Amazon)
		{
			StoreInventory.TakeItem(CafeRacerAmazonAssets.DOUBLE_CR.ID, 1);
		}
		else
		{
			StoreInventory.TakeItem(CafeRacerAssets.DOUBLE_CR.ID, 1);
		}
		
		doubleCRButton.enabled = true;
		MenuClick();
		
		DoubleCRCheck();
		
		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = "2 x Cash Multiplier has been disabled";
	}
	
	/// <summary>
	/// Store refresh callback. It enables store access, fills each price label by product id, and
	/// re-grants double cash when the store balance is positive but the local key is missing, for
	/// example after ResetGame.
	/// </summary>
	void MarketItemsRefreshFinished(List<MarketItem> marketItems)
	{
		canConnectToStore = true;
		
		if(Amazon)
		{
			foreach (MarketItem mi in marketItems) 
			{
				string price = mi.MarketPriceAndCurrency;
				string id = mi.ProductId;
				
				if(id == "double_cash_id_am")
				{
					doubleCashCostText.text = price;
				}
				else if(id == "40k_cash_id_am")
				{
					fortyKCostText.text = price;
				}
				else if(id == "80k_cash_id_am")
				{
					eightyKCostText.text = price;
				}
				else if(id == "300k_cash_id_am")
				{
					threeHundrentKCostText.text = price;
				}
				else if(id == "650k_cash_id_am")
				{
					sixFiftyHundrentKCostText.text = price;
				}
			}
			
			if(StoreInventory.GetItemBalance("double_cash_id_am") > 0 && !GamePlayerPrefs.HasKey("DoubleCR"))
			{
				DoubleCRPurchaced();
			}
		}
		else
		{
			foreach (MarketItem mi in marketItems) 
			{
				string price = mi.MarketPriceAndCurrency;
				string id = mi.ProductId;
				
				if(id == "double_cash_id")
				{
					doubleCashCostText.text = price;
				}
				else if(id == "40k_cash_id")
				{
					fortyKCostText.text = price;
				}
				else if(id == "80k_cash_id")
				{
					eightyKCostText.text = price;
				}
				else if(id == "300k_cash_id")
				{
					threeHundrentKCostText.text = price;
				}
				else if(id == "650k_cash_id")
				{
					sixFiftyHundrentKCostText.text = price;
				}
			}
			if(StoreInventory.GetItemBalance("double_cash_id") > 0 && !GamePlayerPrefs.HasKey("DoubleCR"))
			{
				DoubleCRPurchaced();
			}
		}
	}

	/// <summary>
	/// Matches the purchased item by reference against the static assets of the active store
	/// variant. Items not listed are ignored.
	/// </summary>
	public void onMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		if(Amazon)
		{
			if(pvi == CafeRacerAmazonAssets.DOUBLE_CR) 
			{
				DoubleCRPurchaced();
			}
			else if(pvi == CafeRacerAmazonAssets.fortyKGood) 
			{
				Give40kCR();
			}
			else if(pvi == CafeRacerAmazonAssets.eightyKGood) 
			{
				Give80kCR();
			}
			else if(pvi == CafeRacerAmazonAssets.threeHunKGood) 
			{
				Give300kCR();
			}
			else if(pvi == CafeRacerAmazonAssets.sixFiftyKGood) 
			{
				Give650kCR();
			}
		}
		else
		{
			if(pvi == CafeRacerAssets.DOUBLE_CR) 
			{
				DoubleCRPurchaced();
			}
			else if(pvi == CafeRacerAssets.fortyKGood) 
			{
				Give40kCR();
			}
			else if(pvi == CafeRacerAssets.eightyKGood) 
			{
				Give80kCR();
			}
			else if(pvi == CafeRacerAssets.threeHunKGood) 
			{
				Give300kCR();
			}
			else if(pvi == CafeRacerAssets.sixFiftyKGood) 
			{
				Give650kCR();
			}
		}
	}

	/// <summary>
	/// Only a double-cash refund has an effect. It takes a store unit here and NoDoubleCR takes
	/// another and clears the local key.
	/// </summary>
	public void onMarketRefund (PurchasableVirtualItem pvi)
	{
		if(Amazon)
		{
			if(pvi == CafeRacerAmazonAssets.DOUBLE_CR)
			{
				StoreInventory.TakeItem(pvi.ID, 1);
				NoDoubleCR();
			}
		}
		else
		{
			if(pvi == CafeRacerAssets.DOUBLE_CR)
			{
				StoreInventory.TakeItem(pvi.ID, 1);
				NoDoubleCR();
			}
		}
	}
	
	public Sprite SendEveryplayThumbnail()
	{
		return everyplaySprite;
	}
	
	/// <summary>
	/// Each call names its objects from 0, so two calls create duplicate names. The root is
	/// deactivated so pooled objects stay hidden until another script activates them.
	/// </summary>
	public void CreateNPCs(int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			int randomNPC = UnityEngine.Random.Range(0, NPCPrefabs.Length);
			npcs.Push(Instantiate(NPCPrefabs[randomNPC]));
			npcs.Peek().name = "npc_" + i.ToString();
			npcs.Peek().transform.root.gameObject.SetActive(false);
		}
	}
	
	public void CreateParkedCars(int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			int randomCar = UnityEngine.Random.Range(0, ParkedCarPrefabs.Length);
			parkedCars.Push(Instantiate(ParkedCarPrefabs[randomCar]));
			
			parkedCars.Peek().name = "ParkedCar_" + i.ToString();
			parkedCars.Peek().transform.root.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the popup for one second. Level 2 shows the extreme text and every other level shows
	/// the toddler text.
	/// </summary>
	public IEnumerator DONTShowDifficultyLevel()
	{
		if(difficultyLevel == 2)
		{
			difficultyLevelPopup.text = "Extreme\nMode";
		}
		else
		{
			difficultyLevelPopup.text = "Difficulty:\nToddler";
		}
		difficultyLevelPopup.enabled = true;

		yield return new WaitForSeconds(1.0f);
		
		difficultyLevelPopup.enabled = false;
	}
	
	/// <summary>
	/// Shared by Awake, purchase and refund paths so the button, badge and purchase button always
	/// follow the DoubleCR key.
	/// </summary>
	private void DoubleCRCheck()
	{
		if(GamePlayerPrefs.HasKey("DoubleCR"))
		{
			doubleCRButton.interactable = false;
			hasDoubleCR.enabled = true;
			doubleCRPurchaceButton.SetActive(false);
		}
		else
		{
			doubleCRButton.interactable = true;
			hasDoubleCR.enabled = false;
			doubleCRPurchaceButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Uses the canvases found by the ShowRoom branch of OnLevelWasLoaded, so it works only after a
	/// ShowRoom load.
	/// </summary>
	public void OpenTrackSelection()
	{
		showRoomCanvas.SetActive(false);
		statsCanvas.SetActive(false);
		trackSelectorCanvas.SetActive(true);
	}
	
	/// <summary>
	/// Sets the track selector's mode target to off and waits 0.15 seconds before swapping canvases
	/// back.
	/// </summary>
	private IEnumerator CloseTrackSelection()
	{
		trackSelectScript.modeTarget = trackSelectScript.modeOff;
		
		yield return new WaitForSeconds(0.15f);
		
		
		OpenShowroomSelection();
	}
	
	public void OpenShowroomSelection()
	{
		showRoomCanvas.SetActive(true);
		statsCanvas.SetActive(true);
		trackSelectorCanvas.SetActive(false);
	}

	// OnLoadLevel Manipulation -----------------------
	void OnLevelWasLoaded(int loadedLevel)
	{
		// Clean memory
		System.GC.Collect();
		
		// Runs after every scene load: refreshes the gamepad state, freebie and recording UI, then
		// applies the scene-specific setup, music and the Hospital and ShowRoom extras. A
		// connected joystick defaults steering to GAMEPAD unless another type is stored.
		if(Input.GetJoystickNames().Length > 0)
		{
			gamepad = true;
			SteeringInputButtonText.text = GamePlayerPrefs.GetString("SteeringControlType", "GAMEPAD");
		}
		else
		{
			gamepad = false;
			if(SteeringInputButtonText.text == "GAMEPAD")
			{
				// Without a joystick, a GAMEPAD setting falls back to the last non-gamepad type
				// that OptionsScreenDisable saved.
				SteeringInputButtonText.text = GamePlayerPrefs.GetString("SteeringControlTypeBackup", "TILT");
			}
		}

		controllerImage.enabled = gamepad;
		
		// Show/Hide Freebie Button
		if(!facebooked || !twittered || (HZIncentivizedAd.IsAvailable() && canShowFreebieAd))
		{
			// Don't show on the Hospital intro
			if(Application.loadedLevelName != "Hospital")
			{
				// The freebie entry shows while any of Facebook, Twitter or an allowed video
				// reward is still available, except in the Hospital scene.
				freeCurrencyGateway.SetActive(true);

				if(HZIncentivizedAd.IsAvailable() && canShowFreebieAd)
				{
					videoButton.interactable = true;
				}
				else
				{
					videoButton.interactable = false;
				}
			}
			else
			{
				freeCurrencyGateway.SetActive(false);
			}
		}
		else
		{
			freeCurrencyGateway.SetActive(false);
		}
		
		// EVERYPLAY CODE ---------
		// Get any sprite we want into everyplay
		if(showEveryplayIcons)
		{
			if(Everyplay.IsRecordingSupported())
			{
				everyplaySupported.SetActive(true);
			}
			if(Everyplay.IsRecording())
			{
				rec.SetActive(true);
			}
		}

		// Undoes any pause state left by the previous scene: time scale, listener pause and volume
		// are reset on every load.
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		AudioListener.volume = gameVolume;

		// If we are driving around we treat the level as a real level		
		if(Application.loadedLevel == (int) GAMELEVELS.Mission || Application.loadedLevel == (int) GAMELEVELS.Endless || Application.loadedLevel == (int) GAMELEVELS.FreeRide || Application.loadedLevel == (int) GAMELEVELS.Hospital || Application.loadedLevel == (int) GAMELEVELS.Cafe || Application.loadedLevel == (int) GAMELEVELS.TimeTrial || Application.loadedLevel == (int) GAMELEVELS.Desert || Application.loadedLevel == (int) GAMELEVELS.City || Application.loadedLevel == (int) GAMELEVELS.Rainy)
		{
			// Game levels are recognised by build index against GAMELEVELS. Each must contain an
			// object named Game GUI, because the back key later calls its pause methods.
			gameGUIScript = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();
			
			gameLevel = true;
			
			gamePaused = false;
			// canShowFreebieAd comes back each time a game level loads, after WatchVideo turned it
			// off outside the Hospital.
			canShowFreebieAd = true;
			
			// reset High Bonus Fail ------------------------------------
			FailedHighSpeedBonus = false;
			FailedHighSpeedTime = 0f;
			
			// reset Wheelie Fail ------------------------------------
			FailedWheelieBonus = false;
			FailedWheelieTime = 0f;
			
			// Both clips go through the one AudioSource at volume 0, so the second call replaces
			// the first.
			PlayAudioControlled(catsEyesClip, 0.0f, 1000f);
			
			PlayAudioControlled(thump, 0.0f, 1000f);
			
			// Start Everyplay Recordings
			if (Everyplay.IsRecordingSupported()) 
			{
				// Stops any leftover recording, then starts a new one for every mode except
				// FreeRide, but only when the player allowed recordings.
				if(allowEveryplayRecordings == true)
				{
					if(Everyplay.IsRecording() || Everyplay.IsPaused()) 
					{
						Everyplay.StopRecording();
					}
				
					if(gameMode != "FreeRide")
					{
						Everyplay.StartRecording();
					}
				}
			}
		}
		else
		{
			gameLevel = false;
			
			// In Main Menu
			if(Application.loadedLevelName == "MainMenu")
			{
				Text versionUpdate = GameObject.Find("Bundle ID").GetComponent<Text>();
				versionUpdate.text = gameVersion;
				Text playFabId = GameObject.Find("PlayFab ID").GetComponent<Text>();
				if(playfabLoggedIn)
				{
					playFabId.text = "ID: " + playfabPlayerId;
				}
				else
				{
					playFabId.text = "OFFLINE. Sync unavailable";
					playFabId.color = Color.black;
				}
			
				if(!GamePlayerPrefs.HasKey("FirstRunBackKeyPopUp"))
				{
					
					// The first main-menu visit records the version, so the update canvas below
					// doesn't also fire. The welcome text depends on the Amazon flag with an
					// installed older package, then on whether a cloud save was loaded.
					GamePlayerPrefs.SetInt("FirstRunBackKeyPopUp", 1);
					GamePlayerPrefs.SetString("VU", gameVersion);
					
					if(Amazon && CheckPackageAppIsPresent("com.DranoNix.CafeRacer"))
					{
						SingleConfirmEnable("Welcome back! \n \n You seem to be migrating from the previous, flawed version of Cafe Racer, which means your progress has been lost. \n \n As an apology for the inconvenience, take 40.000 cash to help you get started again. \n \n You can safely uninstall Cafe Racer v1.023 from your device.");
						CurrencyGive(37500);
					}
					else if(!playfabSynced)
					{
						SingleConfirmEnable("Welcome! \n \n You seem to be on foot. That's no fun! Here, take 2500 cash to buy your first motorcycle. \n \n Tilt controls recalibrate on each run, so keep the device straight when you get on the bike");
					}
					else
					{
						SingleConfirmEnable("Welcome back! \n \n Since starting from scratch is hard, we had a moving truck bring your bikes over \n \n Don't forget to check the options menu to set the game as you prefer it");
					}
				}
				
				else if(!GamePlayerPrefs.HasKey("VU") || GamePlayerPrefs.GetString("VU", string.Empty) != gameVersion)
				{
					// Prepends the new version to the update notes. The canvas is skipped when the
					// stored VU equals one fixed string, and VU is updated either way.
					vUText.text = gameVersion + "\n" + vUText.text;
					
					if(GamePlayerPrefs.GetString("VU", string.Empty) != "1.051")
					{
						VUCanvasEnable();
					}

					GamePlayerPrefs.SetString("VU", gameVersion);
				}
			}
			
			// In the Show Room
			if(Application.loadedLevelName == "ShowRoom")
			{
				// Find track selection canvas
				trackSelectorCanvas = GameObject.Find("TrackSelection");
				// References cached here are used later by the track-selection methods and by the
				// back key in ShowRoom.
				trackSelectScript = trackSelectorCanvas.GetComponent<trackSelect>();
				trackSelectorCanvas.SetActive(false);
				
				showRoomCanvas = GameObject.Find("ShowRoomMenu");
				showRoomCanvas.SetActive(true);
				
				statsCanvas = GameObject.Find("StatsCanvas");
				statsCanvas.SetActive(true);


				// A part reimbursement takes the place of the distance reward for this load, so
				// the two messages never compete for the single-confirm screen.
				if(reimbursement > 0)
				{
					SingleConfirmEnable("Some of your previously purchaced customization parts have been deemed dangerous and removed. You have been reimbursed " + reimbursement.ToString("#,#") + " cash for the inconvenience");
					CurrencyGive(reimbursement);
					reimbursement = 0;
				}
				else
				{
					CheckGlobalKmReward();
				}
				
				// Mission results are shown once: both flags are cleared whichever message
				// appears, and only completion pays missionReward.
				if(missionFailed)
				{
					missionFailed = false;
					missionCompleted = false;
					
					SingleConfirmEnable("Oh boy... \n \nWhat am I going to tell the owner? \n \nI know you are a better rider than that, guess you had an off day. ");
				}
				else if(missionCompleted)
				{
					missionFailed = false;
					missionCompleted = false;
					
					SingleConfirmEnable("Thanks for helping out! \n \nHere's the " + missionReward + " cash I promised. \n \nCheck with me tomorrow, I might need your help again.");
					CurrencyGive(missionReward);
				}
			}
			else if(Application.loadedLevelName == "Garage")
			{
				// Caches the customizer script used by the Garage back-key branch.
				CustomizerMenu = GameObject.Find("CanvasSwitcher").transform.GetChild(1).transform.gameObject.GetComponent<customizerMenuSelectScript>();
			}
		}
		
		PixelDragCheck();

		// Re-runs the wait-then-menu flow whenever Prime is loaded again, but only on the
		// surviving singleton.
		if(Application.loadedLevelName == "Prime" && Instance == this)
		{
			StartCoroutine(LeavePrime());
		}

		// Turn off rain if the level is not a game level
		if(isRaining)
		{
			// Weather flags stay on only in game levels, so a menu never inherits rain or snow.
			if(!gameLevel)	isRaining = false;
		}
		if(isSnowing)
		{
			if(!gameLevel)	isSnowing = false;
		}
		
		if(Application.loadedLevelName != "MainMenu" && Application.loadedLevelName != "Prime" && Application.loadedLevelName != "PhotoStudio" && !gameLevel)
		{
			// The overlay and animated counter show only in menu scenes that aren't MainMenu,
			// Prime or PhotoStudio.
			gameManagerScreen.SetActive(true);
			canUpdateCurrency = true;
		}
		else
		{
			canUpdateCurrency = false;
			gameManagerScreen.SetActive(false);
		}
		
		// Music plays in menus unless disabled. Entering a game level or disabling music fades it
		// out instead of cutting it off.
		if(!musicDisabled && !gameLevel)
		{
			// Music interruptions
			if(!music.isPlaying)music.Play();
		}
		else
		{
			if(music.isPlaying) StartCoroutine(MusicFade());
		}

		// Rate, and Get cash if on the main menu
		if(Application.loadedLevelName == "Hospital")
		{
			// Counts plays on each Hospital load. At exactly 10 and 50 plays, if the player hasn't
			// rated, a prompt is queued for the next ShowRoom load.
			timesPlayed += 1;
			GamePlayerPrefs.SetInt("timesPlayed", timesPlayed);
			AudioListener.pause = false;
			
			if(timesPlayed == 10 || timesPlayed == 50)
			{
				// lookup for hasRated
				if(hasRated == 0)
				{
					timeToRate = true;
				}
			}
		}
		else if(Application.loadedLevelName == "ShowRoom")
		{
			if(timeToRate)
			{
				timeToRate = false;
				// Confirming calls OnRateButtonClick by name through Confirmed.
				DualConfirmScreenEnable("Would you like to rate us on the store? \n Good Karma may come your way", "OnRateButtonClick");
			}
		}
	}
	
	/// <summary>
	/// 100 steps of 0.05 at 0.1 seconds each, about 10 seconds, then stops and restores the saved
	/// volume for the next time music plays.
	/// </summary>
	private IEnumerator MusicFade()
	{
		for(int i = 100; i > 0; i--)
		{
			music.volume -= 0.05f;
			yield return new WaitForSeconds(0.1f);
		}
		music.Stop();
		music.volume = GamePlayerPrefs.GetFloat("MusicVolume", 0.3f);
	}
	
	/// <summary>
	/// A wider drag threshold in game levels (20 px against 6) stops touches on driving controls
	/// from being read as UI drags.
	/// </summary>
	private void PixelDragCheck()
	{
		eventSystGo = GameObject.Find("EventSystem");
		if(eventSystGo != null)
		{
			eventSyst = eventSystGo.GetComponent<EventSystem>();
			
			if(gameLevel)
			{
				eventSyst.pixelDragThreshold = 20;
			}
			else
			{
				eventSyst.pixelDragThreshold = 6;
			}
		}
	}

	// UITexts ------------------
	void CurrencyTextUpdate()
	{
		// Eases the shown balance toward the real one. Example: from 0 to 5000 with deltaTime 0.02
		// and speed 10, Lerp moves 20%, showing 1000, then 1800, and so on. It snaps once within
		// 5, so FloorToInt rounding can't stall it.
		if(displayedCurrency != currency)
		{
			// Make smaller changes faster, and big changes longer
			if(Mathf.Abs(currency - displayedCurrency) > 1000)
			{
				currencyChangeSpeed = 10;
			}
			else
			{
				currencyChangeSpeed = 5;
			}
			
			displayedCurrency = Mathf.FloorToInt ( Mathf.Lerp(displayedCurrency, currency, Time.deltaTime * currencyChangeSpeed) );
			
			if(Mathf.Abs(currency - displayedCurrency) < 5)
			{
				displayedCurrency = currency;
			}
		}
		currencyText.text = CurrencyToStringNoText(displayedCurrency);
	}
	
	public void PreviousScreenClick()
	{
		previousScreenClicked = true;
	}
	
	void Update()
	{
		// Cash update tool
	    if(currency != displayedCurrency)
		{
			// Make smaller changes faster, and big changes longer
			if(canUpdateCurrency)
			{
				// Scenes without the overlay jump straight to the real balance; overlay scenes
				// animate toward it.
				CurrencyTextUpdate();
			}
			else
			{
				displayedCurrency = currency;
				CurrencyTextUpdate();
			}
		}
	    
	    // Daily Rewards Buttons Availability check
	    if(dailyRewardsCanvas.isActiveAndEnabled)
	    {
			// Keeps the double-reward button in step with ad availability while the rewards canvas
			// is open.
			DailyRewardDoubleAvailabilityCheck();
	    }

		if(hasRiver)
		{
			if(riverUp)
			{
				// Moves by riverBlendSpeed per frame, so the cycle length depends on frame rate. A
				// step can overshoot 100 or 0 before the direction flips.
				if(riverBlendOne < 100.0f)
				{
					riverBlendOne += riverBlendSpeed;
				}
				else
				{
					riverUp = false;
				}
			}
			if(!riverUp)
			{
				if(riverBlendOne > 0.0f)
				{
					riverBlendOne -= riverBlendSpeed;
				}
				else
				{
					riverUp = true;
				}
			}
		} 
		
		if(optionsScreen.enabled)
		{
            // While the options screen is open, toggles and sliders apply live every frame. They
            // are written to prefs only when OptionsScreenDisable runs.
            if(musicToggle.isOn)
			{
                musicDisabled = false;
                music.volume = musicSlider.value;
				
				if(!music.isPlaying)
				{
					music.Play();
				}
            }
            else
			{
                musicDisabled = true;
				if(music.isPlaying)
				{
					music.Stop();
				}
				
            }
			// Sound Effects
            if(sfxToggle.isOn)
			{
                sfxDisabled = false;
                gameAudioVolume = sfxSlider.value;
            }
            else
			{
                sfxDisabled = true;
            }
		}

		if(!muteMusic && !musicDisabled)
		{
			if(!music.isPlaying && Application.loadedLevelName != "Prime" && !gameLevel)
			{
				// When music stops on its own in a menu, a random clip from musicClips is chosen
				// and played.
				music.clip = musicClips[UnityEngine.Random.Range(0, musicClips.Length)];
				music.Play();
			}
		}
		
		// Enable / Disable FPS counter for testing
		if(FPS)
		{
			// Smooths frame time with a factor of 0.1 per frame. A steady 0.0333 s frame converges
			// to about 30 shown.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
			float fps = 1.0f / deltaTime;
			FPSText.text = "(" + Mathf.FloorToInt(fps) + ")";
			NPCsText.text = "NPCs: " + Npcs.Count;
			PCarsText.text = "PCars: " + ParkedCars.Count;
			if(gameLevel && HighwayPathManager.Instance != null)
			{
				CarsText.text = "Cars: " + HighwayPathManager.Instance.Cars.Count;
			}
			else
			{
				CarsText.text = string.Empty;
			}
		}

        // BACK KEY DETECTION ------------------------
		if(Input.GetKeyUp(KeyCode.Escape) || previousScreenClicked)
		{
			// Each back press closes only the first open layer, in this order: second GDPR page,
			// single confirm, daily rewards, update notes, hints, difficulty, bindings, dual
			// confirm, currency screens, options, credits, cloud save. Only with none open does it
			// act on the scene.
			previousScreenClicked = false;
			
			
			if(GdprCanvas2.enabled)
			{
				GdprCanvas2.enabled = false;
			}
			// SINGLE CONFIRM // Needs to be here or we can't deactivate these screens
			else if(SingleConfirmScreenActive)
			{
				SingleConfirmDisable();
			}
			// Daily Rewards Canvas // Needs to be here or we can't deactivate these canvases
			else if(dailyRewardsCanvas.enabled)
			{
				DailyRewardsCanvasDisable();
			}
			// VU Canvas
			else if(vUCanvas.enabled)
			{
				VUCanvasDisable();
			}
			// Hints Canvas
			else if(hintCanvas.enabled)
			{
				HintsCanvasDisable();
			}
			// Difficulty Levels Canvas
			else if(DifficultyLevelsCanvas.enabled)
			{
				DifficultyLevelsCanvasDisable();
			}
			else if(GamepadBindingCanvas.enabled)
			{
				GamepadBindingCanvasDisable();
			}
			// Dual Confirm screen // Needs to be here or we can't deactivate it
			else if(confirmScreen.enabled)
			{
				DualConfirmScreenDisable();
			}
			// Currency Screen // Needs to be here or we can't deactivate these canvases
			else if(currencyScreen.enabled)
			{
				currencyScreenDisable();
			}
			// Free Currency Screen // Needs to be here or we can't deactivate these canvases
			else if(freeCurrencyScreen.enabled)
			{
				FreeCurrencyScreenDisable();
			}
			// OptionsScreen // Needs to be here or we can't deactivate these canvases  
			else if(optionsScreen.enabled)
			{
				OptionsScreenDisable();
			}
			// Credits // Needs to be here or we can't deactivate these canvases  
			else if(creditsScreen.enabled)
			{
				CreditsScreenDisable();
			}
            // Cloud Save // Needs to be here or we can't deactivate it
            else if(CloudSaveCanvas.enabled)
            {
                CloudSaveCanvasDisable();
            }
            
			// Level Go Back BUTTON
			else if(gameLevel)
			{
				// Paused, return from pause
				if(gameGUIScript.pauseMenu.enabled)
				{
					// In a game level, back toggles the pause menu of the Game GUI found at load.
					gameGUIScript.ReturnPress();
				}
				else
				{
					gameGUIScript.PausePress();
				}
			}
			
			// Main Menu Exit Game Button
			else if(Application.loadedLevelName == "MainMenu")
			{
				GameObject startMenu = GameObject.Find("StartMenu");
				if(startMenu != null)
				{
					// On the main menu, the first press opens the quit menu and a second press
					// quits.
					MenuScript = startMenu.GetComponent<menuscript>();
					
					if(!MenuScript.quitMenu.enabled)
					{
						MenuScript.ExitPress();
					}
					else
					{
						MenuScript.ExitGame();
					}
				}
			}
			// Showroom 
			else if(Application.loadedLevelName == "ShowRoom")
			{
				if(trackSelectorCanvas.activeSelf)
				{
					// Inside track selection, back first leaves the mode view, then closes the
					// selector. From the showroom menu it returns to the main menu.
					if(trackSelectScript.modeSelected)
					{
						trackSelectScript.ModeSelect();
					}
					else
					{
						StartCoroutine(CloseTrackSelection());
					}
				}
				else if(showRoomCanvas.activeSelf)
				{
					MainMenu();
				}
			}
			
			// Garage
			else if(Application.loadedLevelName == "Garage")
			{
				// In the Garage, back returns to ShowRoom from tuning or the customizer's main
				// page; otherwise it steps back to the customizer's main page.
				if(garageTuning)
				{
					StartCoroutine(WaitAndLoad("ShowRoom"));
				}
				
				else if(CustomizerMenu.mainMenu)
				{
					StartCoroutine(WaitAndLoad("ShowRoom"));
				}
				else
				{
					CustomizerMenu.MainCustomizerSelect();
				}
			}
			// Other options // PhotoStudio or AvatarConfiguration or Hospital
			else if(Application.loadedLevelName == "PhotoStudio" || Application.loadedLevelName == "AvatarConfiguration" || Application.loadedLevelName == "Hospital")
			{
				MainMenu();
			}
			else
			{
				StartCoroutine(WaitAndLoad("ShowRoom"));
			}
		}
		
		////////////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////////////
		if(AdShown)
		{
			// An ad that finished or failed disables the video button until a new load decides
			// again.
			AdShown = false;
			videoButton.interactable = false;
		}
		
        // Daily Reward Give
        if (GiveVideoReward)
        {
            // Time restarts because WatchVideo froze it in game levels. The reward depends on
            // context: double daily reward if that canvas is open, 500 cash in menus, or resuming
            // the run in Endless or Mission.
            Time.timeScale = 1.0f;
            GiveVideoReward = false;
            
            if(dailyRewardsCanvas.isActiveAndEnabled)
            {
                DoubleDailyRewardCompleted();
            }
            else if(!gameLevel)
			{
				CurrencyGive(500);
				SingleConfirmEnable("500 Cash have been added to your balance");
			}
            else
            {
                if(gameMode == "Endless" || gameMode == "Mission")
				{
					// Resume RECORDING
					if(Everyplay.IsSupported() && Everyplay.IsPaused())
					{
						Everyplay.ResumeRecording();
					}
					
					StartCoroutine(GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>().ResumeRun(0f));
                }
            }
        }

		if(IncentivizedFailed)
		{
			// An ad not watched to the end gives a message in menus. In a game level it ends the
			// endless run instead of resuming.
			Time.timeScale = 1.0f;
			IncentivizedFailed = false;
			
			// Free Currency Screen
			if(!gameLevel)
			{
				GiveVideoReward = false;
				SingleConfirmScreenText = "You do need to watch the video to the end to get the reward";
				SingleConfirmScreenActive = true;
			}
			else
			{
				GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>().EndlessEnd();
			}
		}
		////////////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////////////
		
		if(SingleConfirmScreenActive)
		{
			// Static callers set only the flag and text, so this is the one place that shows or
			// hides the screen, once per frame.
			SingleConfirmScreen.enabled = true;
			SingleConfirmScreenTxt.text = SingleConfirmScreenText;
		}
		else
		{
			SingleConfirmScreen.enabled = false;
		}
	}
	
	public void EVStart()
	{
		Everyplay.StartRecording();
	}
	
	public void EVStop()
	{
		Everyplay.StopRecording();
		Everyplay.ShowSharingModal();
	}
	
	/// <summary>
	/// Fills every widget from current fields before showing, so the live updates in Update start
	/// from the saved state.
	/// </summary>
	public void OptionsScreenEnable()
	{
		if(playfabLoggedIn)
		{
			playfabIDOptionsText.text = "ID: " + playfabPlayerId;
		}
		else
		{
			playfabIDOptionsText.text = "OFFLINE";
		}

		// if Everyplay recording is supported, allow toggle interaction
		if(Everyplay.IsRecordingSupported())
		{
			allowRec.interactable = true;
			if(allowEveryplayRecordings)
			{
				allowRec.isOn = true;
			}
			else
			{
				allowRec.isOn = false;
			}
		}
		else
		{
            allowRec.interactable = false;
			allowRec.isOn = false;
		}
		
		// Sounds
		musicToggle.isOn = !musicDisabled;
		musicSlider.value = music.volume;
		sfxToggle.isOn = !sfxDisabled;
		sfxSlider.value = gameAudioVolume;
		vibrationToggle.isOn = crashVibration;
		accelerateLockToggle.isOn = acceleratorLock;
		mirrorToggle.isOn = workingMirrors;
		// The consent toggle is interactable only while an ad is available.
		gdprToggle.interactable = HZIncentivizedAd.IsAvailable();
		gdprToggle.isOn = wantsGDPR;
		
		if(SteeringInputButtonText.text == "GAMEPAD")
		{
			gamepadConfigButton.SetActive(true);
		}
		else
		{
			gamepadConfigButton.SetActive(false);
		}
		
		optionsScreen.enabled = true;
	}
	
	/// <summary>
	/// Applies the level at once. It is saved only when the options screen closes.
	/// </summary>
	public void SetDifficultyLevel(int newLevel)
	{
		difficultyLevel = newLevel;
		DifficultyLevelsCanvasDisable();
		CheckDifficultyLevel();
	}
	
	/// <summary>
	/// 0 is toddler with relaxed scoring, 1 is normal; any other value counts as extreme. Both
	/// normal and extreme use hardcoreScoring.
	/// </summary>
	private void CheckDifficultyLevel()
	{
		if(difficultyLevel == 0)
		{
			difficultyLevelString = "TODDLER";
			hardcoreScoring = false;
		}
		else if(difficultyLevel == 1)
		{
			difficultyLevelString = "NORMAL";
			hardcoreScoring = true;
		}
		else
		{
			difficultyLevelString = "EXTREME";
			hardcoreScoring = true;
		}
		
		difficultyLevelText.text = difficultyLevelString;
	}
	
	/// <summary>
	/// Cycles TILT, SLIDE, TOUCH, then GAMEPAD only when a joystick was detected on the last load,
	/// and back to TILT. Any other label text leaves it unchanged.
	/// </summary>
	public void ChangeSteeringType()
	{
		// Toggle steering type next time
		if(SteeringInputButtonText.text == "TILT")
		{
			SteeringInputButtonText.text = "SLIDE";
		}
		else if(SteeringInputButtonText.text == "SLIDE")
		{
			SteeringInputButtonText.text = "TOUCH";
		}
		else if(SteeringInputButtonText.text == "TOUCH")
		{
			if(gamepad)
			{
				SteeringInputButtonText.text = "GAMEPAD";
				gamepadConfigButton.SetActive(true);
			}
			else
			{
				SteeringInputButtonText.text = "TILT";
				gamepadConfigButton.SetActive(false);
			}
		}
		else if(SteeringInputButtonText.text == "GAMEPAD")
		{
			SteeringInputButtonText.text = "TILT";
			gamepadConfigButton.SetActive(false);
		}
	}
	
	public void GamepadConfigOpen()
	{
		GamepadBindingCanvas.enabled = true;
	}
	
	public void ChangeUnitTrype()
	{
		if(measuringUnitsText.text == "Km/h")
		{
			measuringUnitsText.text = "Mph";
		}
		else
		{
			measuringUnitsText.text = "Km/h";
		}
	}
	
	/// <summary>
	/// Persists everything the options screen changed, then forces GamePlayerPrefs.Save so the
	/// values survive a crash.
	/// </summary>
	public void OptionsScreenDisable()
	{
		optionsScreen.enabled = false;
		GamePlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
		if(musicDisabled) {
			GamePlayerPrefs.SetInt("MusicDisabled", 1);
		} else {
			GamePlayerPrefs.SetInt("MusicDisabled", 0);
		}
		
		// Save SFX
		GamePlayerPrefs.SetFloat("GameAudioVolume", sfxSlider.value);
		if(sfxDisabled) {
			GamePlayerPrefs.SetInt("sfxDisabled", 1);
		} else {
			GamePlayerPrefs.SetInt("sfxDisabled", 0);
		}
		
		if(allowRec.isOn)
		{
			GamePlayerPrefs.SetInt("canRecord", 1);
			allowEveryplayRecordings = true;
		}
		else
		{
			GamePlayerPrefs.SetInt("canRecord", 0);
			allowEveryplayRecordings = false;
		}

		if(vibrationToggle.isOn)
		{
			GamePlayerPrefs.SetInt("canVibrate", 1);
			crashVibration = true;
		}
		else
		{
			GamePlayerPrefs.SetInt("canVibrate", 0);
			crashVibration = false;
		}

		if(accelerateLockToggle.isOn)
		{
			GamePlayerPrefs.SetInt("acceleratorLock", 1);
			acceleratorLock = true;
		}
		else
		{
			GamePlayerPrefs.SetInt("acceleratorLock", 0);
			acceleratorLock = false;
		}

		if(mirrorToggle.isOn)
		{
			GamePlayerPrefs.SetInt("workingMirrors", 1);
			workingMirrors = true;
		}
		else
		{
			GamePlayerPrefs.SetInt("workingMirrors", 0);
			workingMirrors = false;
		}
		
		// Consent changes only when the toggle component is enabled and its state differs from
		// wantsGDPR.
		if(gdprToggle.enabled)
		{
			if(gdprToggle.isOn && !wantsGDPR)
			{
				UpdateGDPR(true);
			}
			else if(!gdprToggle.isOn && wantsGDPR)
			{
				UpdateGDPR(false);
			}
		}
		
		// Save Steering Type
		GamePlayerPrefs.SetString("SteeringControlType", SteeringInputButtonText.text);
		// Remembers the last non-gamepad type so a load without a joystick can fall back to it.
		if(SteeringInputButtonText.text != "GAMEPAD")
		{
			GamePlayerPrefs.SetString("SteeringControlTypeBackup", SteeringInputButtonText.text);
		}
		GamePlayerPrefs.SetString("MeasuringUnits", measuringUnitsText.text);
		
		GamePlayerPrefs.SetInt("DifficultyLevel", difficultyLevel);
		
		GamePlayerPrefs.Save();
	}
	
	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("http://game.example/privacy-policy/");
	}
	
	public void GdprShowMoreInfo()
	{
		GdprCanvas2.enabled = true;
	}
	
	/// <summary>
	/// Either answer closes both consent canvases. The stored 1 or 0 is what CheckGameOptions reads
	/// as acceptance on later launches.
	/// </summary>
	public void UpdateGDPR(bool accepted)
	{
		wantsGDPR = accepted;
		GdprCanvas.enabled = false;
		GdprCanvas2.enabled = false;
		
		if(accepted)
		{
			GamePlayerPrefs.SetInt("GdprAccepted", 1);
		}
		else
		{
			GamePlayerPrefs.SetInt("GdprAccepted", 0);
		}
	}
	
	public void CreditsScreenEnable()
	{
		creditsScreen.enabled = true;
		Creditscript.StartPresentation();
	}
	
	public void CreditsScreenDisable()
	{
		creditsScreen.enabled = false;
		Creditscript.StopPresentation();
	}
	
	// CONFIRM SCREEN CALLS =========================
	public void DualConfirmScreenEnable(string confirmationText, string confirmationAction)
	{
		// The action is a method name, kept until Confirmed dispatches it. A second call before
		// confirming replaces both text and action.
		confirmText.text = confirmationText;
		confirmScreen.enabled = true;
		confirmAction = confirmationAction;
	}
	public void Confirmed()
	{
		confirmScreen.enabled = false;
		// SendMessage calls the named method on every component of the singleton's GameObject,
		// private ones included, which is how the Confirm handlers below are reached.
		Instance.SendMessage(confirmAction);
		MenuClick();
	}
	public void DualConfirmScreenDisable()
	{
		confirmScreen.enabled = false;
		MenuClick();
	}
	
	public void ConfirmExitGame()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Reached only by name through Confirmed. trackSelectScript comes from the last ShowRoom load.
	/// </summary>
	private void ConfirmUnlockDesertTrack()
	{
		trackSelectScript.BuyDesertTrack();
	}
	
	private void ConfirmUnlockCityTrack()
	{
		trackSelectScript.BuyCityTrack();
	}
	
	private void ConfirmUnlockRainyTrack()
	{
		trackSelectScript.BuyRainyTrack();
	}
	
	private void ConfirmBuyMotorcycle()
	{
		// Finds the spawner by name and forwards the action. Unity's SendMessage logs an error if
		// no component on it has the method.
		GameObject motoSpawnerManager = GameObject.Find("motoSpawner");
		motoSpawnerManager.SendMessage("BuyMotorcycle");
	}
	
	private void ConfirmPaintMotorcycle()
	{
		GameObject motoSpawnerManager = GameObject.Find("motoSpawner");
		motoSpawnerManager.SendMessage("Confirm");
	}
	
	private void ConfirmResetColors()
	{
		GameObject motoSpawnerManager = GameObject.Find("motoSpawner");
		motoSpawnerManager.SendMessage("LoadColors");
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	// COLOR PICKER CONFIRM READY CALLS
	private void ConfirmPaintAsMain()
	{
		// Colour-picker actions forward by name to the colorpickercontainer object of the current
		// scene.
		GameObject colorpickercontainerManager = GameObject.Find("colorpickercontainer");
		colorpickercontainerManager.SendMessage("SetTargetMainCol");
	}
	
	private void ConfirmPaintAsSecondary()
	{
		GameObject colorpickercontainerManager = GameObject.Find("colorpickercontainer");
		colorpickercontainerManager.SendMessage("SetTargetSecCol");
	}
	
	private void ConfirmPaintAsDetail()
	{
		GameObject colorpickercontainerManager = GameObject.Find("colorpickercontainer");
		colorpickercontainerManager.SendMessage("SetTargetDetCol");
	}
	
	private void ConfirmPaintAsFrame()
	{
		GameObject colorpickercontainerManager = GameObject.Find("colorpickercontainer");
		colorpickercontainerManager.SendMessage("SetTargetFrmCol");
	}
	
	private void ConfirmSavePresetColor()
	{
		GameObject colorpickercontainerManager = GameObject.Find("colorpickercontainer");
		colorpickercontainerManager.SendMessage("SaveSelectedPresetColor");
	}
	
	private void ConfirmLoadPresetColor()
	{
		GameObject colorpickercontainerManager = GameObject.Find("colorpickercontainer");
		colorpickercontainerManager.SendMessage("LoadSelectedPresetColor");
	}
	////////////////////////////////////////////////////////////////////////////////////
	
	public void SavePresetMotoColors()
	{
		// Save Favorites color
		for(int i = 0; i < presetMotorcycleColor.Length; i++)
		{
			// Writes each preset as three floats keyed by slot index, the same keys the loaders
			// and MainDataCloudSave read. Alpha is forced to 1 in memory only.
			GamePlayerPrefs.SetFloat("PresetColor" + i + "R", presetMotorcycleColor[i].r);
			GamePlayerPrefs.SetFloat("PresetColor" + i + "G", presetMotorcycleColor[i].g);
			GamePlayerPrefs.SetFloat("PresetColor" + i + "B", presetMotorcycleColor[i].b);
			
			presetMotorcycleColor[i].a = 1.0f;
		}
	}
	
	public void LoadPresetMotoColors()
	{
		// Load Favorites color
		for(int i = 0; i < presetMotorcycleColor.Length; i++)
		{
			// Missing keys read as 0, giving black. Alpha is always set to 1 because only RGB is
			// stored.
			presetMotorcycleColor[i].a = 1.0f;
			presetMotorcycleColor[i].r = GamePlayerPrefs.GetFloat("PresetColor" + i + "R", 0.0f);
			presetMotorcycleColor[i].g = GamePlayerPrefs.GetFloat("PresetColor" + i + "G", 0.0f);
			presetMotorcycleColor[i].b = GamePlayerPrefs.GetFloat("PresetColor" + i + "B", 0.0f);
		}
	}
	
	// SCENE MANAGEMENT =============================
	public void MainMenu()
	{
		// Unpauses time and audio first, since the fade coroutine waits in scaled seconds and
		// would never finish at a time scale of 0.
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		StartCoroutine(WaitAndLoad("MainMenu"));
	}
	
	private IEnumerator WaitAndLoad(string level)
	{
		// Needs an object named FPSandFadeContainer with a fadeScript. The scene loads only after
		// the fade length it returns.
		float fadeTime = GameObject.Find("FPSandFadeContainer").GetComponent<fadeScript>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		SceneManager.LoadScene(level);
	}
	
	// FREEBIE SAVE/SEND BACK
	private void CheckFreebieButtons()
	{
		// Only disables buttons. A reload that clears the flags doesn't re-enable them here.
		if(facebooked)
		{
			facebookButton.interactable = false;
		}
		
		if(twittered)
		{
			twitterButton.interactable = false;
		}
	}
	
	// CURRENCY STUFF ===============================
	
	// FUNCTIONS
	public string CurrencyToStringNoText(int amount)
	{
		// Under 1000 prints plainly; otherwise a grouping pattern is used. Examples: 999 gives
		// "999", 12345 gives "12,345", 2500000 gives "2,500,000". The separator follows the
		// current culture.
		if(amount < 1000)
		{
			currencyReturn = amount + string.Empty;
		}
		else if(amount > 999 && amount < 1000000)
		{
			currencyReturn = amount.ToString("0,000");
		}
		else
		{
			currencyReturn = amount.ToString("0,000,000");
		}
		
		return currencyReturn;
	}
	
	/// <summary>
	/// Same thresholds as CurrencyToStringNoText; " Cash" is literal text inside each pattern, so
	/// 40000 gives "40,000 Cash".
	/// </summary>
	public string CurrencyToString(int amount)
	{
		if(amount < 1000)
		{
			currencyReturn = amount + " Cash";
		}
		else if(amount > 999 && amount < 1000000)
		{
			currencyReturn = amount.ToString("0,000 Cash");
		}
		else
		{
			currencyReturn = amount.ToString("0,000,000 Cash");
		}
		
		return currencyReturn;
	}
	
	// Audio Controlling
	
	// More advanced ========= For engine sound
	public void PlayAudioControlled(AudioClip clip, float vol, float pit)
	{
		// Every sound shares the manager's one AudioSource, so each call replaces whatever clip
		// was playing.
		GetComponent<AudioSource>().volume = vol * gameAudioVolume;
		GetComponent<AudioSource>().pitch = pit;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}
	
	public void PlayCrashFull()
	{
		PlayAudio(thump);
	}
	
	public void PlayCrashSound()
	{
		// Plays only if the source is idle, so repeated crash calls don't restart the sound.
		// PlayAudioControlled scales the volume by gameAudioVolume again: with random 0.5 and
		// gameAudioVolume 1 it is 0.4. Pitch ranges from 0 to 1.2.
		if(!GetComponent<AudioSource>().isPlaying)
			PlayAudioControlled(thump, 0.8f * UnityEngine.Random.value * gameAudioVolume, 0.6f * UnityEngine.Random.value * 2f);
	}
	
	// DAMAGE /////////////////////////////
	public void PlayAudio(AudioClip clip)
	{
		// Restores the pitch captured in Awake, undoing any pitch a controlled call left on the
		// shared source.
		GetComponent<AudioSource>().volume =gameAudioVolume;
		GetComponent<AudioSource>().pitch = audioPitch;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}
	
	public void MenuClick()
	{
		PlayAudio(menuClick);
	}
	
	// Coroutine to meke a time gap so currency updates don't pile up during Tips phase
	private IEnumerator WaitAndSaveMainData()
	{
		// Batches spending: the first call uploads after 3 seconds, and calls during that wait end
		// at once. The upload is skipped if the player is then in a game level.
		if(!waitingToSaveMainData)
		{
			waitingToSaveMainData = true;
			yield return new WaitForSeconds(3.0f);
			if(!gameLevel)
			{
				MainDataCloudSave();
			}
			waitingToSaveMainData = false;
		}
		else
		{
			yield break;
		}
	}
	
	public void CurrencyGive(int amount)
	{
		// Saves locally, then uploads at once. Offline, MainDataCloudSave only sets
		// UnsavedPlayfabChanges. The click is skipped in the Hospital scene.
		currency += amount;
		GamePlayerPrefs.SetInt("Currency", currency);
		GamePlayerPrefs.Save();
		MainDataCloudSave();
		
		if(Application.loadedLevelName != "Hospital")
		{
			PlayAudio(menuClick);
		}
	}
	
	public bool CurrencyTake(int amount)
	{
		// Refuses without changing anything when the balance is short, so callers must check the
		// result before granting an item.
		if(currency < amount)
		{
			return false;
		}
		else
		{
			currency -= amount;
			GamePlayerPrefs.SetInt("Currency", currency);
			GamePlayerPrefs.Save();
			StartCoroutine(WaitAndSaveMainData());
			return true;
		}
	}
	
	// Motorcycle Customization
	public void SayCheese()
	{
		SceneManager.LoadScene("MotoPartsTest");
	}
	
	// New Free Currency Screen
	
	public void FreeCurrencyScreenEnable()
	{
		// Same no-stacking rule as currencyScreenEnable.
		if(!currencyScreen.enabled && !freeCurrencyScreen.enabled)
		{
			freeCurrencyScreen.enabled = true;
			MenuClick();
		}
	}

	public void FreeCurrencyScreenDisable()
	{
		freeCurrencyScreen.enabled = false;
		MenuClick();
	}
	
	/// <summary>
	/// Only sets the static flag and text; Update shows the screen on the next frame.
	/// </summary>
	public void SingleConfirmEnable(string confirmTextString)
	{
		SingleConfirmScreenActive = true;
		SingleConfirmScreenText = confirmTextString;
		MenuClick();
	}

	public void SingleConfirmDisable()
	{
		SingleConfirmScreenActive = false;
		
		// If an addition has ocurred, update the Buy Button in the Customization menu
		if(Application.loadedLevelName == "Garage")
		{
			GameObject CanvasSwitcher = GameObject.Find("CanvasSwitcher");
			// In the Garage, both customizer canvases get CategoryText so their buy buttons
			// reflect the new balance. DontRequireReceiver avoids errors when a canvas lacks the
			// method.
			CanvasSwitcher.transform.GetChild(0).SendMessage("CategoryText", SendMessageOptions.DontRequireReceiver);
			CanvasSwitcher.transform.GetChild(1).SendMessage("CategoryText", SendMessageOptions.DontRequireReceiver);
		}
		
		MenuClick();
	}
	// VU Canvas
	
	public void VUCanvasDisable()
	{
		vUCanvas.enabled = false;
		MenuClick();
	}

	public void VUCanvasEnable()
	{
		vUCanvas.enabled = true;
		MenuClick();
	}
	
	// Difficulty Levels
	public void DifficultyLevelsCanvasDisable()
	{
		DifficultyLevelsCanvas.enabled = false;
	}
	
	public void DifficultyLevelsCanvasEnable()
	{
		DifficultyLevelsCanvas.enabled = true;
	}
	
	// HINTS
	
	public void HintsCanvasEnable()
	{
		NextHint();
		hintCanvas.enabled = true;
	}

	public void HintsCanvasDisable()
	{
		hintCanvas.enabled = false;
	}
	
	public void NextHint()
	{
		// Steps backwards through loadingText and wraps from index 0 to the last. With 5 hints it
		// shows 4, 3, 2, 1, 0, 4, …
		if(hintToDisplay > 0)
		{
			hintToDisplay -= 1;
		}
		else
		{
			hintToDisplay = loadingText.Length - 1;
		}
		
		hintText.text = loadingText[hintToDisplay];
	}
	
	public void PreviousHint()
	{
		// Steps forwards and wraps from the last index to 0, the reverse of NextHint.
		if(hintToDisplay < (loadingText.Length - 1))
		{
			hintToDisplay += 1;
		}
		else
		{
			hintToDisplay = 0;
		}
		
		hintText.text = loadingText[hintToDisplay];
	}
	
	private bool CheckPackageAppIsPresent(string package)
	{
		// Asks the Android package manager for the installed package list and compares each name
		// exactly. The JNI classes exist only on Android.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

		AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
		int packageCount = appList.Call<int>("size");
		for (int i = 0; i < packageCount; i++) 
		{
			AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get",i);
			string packageNew = appInfo.Get<string>("packageName");
			if (packageNew.CompareTo (package) == 0) {
				return true;
			}
		}
		return false;
	}
	
	void OnApplicationPause()
	{
		// Any pause notification marks that the app lost focus; the iOS open coroutines read this
		// after their wait.
		leftApp = true;
	}
	
	public void Facebook()
	{
		// Facebook package needs to follow the com.android.facebook standard in order to be detected
		if(CheckPackageAppIsPresent("com.facebook.katana"))
		{
			Application.OpenURL("fb://page/000000000000000");
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/examplegame");
		}

		// The reward is tied to opening the page, not to a confirmed like. The flag is stored so
		// the button stays disabled, and the cash arrives 2.5 seconds later.
		MenuClick();
		facebooked = true;
		GamePlayerPrefs.SetInt("Facebooked", 1);
		CheckFreebieButtons();
		StartCoroutine(WaitAndGive1KCurrency("Thank you for liking Cafe Racer! \n 1000 cash have been added to your balance."));
	}
	private IEnumerator OpenFacebookIOS()
	{
		// Tries the app's URI scheme, waits a second, and if no pause was seen, so the app didn't
		// open, falls back to the web page.
		leftApp = false;
		Application.OpenURL("fb://profile/000000000000000");

		yield return new WaitForSeconds(1.0f);
		
		if(leftApp)
		{
			leftApp = false;
		}
		else
		{
			Application.OpenURL("https://m.facebook.com/examplegame");
		}
	}
	
	// Twitter package needs to follow the standard com.android.twitter to be detected
	public void Twitter()
	{
		// Same flow as Facebook: app URI if the package is installed, web page otherwise, then a
		// delayed 1000 cash reward.
		if(CheckPackageAppIsPresent("com.twitter.android"))
		{
			Application.OpenURL("twitter://user?user_id=000000000000000000");

		}
		else
		{
			Application.OpenURL("https://twitter.com/ExampleGame");

		}
		
		MenuClick();
		twittered = true;
		GamePlayerPrefs.SetInt("Twittered", 1);
		CheckFreebieButtons();
		StartCoroutine(WaitAndGive1KCurrency("Thank you for following Cafe Racer! \n 1000 cash have been added to your balance."));
	}
	private IEnumerator OpenTwitterIOS()
	{
		leftApp = false;
		Application.OpenURL("twitter://user?user_id=000000000000000000");
		
		yield return new WaitForSeconds(1.0f);
		
		if(leftApp)
		{
			leftApp = false;
		}
		else
		{
			Application.OpenURL("https://twitter.com/ExampleGame");
		}
	}
	
	private IEnumerator WaitAndGive1KCurrency(string rewardText)
	{
		// The 2.5 second delay gives the external app time to open before the reward and message
		// appear.
		yield return new WaitForSeconds(2.5f);
		CurrencyGive(1000);
		SingleConfirmEnable(rewardText);
	}
	
	public void WatchVideo()
	{
		MenuClick();
		// Nothing happens without a ready ad. Game levels freeze time until Update handles the
		// result flags, and outside the Hospital the freebie video is blocked until the next game
		// level loads.
		if (HZIncentivizedAd.IsAvailable())
		{
			if(gameLevel)
			{
				Time.timeScale = 0f;
			}
			
			HZIncentivizedAd.Show();
			
			// Don't allow to spam ads
			if(Application.loadedLevelName != "Hospital")
			{
				canShowFreebieAd = false;
			}
		}
	}
	
	public void AdvertizingTestSuite()
	{
		HeyzapAds.ShowMediationTestSuite();
	}

	public void LetsCheckOurMediation()
	{
		HeyzapAds.ShowMediationTestSuite();
		Debug.Log("checking");
	}
	
	public void OnRateButtonClick() 
	{
		if(Amazon)
		{
			Application.OpenURL("amzn://apps/android?p=com.DranoNix.CafeRacerAm");
		}
		else
		{
			Application.OpenURL("market://details?id=com.DranoNix.CafeRacer");
		}
		
		// Opens the store listing for the active store variant and stores hasRated, which stops
		// the play-count prompt from being queued again.
		hasRated = 1;
		GamePlayerPrefs.SetInt("hasRated", 1);
	}
}
