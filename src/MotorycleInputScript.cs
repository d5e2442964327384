using UnityEngine;
using System.Collections;
using Heyzap;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MotorycleInputScript : MonoBehaviour {
        /// <summary>
        /// When true, Update adds a ping-pong offset between -MaxWave/2 and +MaxWave/2 to the
        /// steering target, but only above lowSpeedControlThreshold.
        /// </summary>
        public bool speedWaving = false;
        public float MaxWave = 0.5f;
        /// <summary>
        /// Holds the last wave offset Update computed; it is read nowhere else here.
        /// </summary>
        public float actualWave = 0f;
        public bool deliveryMission = false;
        /// <summary>
        /// Set from outside; Update calls ohNoWeCrashed once and clears the flag again in the same
        /// frame.
        /// </summary>
        public bool instaCrash = false;
        public bool aftermarketExhaust = false;
        /// <summary>
        /// True while the bike stays inside a ParkingPermitted trigger in FreeRide or Endless mode;
        /// OnTriggerExit clears it.
        /// </summary>
        public bool canPark = false;
        public bool parkTimerStarted = false;
        /// <summary>
        /// Holds the Time.time at which the bike stopped in a parking zone; CheckParking uses it as
        /// a token, so a reset to 0 or a newer stop makes an older pending check do nothing.
        /// </summary>
        public float parkTimer = 0f;
        /// <summary>
        /// Counts rewarded-video resume offers, so PlayDummyCrash makes the offer at most once per
        /// loaded run.
        /// </summary>
        private int restartAdsShown = 0;
        /// <summary>
        /// Multiplies the per-step speed and wheelie score in FixedUpdate; Start sets it to 1, 1.5
        /// or 2.7 by difficulty.
        /// </summary>
        private float difficultyScoreMultiplier = 1f;
        private bool hardcoreScoring = false;
        private int difficultyLevel = 0;
        public float intakeVolume = 0.5f;
        public float intakePitchRegulator = 0.1f;
        /// <summary>
        /// Captured in Awake so PlayDummyCrash can put the intake volume back to its start value
        /// after a crash.
        /// </summary>
        private float initialIntakeVolume;
        /// <summary>
        /// While true, car triggers do not crash the bike; PlayDummyCrash sets it and ResumeRun
        /// clears it after the blinking period.
        /// </summary>
        public bool GodMode = false;
        public bool paused = false;
        /// <summary>
        /// Instance ID of the last reflector collider hit, so staying on or re-entering the same
        /// reflector does not bump the bike twice in a row.
        /// </summary>
        private int catsEyesID;
        /// <summary>
        /// Scales the random yaw kick from a reflector bump; Start cuts it to 15 on difficulty 0
        /// and 35 on difficulty 1, and leaves 50 otherwise.
        /// </summary>
        private float catMultiplier = 50;
        /// <summary>
        /// Vertical offset added by Update's Translate for one frame only, then zeroed; a reflector
        /// sets it between 0.03 and 0.06.
        /// </summary>
        private float catsEyesBumpUp = 0f;
        private float catsEyesBumpToTilt = 0f;
        /// <summary>
        /// Frame counter for the reflector tilt: 1 means a new tilt is rolled, 2 to 4 hold it, and
        /// reaching 5 resets it to 0.
        /// </summary>
        private int catsEyesTiltEnumerator = 0;
        private float catsEyesTilt = 0f;
        /// <summary>
        /// distanceRiden at the moment the park menu was last shown; a new parking timer needs 0.1
        /// more distance than this.
        /// </summary>
        public float distanceSinceLastStop = 0f;
        private bool demoVersion = false;
        public bool wheeliesUnlocked = false;
        /// <summary>
        /// Wheelie angle below which engineControl ends the wheelie; Start sets it to 2 + (10 -
        /// acceleration) * 6, so acceleration 7 gives 20 degrees.
        /// </summary>
        public float wheelieDropAngle;
        /// <summary>
        /// Degrees added to wheelieAngle per physics step while lifting; Start sets it to 0.1 +
        /// (acceleration - 3) * 0.04, so acceleration 7 gives 0.26.
        /// </summary>
        public float wheelieLiftpercentage;
        public bool wheelie = false;
        /// <summary>
        /// Raised by StartWheelie and cleared in Update once the wheel is back below 1 degree, so
        /// the landing sound plays once per wheelie.
        /// </summary>
        public bool wheelieToLand = false;
        public AudioClip wheelieLandingEffect;
        public int maxGearForWheelie = 3;
        /// <summary>
        /// True for 0.5 s after a wheelie starts (ClutchTime); EngineSound then eases revs toward
        /// the next gear's range instead of computing them directly.
        /// </summary>
        public bool fullRevs = false;
        /// <summary>
        /// 1 during a wheelie and 0 otherwise; it multiplies the camera roll, so the camera only
        /// rolls with steering during a wheelie.
        /// </summary>
        public int wheelieTrigger = 0;
        /// <summary>
        /// Front-wheel lift in degrees; engineControl keeps it at 0 or above and crashes the bike
        /// above 80.
        /// </summary>
        public float wheelieAngle = 0;
        private float headTilt = 0.3f;
        /// <summary>
        /// Spin of the lifted front wheel; FrontWheelRotate seeds it from speed and lets it drift
        /// randomly while the wheel is off the ground.
        /// </summary>
        public float wheelRotateSpeed = 0;
        public int wheelRotateDirection = -1;
        /// <summary>
        /// Pitch of the rider camera in degrees; StartWheelie sets -30 and Update eases it toward
        /// wheelieAngle / 3.
        /// </summary>
        public float riderAngle = 0;
        public float leanMultiplier = 45;
        public float steerMultiplier = 60;
        /// <summary>
        /// riderAngle limited to 0 or above; it tilts the eyes camera, so a negative rider angle
        /// does not pitch the view.
        /// </summary>
        private float riderViewAngle = 0;
        GameObject wheelieButton;
        public bool WheelieButtonEnabled = false;

        public float topSpeed = 220f;
        public float sensitivity = 1;
        private float lowSpeedSensitivity = 1f;
        /// <summary>
        /// Speed below which steering is scaled down and the heading base follows the bike's actual
        /// rotation.
        /// </summary>
        public float lowSpeedControlThreshold = 3f;
        public float acceleration = 1;
        public float brakePower = 0.4f;
        /// <summary>
        /// Speed subtracted per physics step while off the throttle; Start takes it from the bike
        /// stats.
        /// </summary>
        public float inertia = 0.04f;
        public float maxRevs = 10000f;
        public float minRevs = 1200f;
        /// <summary>
        /// Reversing starts only if the brake is pressed at standstill while this is true;
        /// AcceleratorPress clears it and a brake release at standstill sets it.
        /// </summary>
        private bool canReverse = true;
        /// <summary>
        /// Negative so steering is mirrored while reversing; its negation, 0.3, is also the lowest
        /// steering factor used at low forward speed.
        /// </summary>
        private float reversingAngleMultiplier = -0.3f;
        private float reversingHeadBob = 0.2f;
        public int gears = 6;
        public int currentGear = 1;
        /// <summary>
        /// Gear-dependent boost on throttle acceleration: 1.4 in first, 1.25 in second, 1.1 in
        /// third and 1 above.
        /// </summary>
        public float gearAccelerationMultiplier = 1f;

        private bool canStopInParking = true;

        /// <summary>
        /// GamePlayerPrefs keys under which run results and records are stored and read.
        /// </summary>
        private string distanceRidenKey = "DistanceRiden";
        private string totalDistanceKey = "TotalDistance";
        private string topDistanceKey = "TopDistance";
        private string newTopDistanceKey = "NewTopDistance";
        private string timeRidenKey = "TimeRiden";
        private string timeRidenHighKey = "TimeRidenHigh";
        private string timeOnOneWheelKey = "WheelieTime";
        public float difficultyOvertakeMultiplier = 1f;
        /// <summary>
        /// Seconds after an overtake before ClearCombo resets the combo if no other overtake came
        /// in the meantime.
        /// </summary>
        public float comboTimeSinceLast = 4f;
        /// <summary>
        /// Root name of the last car overtaken; the same car cannot score twice in a row, and
        /// crashing into it takes one overtake back.
        /// </summary>
        public string overtakenCar = string.Empty;
        private string overtakesKey = "Overtakes";

        /// <summary>
        /// Speed in km/h below which hitting an obstacle or parked car only stops and nudges the
        /// bike instead of crashing it.
        /// </summary>
        private float obstacleCrashThreshold = 18f;

        public bool wheelieTiming;
        public float initialEnginePitch = 0.5f;
        /// <summary>
        /// Neutral accelerometer reading captured in Start; TILT steering measures device tilt
        /// relative to it.
        /// </summary>
        public Vector3 defaultAcceleration;
        /// <summary>
        /// Current steering input: x drives steering, lean, handlebar and camera offsets; y is the
        /// device tilt relative to neutral.
        /// </summary>
        public Vector3 actualAcceleration;
        
        private Vector3 previousAcceleration;
        private float limitedAccelerationX;
        /// <summary>
        /// Forward speed; speed * 3.6 is compared with topSpeed and the km/h thresholds, and a
        /// negative value means reversing.
        /// </summary>
        public float speed;
        /// <summary>
        /// Speed at the moment of the crash, or the other car's speed if higher; it sizes the crash
        /// impulses and the dummy wheel spin.
        /// </summary>
        private float oldSpeed;
        public float smooth = 1;
        /// <summary>
        /// Yaw offset in degrees that Update adds to yRotation when turning the bike this frame.
        /// </summary>
        public float targetY;
        /// <summary>
        /// Base heading in degrees; Update either copies it from the transform at low speed or
        /// accumulates targetY / steerMultiplier into it.
        /// </summary>
        public float yRotation = 0;
        public float maxSteeringAngle = 12;
        public string previousTouchDirection = string.Empty;
        public float currentRevs = 0;
        private float previousRevs = 0;
        private bool accelerating = false;
        private bool braking = false;
        private bool reversing = false;
        public bool gearChanged = false;
        /// <summary>
        /// Width of one gear in km/h; Start computes (topSpeed + 10) / gears, for example 38.33 for
        /// 220 and 6 gears.
        /// </summary>
        public float gearRange;
        public float score;
        public float highScore;
        /// <summary>
        /// Allows one ParkingTrigger bonus until the bike leaves a RoadPiece trigger, which clears
        /// it.
        /// </summary>
        public bool parkingTriggered = false;
        public int parkingScore = 0;

    private GameObject activeTile;
    private GameObject previousTile;

    private GameObject bikeDummy;
        private Transform bikeDummySteeringTransform;
        private Transform bikeDummyFrontWheelTransform;
        private GameObject ragdollDummy;
        private Rigidbody ragdollDummyRBChest;
        private Transform respawn;
        /// <summary>
        /// Base interval in seconds of the camera blinking after a respawn.
        /// </summary>
        private float blinkZ;

        public float distanceRiden;
        public float totalDistance;
        public float topDistance;
        public int newTopDistance;
        public float timeRiden;
        public float startTime;
        public float timeRidenHigh;
        /// <summary>
        /// Seconds spent above 100 km/h in the current stretch; HighSpeedAndWheelieCheck banks it
        /// when speed drops, and ohNoWeCrashed banks it or records it as failed.
        /// </summary>
        public float sessionRidenHigh;
        public float startTimeHigh;
        public bool startTimeHighRecording = false;
        public bool highSpeed = false;
        public float timeOnOneWheel;
        public float sessionOnOneWHeel;
        public float WheelieStartTime;
        public bool startTimeWheelieRecording = false;
        public int overtakes;
        public int overtakeCombo = 0;
        public float overtakePoints = 0f;
        public string overtakeString;
        public AudioClip overtakeClip;
        public bool wrongWayOvertake = false;
        /// <summary>
        /// Multiplier used for the latest overtake: difficultyOvertakeMultiplier times 1, 2 or 4
        /// depending on wheelie height and lane direction.
        /// </summary>
        public float actualOvertakeMultiplier = 0f;

        private AudioClip ignition;
        /// <summary>
        /// On the City Madness tracks the bike also crashes or stops when it drops below the normal
        /// height band, not only when it rises above it.
        /// </summary>
        public bool dontGoTooLow = false;
        public bool playerCrash;
        /// <summary>
        /// Speed of the car hit, read from its carControlScript; ohNoWeCrashed uses it for the
        /// impulse when it is higher than the bike's own speed.
        /// </summary>
        public float otherCrashSpeed;
        public bool humanFatality;
        /// <summary>
        /// Set when the bike sinks below 0.2; the crash then throws the ragdoll forward with no
        /// upward impulse and skips the full crash sound and vibration.
        /// </summary>
        public bool lowside = false;
        public Transform cameraTransform;
        private Vector3 initialCameraPosition;
        private Quaternion initialCameraRotation;
        private Vector3 activeCameraPosition;
        private Transform ridersEyesTransform;
        private Vector3 ridersEyesInitialTransformPosition;
        private Quaternion ridersEyesInitialTransformRotation;
        private Quaternion target;
        private Quaternion bikeLeanTarget;
        private float riderTargetAngle;
        private float riderHeadMovement;
        /// <summary>
        /// Lean factor for the body roll: 0 below speed 1, speed/12 up to 12, and 1 + speed/45
        /// above that outside a wheelie.
        /// </summary>
        private float leanable;
        public bool touchLeft;
        public bool touchRight;
        /// <summary>
        /// Step per physics step for touch steering; 0.7 / 0.014 means 50 steps from centre to full
        /// lock.
        /// </summary>
        private float touchSteeringMultiplier = 0.014f;
        /// <summary>
        /// Touch steering value between -0.7 and 0.7 that TiltControl feeds into
        /// actualAcceleration.x.
        /// </summary>
        public float touchSliderValue;

        private GameObject bikeCamera;
        private Camera mainCamera;
        public Font f;
        private GameGUIScript gui;
        private GameObject moto;
        private GameObject fade;
        private GameObject gGUI;
        public GameObject hands;
        private SkinnedMeshRenderer handsMeshRenderer;
        private int handsAnimationSpeed = 8;
        /// <summary>
        /// Hand blend-shape weights, nominally 0 to 100; HandsAnimation writes them to shapes 2
        /// (throttle), 1 (brake) and 0 (clutch).
        /// </summary>
        public int visibleThrottlePosition = 0;
        public int visibleBrakePosition = 0;
        public int visibleClutchPosition = 100;
        public bool clutchAnimInProgress = false;
        /// <summary>
        /// Set on a gear change so HandsAnimation drops the visible throttle by 40 once, if it is
        /// above 70.
        /// </summary>
        private bool throttleFlick = false;
        /// <summary>
        /// True while wheelieAngle exceeds 70; a high-wheelie overtake counts double, or quadruple
        /// when also on the wrong way.
        /// </summary>
        public bool highWheelie = false;

        private Vector3 lastposition;
        private float dist;
        private Transform motorcycleTransform;
        private Vector3 motorcycleTransformPosition;
        private Transform motorcycleBodyTransform;
        public Transform steeringTransform;
        public Transform frontWheelTransform;
        private GameObject ragdoll;
        private Rigidbody ragdollRBChest;
        

        private Rigidbody motorcycleRigidbody;
        private Transform wheeliePivot;
        private Quaternion steeringOriginalRotation;
        private Quaternion steeringTarget;

        private float visualSteeringY;
        private float nonSigmoidSteeringAngle;
        /// <summary>
        /// 1 - speed/150 clamped to 0..1; on difficulty above 0 it narrows the allowed steering
        /// input as speed rises.
        /// </summary>
        private float steeringLimitFactor;
        /// <summary>
        /// Pitch contributions for the moto spawner: dive is 1 or 1.1 while braking, lift is 1
        /// under throttle and -4 on a gear change.
        /// </summary>
        private float dive = 0f;
        private float lift = 0f;
        private Quaternion motoInitialDive;
        /// <summary>
        /// Steering mode read from the UI button text in Start; TiltControl and FixedUpdate compare
        /// it with "TILT", "SLIDE", "TOUCH" and "GAMEPAD".
        /// </summary>
        public string steeringControlType;
        public float tiltSliderValue;
        public GameObject hornEffectArea;
        public Transform hornEffectTransform;

        private AudioSource audioS; //engine
        private AudioSource gearboxS;
        private AudioSource intake;
        private AudioSource motoHorn;
        private motoStatsScript MotoStatsScript;

        public GameObject rain;
        private Transform rainTransform;
        private float rainZ;
        public bool isRaining = false;
        public bool isSnowing = false;
        private WeatherScript weatherScript;
        public GameObject shadow;

        public Light ambientLight;
        public Color ambientColor;
        public Color tunnelColor;
        public float ambientIntensity;
        public float calculatedIntensity;
        public float targetIntensity;
        private float tunnelIntensity = 0.5f;
        /// <summary>
        /// False while the sun intensity is still fading for a tunnel entry or exit; Update then
        /// calls TunnelLight each frame until it becomes true.
        /// </summary>
        private bool tunnelLightChanged = true;
        /// <summary>
        /// Target extra engine volume: 1 inside a tunnel, 0 outside; Update eases tunnelSound
        /// toward it.
        /// </summary>
        public float tunnelSoundGain = 0f;
        private float tunnelSound = 0f;
        private float tunnelTime;
        /// <summary>
        /// True until the first EngineSound call, which starts the engine and intake loops and
        /// clears it.
        /// </summary>
        private bool soundDisabled = true;

        /// <summary>
        /// Detached child object that PlayDummyCrash's respawn path places at the respawn point for
        /// the invulnerable period.
        /// </summary>
        private GameObject respawnCarDestroyer;

        /// <summary>
        /// Registers this bike with the game manager and caches the transform hierarchy by fixed
        /// child indices, so the prefab layout must match these indices.
        /// </summary>
        void Awake () {
                gameManagerSingleton.Instance.playerMotorcycle = this.gameObject;
                motorcycleTransform = transform;
                // Starting heading; Update builds all steering on top of this value.
                yRotation = motorcycleTransform.eulerAngles.y;
                wheeliePivot = motorcycleTransform.GetChild(0).transform;

                motorcycleBodyTransform = wheeliePivot.GetChild(0).transform;
                motorcycleRigidbody = GetComponent <Rigidbody>();
                shadow = motorcycleTransform.GetChild(3).transform.gameObject;

                // Only in gameplay scenes other than the showroom, hospital and photo studio is
                // child 5 taken out of the hierarchy so it stays where respawn puts it instead of
                // moving with the bike.
                if (gameManagerSingleton.Instance.gameLevel && Application.loadedLevelName != "ShowRoom" && Application.loadedLevelName != "Hospital" && Application.loadedLevelName != "PhotoStudio") {
                        respawnCarDestroyer = motorcycleTransform.GetChild(5).gameObject;
                        respawnCarDestroyer.transform.parent = null;
                        respawnCarDestroyer.SetActive(false);
                }

                initialIntakeVolume = intakeVolume;
                totalDistance = GamePlayerPrefs.GetFloat(totalDistanceKey, 0f);

                // Uses the scene's horn area if one was assigned, otherwise clones the manager's
                // container; it stays hidden until HonkCars.
                if (hornEffectArea == null) {
                        hornEffectArea = Instantiate(gameManagerSingleton.Instance.motorcycleHornContainer);
                }
                
                hornEffectTransform = hornEffectArea.transform;
                hornEffectArea.SetActive(false);

                // Cleared on every load so only CafeInsteadOfHospital can ask the next scene for
                // the cafe.
                gameManagerSingleton.Instance.loadCafeInsteadOfHospital = false;

                // A delivery mission unlocks the wheelie button in EngineSound even if wheelies
                // are not unlocked for the bike.
                if(gameManagerSingleton.Instance.gameMode == "Mission" && gameManagerSingleton.Instance.missionType == "Delivery"){
                        deliveryMission = true;
                }
        }

        /// <summary>
        /// Reads difficulty, weather, scene objects and bike stats, then derives wheelie limits and
        /// gear width and sets up audio, rain and the crash dummies; it relies on the transform
        /// caches Awake set.
        /// </summary>
        void Start () {
                demoVersion = gameManagerSingleton.Instance.freePurchaces;
                gui = GameObject.Find("Game GUI").GetComponent<GameGUIScript>();

                if (gameManagerSingleton.Instance.trackName == "City Madness" || gameManagerSingleton.Instance.trackName == "City Madness two way") {
                        dontGoTooLow = true;
                } else {
                        dontGoTooLow = false;
                }

                difficultyLevel = gameManagerSingleton.Instance.difficultyLevel;

                // Difficulty 0 keeps both multipliers at 1 and cuts catMultiplier to 15; 1 uses
                // 1.5 and 35; anything else uses 2 for overtakes, 2.7 for score and leaves 50. The
                // difficulty banner is shown for 0 and the top level, outside FreeRide.
                if (difficultyLevel == 0) {
                        difficultyOvertakeMultiplier = 1f;
                        difficultyScoreMultiplier = 1f;
                        catMultiplier = catMultiplier * 0.3f;
                        if (gameManagerSingleton.Instance.gameMode != "FreeRide") {
                                StartCoroutine(gui.ShowDifficultyLevel());
                        }
                } else if (difficultyLevel == 1) {
                        difficultyOvertakeMultiplier = 1.5f;
                        difficultyScoreMultiplier = 1.5f;
                        catMultiplier = catMultiplier * 0.7f;
                } else {
                        difficultyOvertakeMultiplier = 2f;
                        difficultyScoreMultiplier = 2.7f;
                        if (gameManagerSingleton.Instance.gameMode != "FreeRide") {
                                StartCoroutine(gui.ShowDifficultyLevel());
                        }
                }

                hardcoreScoring = gameManagerSingleton.Instance.hardcoreScoring;

                // The wheelie button starts hidden; EngineSound shows it only when a wheelie may
                // start.
                wheelieButton = GameObject.Find("Wheelie");

                if (wheelieButton != null) {
                        wheelieButton.SetActive(false);
                }

                isRaining = gameManagerSingleton.Instance.isRaining;
                isSnowing = gameManagerSingleton.Instance.isSnowing;

                ambientLight = GameObject.FindGameObjectWithTag("Sun").GetComponent<Light>();
                ambientColor = ambientLight.color;
                ambientIntensity = ambientLight.intensity;

                // weatherScript is only looked up when raining; the tunnel methods touch it only
                // in that case.
                if (isRaining) {
                        weatherScript = ambientLight.transform.GetChild(0).GetComponent<WeatherScript>();
                }

                fade = GameObject.Find("FPSandFadeContainer");
                gGUI = GameObject.Find("DisableContainer");
                moto = GameObject.Find("motoSpawner");
                ragdoll = motorcycleBodyTransform.GetChild(0).gameObject;
                ragdollRBChest = ragdoll.transform.GetChild(1).transform.GetChild(2).transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Rigidbody>();
                MotoStatsScript = moto.transform.GetChild(0).GetComponent<motoStatsScript>();

                // A nonzero fourth part slot marks the exhaust as aftermarket.
                if (MotoStatsScript.motoParts[3] != 0) {
                        aftermarketExhaust = true;
                }

                topSpeed = MotoStatsScript.motoFinalTopSpeed;
                acceleration = MotoStatsScript.motoFinalAcceleration;
                brakePower = MotoStatsScript.motoFinalBrakePower;
                inertia = MotoStatsScript.motoInertia;
                sensitivity = MotoStatsScript.motoFinalSensitivity;
                maxRevs = MotoStatsScript.motoMaxRevs;
                minRevs = MotoStatsScript.motoMinRevs;
                gears = MotoStatsScript.motoGears;
                gameManagerSingleton.Instance.bikeName = MotoStatsScript.motoCompany + " " + MotoStatsScript.motoName;

                initialEnginePitch = MotoStatsScript.motoInitialEnginePitch;
                CheckHands();
                StartCoroutine(CloseHands());
                MotoStatsScript.CloseSideStand();
                wheeliesUnlocked = MotoStatsScript.wheeliesUnlocked;
                // Whatever way the device is held at start counts as neutral for TILT steering and
                // for actualAcceleration.y in every mode.
                defaultAcceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);
                previousAcceleration = defaultAcceleration;
                motorcycleTransformPosition = motorcycleTransform.position;
                lastposition = motorcycleTransformPosition;
                cameraTransform = motorcycleBodyTransform.GetChild(1).gameObject.transform;
                ridersEyesTransform = cameraTransform.GetChild(0).transform.GetChild(0).transform;
                ridersEyesInitialTransformPosition = ridersEyesTransform.localPosition;
                ridersEyesInitialTransformRotation = ridersEyesTransform.localRotation;
                mainCamera = ridersEyesTransform.GetComponent<Camera>();
                bikeCamera = ridersEyesTransform.GetChild(0).gameObject;
                initialCameraPosition = cameraTransform.localPosition;
                initialCameraRotation = cameraTransform.localRotation;
                steeringTransform = motorcycleBodyTransform.GetChild(2).transform.GetChild(0).transform.GetChild(1).transform.GetChild(0);
                frontWheelTransform = steeringTransform.GetChild(2);
                steeringOriginalRotation = steeringTransform.localRotation;

                // Higher acceleration lowers the drop angle and raises the lift rate; acceleration
                // 10 gives drop 2 and lift 0.38, acceleration 3 gives drop 44 and lift 0.1.
                wheelieDropAngle = 2 + (10 - acceleration) * 6;
                wheelieLiftpercentage = 0.1f + (acceleration - 3) * 0.04f;

               	// The +10 makes the gears cover slightly more than topSpeed; EngineSound adds
               	// another 20 km/h to each gear's top when picking a gear.
               	gearRange = (topSpeed + 10) / gears;
	        startTime = Time.time;

	        // Time Trial has its own distance record, which OutOfTime compares against; other
	        // modes use the shared one, which SaveEndlessRunData compares against.
	        if (gameManagerSingleton.Instance.gameMode == "TimeTrial") {
                        topDistance = GamePlayerPrefs.GetFloat("TimeTrialTopDistance", 0f);
                } else {
                	topDistance = GamePlayerPrefs.GetFloat(topDistanceKey, 0f);
                }
                
                // The engine loop sits on this object, the gearbox, horn and intake sources on
                // body children 3, 4 and 5; the gearbox source also plays the ignition sound once
                // here.
                audioS = GetComponent<AudioSource>();
                audioS.pitch = initialEnginePitch;
                audioS.clip = MotoStatsScript.motoSound;
                ignition = MotoStatsScript.motoStarter;
                gearboxS = motorcycleBodyTransform.GetChild(3).GetComponent<AudioSource>();
                gearboxS.clip = MotoStatsScript.motoSoundGearbox;
                motoHorn = motorcycleBodyTransform.GetChild(4).GetComponent<AudioSource>();
                motoHorn.pitch = MotoStatsScript.hornPitch;
                motoHorn.volume = gameManagerSingleton.Instance.gameAudioVolume;
                intake = motorcycleBodyTransform.GetChild(5).GetComponent<AudioSource>();
                // The intake pitch follows the engine pitch times this regulator, so a bike's
                // intakePitch of 1 gives an intake at a tenth of the engine pitch.
                intakePitchRegulator = 0.1f * MotoStatsScript.intakePitch;
                intake.clip = MotoStatsScript.motoIntakeSound;
                System.GC.Collect();

                steeringControlType = gameManagerSingleton.Instance.SteeringInputButtonText.text;
	        gearboxS.volume = gameManagerSingleton.Instance.gameAudioVolume;
       		gearboxS.PlayOneShot(ignition);

       		// Child 1 holds the rain effect and child 2 the snow effect; the chosen one is active
       		// only when it is raining or snowing.
       		if (isRaining) {
                        rain = transform.GetChild(1).transform.gameObject;
                } else {
                        rain = transform.GetChild(2).transform.gameObject;
                }

                rainTransform = rain.transform;
                rainZ = rainTransform.localPosition.z;

                if (isRaining || isSnowing) {
                        rain.SetActive(true);
                } else {
                        rain.SetActive(false);
                }

                // The crash dummies must exist before the first crash, since PlayDummyCrash moves
                // and activates them.
                CreateBikeDummy();
                gameManagerSingleton.Instance.NoRearPlateCanvas();
        }

        /// <summary>
        /// Shows the horn effect area, which Update keeps aligned with the bike, and starts the
        /// horn sound; StopHorn undoes both.
        /// </summary>
        public void HonkCars () {                       
            hornEffectArea.SetActive(true);
            motoHorn.Play();
        }

        public void StopHorn () {
            hornEffectArea.SetActive(false);
            motoHorn.Stop();
        }

        /// <summary>
        /// Clones the visible bike body as an inactive physics copy with its stats script off; a
        /// crash swaps it in. Its steering lookup and stand hiding are delayed by coroutines.
        /// </summary>
        private void CreateBikeDummy () {
            bikeDummy = Instantiate(motorcycleBodyTransform.gameObject);
            bikeDummy.transform.GetChild(2).transform.GetChild(0).GetComponent<motoStatsScript>().enabled = false;
            bikeDummy.AddComponent<Rigidbody>();
            bikeDummy.name = "BikeDummy";
            StartCoroutine(SetDummySteering());
            bikeDummy.SetActive(false);
            StartCoroutine(CloseDummyStand());
            CreateRagdollDummy();
        }

        /// <summary>
        /// The dummy's steering and front wheel transforms are looked up 0.1 s after cloning;
        /// Update spins that wheel after a crash.
        /// </summary>
        private IEnumerator SetDummySteering () {
            yield return new WaitForSeconds(0.1f);
            bikeDummySteeringTransform = bikeDummy.transform.GetChild(2).transform.GetChild(0).transform.GetChild(1).transform.GetChild(0);
            bikeDummyFrontWheelTransform = bikeDummySteeringTransform.GetChild(2);
        }

        /// <summary>
        /// Clones the live ragdoll as an inactive copy and caches its chest body; ResumeRun
        /// destroys and rebuilds it after each crash because the crash detaches it.
        /// </summary>
        private void CreateRagdollDummy () {
            ragdollDummy = Instantiate(ragdoll);
            ragdollDummyRBChest = ragdollDummy.transform.GetChild(1).transform.GetChild(2).transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Rigidbody>();
            ragdollDummy.SetActive(false);
        }

        /// <summary>
        /// Hides the dummy's side stand 0.2 s after cloning.
        /// </summary>
        private IEnumerator CloseDummyStand () {
            yield return new WaitForSeconds(0.2f);
            bikeDummy.transform.GetChild(2).transform.GetChild(0).GetComponent<motoStatsScript>().sideStand.GetComponent<Renderer>().enabled = false;
        }

        /// <summary>
        /// Finds the hands model by tag and shows it; HandsAnimation calls this again whenever the
        /// reference is lost.
        /// </summary>
        private void CheckHands () {
                hands = GameObject.FindGameObjectWithTag("hands");
                handsMeshRenderer = hands.GetComponent <SkinnedMeshRenderer>();
                handsMeshRenderer.enabled = true;
        }

        /// <summary>
        /// Starts a wheelie at 60 degrees with the rider camera pitched to -30 and the front wheel
        /// spinning at current speed, and runs the clutch animation with full revs. Under
        /// accelerator lock it also releases the throttle; AcceleratorRelease then clears
        /// accelerating because wheelie is already true.
        /// </summary>
        public void StartWheelie () {
                if (!wheelie) {
                        wheelie = true;
                        wheelieAngle = 60;
                        riderAngle = -30;
                        wheelRotateSpeed = speed;
                        wheelieToLand = true;
                        StartCoroutine(ClutchTime());
                
                       if (gameManagerSingleton.Instance.acceleratorLock) {
                                gui.VisualAcceleratorRelease();
                                AcceleratorRelease();
                        }
                }
        }

        /// <summary>
        /// Ignored after a crash; pressing the throttle stops reversing and blocks reversing until
        /// the brake is released at standstill.
        /// </summary>
        public void AcceleratorPress () {
                if (!playerCrash) {
                        accelerating = true;
                        reversing = false;
                        canReverse = false;
                }
        }

        /// <summary>
        /// With accelerator lock on, a release is ignored unless a wheelie is running, so the
        /// throttle stays held between presses.
        /// </summary>
        public void AcceleratorRelease () {
            	if (!gameManagerSingleton.Instance.acceleratorLock || wheelie) {
            		accelerating = false;
                }
       }

       /// <summary>
       /// Moving forward, the brake brakes; at or below zero speed with reversing allowed, it
       /// starts reversing. Under accelerator lock, braking also drops the throttle except during a
       /// wheelie.
       /// </summary>
       public void BrakePress () {
                if (!playerCrash) {
                        if (speed > 0 && !braking) {
                                braking = true;
                        } else if (speed <= 0 && !reversing && canReverse) {
                                reversing = true;
                        }

                        if (gameManagerSingleton.Instance.acceleratorLock && !wheelie) {
                                accelerating = false;
                        }
                }
        }
	
	/// <summary>
	/// Releasing at standstill re-enables reversing, so a second brake press then reverses.
	/// </summary>
	public void BrakeRelease () {
                braking = false;
                reversing = false;

                if (speed <= 0) {
                        canReverse = true;
                }
        }

        /// <summary>
        /// Dispatches on the other collider's tag; after a crash every trigger entry is ignored
        /// until ResumeRun clears playerCrash.
        /// </summary>
        private void OnTriggerEnter (Collider other) {
                if (!playerCrash) {	
                        string t = other.gameObject.tag;
                        GameObject carInFront = other.gameObject;

                        if (t == "car" && !GodMode) {
                                // The other car's speed is kept so a crash into a faster car uses
                                // that speed for the impulse.
                                otherCrashSpeed = carInFront.GetComponent<carControlScript>().carCurrentSpeed;

                                // Hitting the car that was just overtaken takes back one of the
                                // overtakes it earned.
                                if (carInFront.name == overtakenCar) {
                                        overtakes--;
                                }
                                ohNoWeCrashed();
                        } else if (t == "CatsEyes") {//raised reflector thingies in the road
                                // One bump per reflector: bumpUp is random between 0.03 and 0.06,
                                // the tilt seed is 1.6 times that, and the sound volume is ten
                                // times bumpUp with pitch rising as speed falls.
                                int id = other.GetInstanceID();

                                if (catsEyesID != id) {
                                        catsEyesID = id;
                                        catsEyesBumpUp = (0.5f + UnityEngine.Random.value*0.5f) * 0.06f;
                                        catsEyesBumpToTilt = catsEyesBumpUp * 1.6f;
                                        catsEyesTiltEnumerator = 1;
                                        gameManagerSingleton.Instance.PlayAudioControlled(gameManagerSingleton.Instance.catsEyesClip, catsEyesBumpUp * 10, 0.5f + (topSpeed / speed));
                                }
                        } else if (t == "WrongWayHose") {
                                // The tile is taken as the hose's great-grandparent before the
                                // crash.
                                activeTile = other.gameObject.transform.parent.transform.parent.transform.parent.gameObject;

                                ohNoWeCrashed();
                        } else if (t == "HumanBones") {
                                // The bike body is frozen kinematic and the pedestrian is pushed
                                // forward with force speed * 100; ResumeRun makes the body
                                // non-kinematic again.
                                motorcycleRigidbody.isKinematic = true;
                                other.gameObject.transform.GetComponentInParent<stupidUmanLOD>()
                                .SendMessage("Killed");
                                other.gameObject.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward*speed*100);
                                humanFatality = true;

                                ohNoWeCrashed();
                        } else if (t == "RandomizerActivator") {
                                // The same message is sent on entering and on leaving the
                                // activator.
                                other.SendMessage("RandomizerRun");    
        	        } else if (t == "CarMirrorFlipContainer" || t == "CarMirrorFlipContainerWrongWay") {
                                // An overtake scores only above 100 km/h and not for the car just
                                // overtaken. Normal lane without a high wheelie counts 1 overtake
                                // at x1; a high wheelie on the wrong way counts 2 at x4; either
                                // one alone counts 2 at x2.
                                if (other.transform.root.gameObject.name != overtakenCar) {
                                    if (highSpeed) {
                                        if (t == "CarMirrorFlipContainer") {
                                            wrongWayOvertake = false;
                                        } else {
                                            wrongWayOvertake = true;
                                        }

                                        if ((!highWheelie) && !wrongWayOvertake) {
                                                actualOvertakeMultiplier = difficultyOvertakeMultiplier;
                                                overtakes += 1;
                                        } else if (highWheelie && wrongWayOvertake) {
                                                actualOvertakeMultiplier = difficultyOvertakeMultiplier * 4;
                                                overtakes += 2;
                                        } else {
                                                actualOvertakeMultiplier = difficultyOvertakeMultiplier * 2;
                                                overtakes += 2;
                                        }

                                        overtakenCar = other.transform.root.gameObject.name;
                                        overtakeCombo += 1;
                                        
                                        // Points grow with the combo and cap at the sixth
                                        // overtake; for example the third overtake of a combo on
                                        // the wrong way at difficulty 1 gives 3 * 100 * 3 = 900.
                                        if (overtakeCombo < 6) {
                                                overtakePoints = overtakeCombo * 100 * actualOvertakeMultiplier;
                                        } else {
                                                overtakePoints = 600 * actualOvertakeMultiplier;
                                        }

                                        // Each overtake starts its own reset timer; only the one
                                        // whose combo value is still current resets it.
                                        StartCoroutine(ClearCombo());
                                        overtakeString = "+ " + overtakePoints;
                                        score += overtakePoints;
                                    }
                                }
                        } else if (t == "ParkingTrigger") {
                                if (!parkingTriggered) {
                                    // Passing a parking trigger at 80 km/h or more gives
                                    // floor(km/h * 17 * overtake multiplier) once per road piece;
                                    // 100 km/h at difficulty 0 gives 1700.
                                    if ((speed * 3.6f) >= 80) {
                                        parkingTriggered = true;
                                        parkingScore = Mathf.FloorToInt((speed * 3.6f) * 17 * difficultyOvertakeMultiplier);
                                        score += parkingScore;
                                    }
                                }
                        } else if (t == "Obstacle" || t == "ParkedCar") {
                                // Below 18 km/h an obstacle stops the bike and moves it 0.18 away
                                // from the contact, backward when riding forward and forward when
                                // reversing; reversing is then blocked until the brake is released
                                // at standstill.
                                if (speed * 3.6f < obstacleCrashThreshold) {
                                        speed = 0;

                                        if (reversing) {
                                                reversing = false;
                                                canReverse = false;
                                                motorcycleTransform.Translate(0,0, 0.18f);
                                        } else {
                                                reversing = false;
                                                canReverse = true;
                                                motorcycleTransform.Translate(0,0, -0.18f);
                                        }

                                        gameManagerSingleton.Instance.PlayCrashSound();
                                } else {
                                        ohNoWeCrashed();
                                }
                        } else if (t == "Tunnel") {
                                EnterTunnel();
                        }
                }
        }

        /// <summary>
        /// Switches the sun to the tunnel colour and starts a one-second fade toward
        /// tunnelIntensity from 2 when raining or -0.1 otherwise; rain or snow is hidden, thunder
        /// is stopped, and the engine volume boost is targeted.
        /// </summary>
        private void EnterTunnel () {
                tunnelTime = 0f;
                ambientLight.color = tunnelColor;
                tunnelLightChanged = false;
                targetIntensity = tunnelIntensity;
                tunnelSoundGain = 1f;

                if (isRaining) {
                        rain.SetActive(false);
                        weatherScript.thunderActive = false;
                        calculatedIntensity = 2f;
                } else {
                        if (isSnowing) {
                                rain.SetActive(false);
                        }
                        calculatedIntensity = -0.1f;
                }
        }

        /// <summary>
        /// tunnelTime rises by deltaTime and Lerp clamps it, so the fade reaches the target after
        /// about one second; it ends when both intensities match to two decimals.
        /// </summary>
        private void TunnelLight () {
                tunnelTime += Time.deltaTime;
                ambientLight.intensity = Mathf.Lerp(calculatedIntensity, targetIntensity, tunnelTime);

                if (Mathf.RoundToInt(ambientLight.intensity * 100) == Mathf.RoundToInt(targetIntensity * 100)) {
                        tunnelLightChanged = true;
                }
        }

        /// <summary>
        /// Restores the sun colour and fades from -0.1 to the weather's intensity when raining, or
        /// from 2 to the scene's start intensity otherwise, and brings rain or snow back.
        /// </summary>
        private void ExitTunnel () {
                tunnelTime = 0f;
                ambientLight.color = ambientColor;
                tunnelLightChanged = false;
                tunnelSoundGain = 0f;

                if (isRaining) {
                        rain.SetActive(true);
                        weatherScript.thunderActive = true;
                        calculatedIntensity = -0.1f;
                        targetIntensity = weatherScript.initialIntensity;
                } else {
                        if (isSnowing) {
                                rain.SetActive(true);
                        }
                        calculatedIntensity = 2f;
                        targetIntensity = ambientIntensity;
                }
        }
        
        /// <summary>
        /// Runs every physics step while overlapping, so an obstacle pushes the bike back
        /// repeatedly until it is clear.
        /// </summary>
        private void OnTriggerStay (Collider other) {
                string t = other.gameObject.tag;

                if (t == "Obstacle" || t == "ParkedCar") {
                        if (speed * 3.6f < obstacleCrashThreshold) {
                                speed = 0;
                                
                                if (reversing) {
                                        reversing = false;
                                        canReverse = false;
                                        motorcycleTransform.Translate(0,0, 0.18f);
                                } else {
                                        reversing = false;
                                        canReverse = true;
                                        motorcycleTransform.Translate(0,0, -0.18f);
                                }

                                // A slow contact still crashes if the height cached in Update is
                                // outside 0.4 to 0.6.
                                if (motorcycleTransformPosition.y < 0.4f || motorcycleTransformPosition.y > 0.6f) {
                                        ohNoWeCrashed();
                                }

                                gameManagerSingleton.Instance.PlayCrashSound();
                        } else {
                                ohNoWeCrashed();
                        }
                } else if (t == "DeliveryBox" && speed == 0 && !gameManagerSingleton.Instance.missionCompleted) {
                        Debug.Log("Mission Completed");
                        gameManagerSingleton.Instance.missionCompleted = true;
                        gameManagerSingleton.Instance.missionFailed = false;
                        gameManagerSingleton.Instance.gameLevel = false;
                        gameManagerSingleton.Instance.missionsInARow++;
                        GamePlayerPrefs.SetInt("MissionsInARow", gameManagerSingleton.Instance.missionsInARow);
                        gameManagerSingleton.Instance.missionMotorcycle = false;
                        gui.MissionCompleted("Bike \nDelivered");

                        StartCoroutine(WaitAndLoad("ShowRoom"));
                } else if (other.gameObject.tag == "ParkingPermitted") {
                        if (gameManagerSingleton.Instance.gameMode == "FreeRide" || gameManagerSingleton.Instance.gameMode == "Endless") {
                                if (!canPark) {
                                        canPark = true;
                                }
                        }
                }

                // A stop inside a parking zone, after riding more than 0.1 since the last park
                // menu, starts a 7 s check tagged with the stop time.
                if (canPark && !parkTimerStarted && speed == 0 && distanceRiden > (distanceSinceLastStop + 0.1f)) {
                        parkTimer = Time.time;
                        parkTimerStarted = true;
                        StartCoroutine(CheckParking(parkTimer));
                }
        }

        /// <summary>
        /// Leaving a road piece re-arms the parking bonus, leaving a tunnel starts the light fade
        /// back, and leaving a parking zone drops any pending park check.
        /// </summary>
        private void OnTriggerExit (Collider other) {
                string t = other.gameObject.tag;

                if (t == "RoadPiece") {
                    parkingTriggered = false;
                } else if (t == "RandomizerActivator") {
                        other.SendMessage("RandomizerRun");                
                } else if (t == "Tunnel") {
                        ExitTunnel();
                } else if (other.gameObject.tag == "ParkingPermitted") {
                        canPark = false;
                        parkTimerStarted = false;
                        parkTimer = 0f;
                }
        }

        /// <summary>
        /// Remembers the combo at the time of this overtake and resets it only if no newer overtake
        /// changed it. Overtakes at t=0 and t=2 with a 4 s window: the first timer sees 2 at t=4
        /// and does nothing, the second resets at t=6.
        /// </summary>
        private IEnumerator ClearCombo () { 
            int oldCombo = overtakeCombo;        
            yield return new WaitForSeconds(comboTimeSinceLast);

            if (overtakeCombo == oldCombo) {
                overtakeCombo = 0;
            }
        }

        /// <summary>
        /// Above 1 degree of lift the wheel freewheels: its spin drifts randomly, turning direction
        /// past +-2 and taking larger steps above 3. On the ground it turns with road speed.
        /// </summary>
        private void FrontWheelRotate () {
                if (wheelieAngle > 1) {
                        if (wheelRotateSpeed < -2 && wheelRotateDirection == -1) {
                                wheelRotateDirection = 1;
                        } else if (wheelRotateSpeed > 2 && wheelRotateDirection == 1){
                                wheelRotateDirection = -1;
                        }

                        if (wheelRotateSpeed > 3) {
                                wheelRotateSpeed += wheelRotateDirection * UnityEngine.Random.value * 0.3f;
                        } else {
                                wheelRotateSpeed += wheelRotateDirection * UnityEngine.Random.value * 0.04f;
                        }

                        frontWheelTransform.Rotate(0, 0, -wheelRotateSpeed * 31.4f * Time.deltaTime * 2);
                } else {
                        frontWheelTransform.Rotate(0, 0, -speed * 31.4f * Time.deltaTime * 2);
                }
        }

        /// <summary>
        /// Moves the hand blend shapes a step per frame toward the control state and writes a
        /// weight only when it changed; the throttle moves 8 per frame, the brake closes by 16 and
        /// opens by 8.
        /// </summary>
        private void HandsAnimation () {
                if (hands != null) {
                         int oldThrottlePosition = visibleThrottlePosition;
                         int oldBrakePosition = visibleBrakePosition;

                        if (accelerating && visibleThrottlePosition < 100) {
                                visibleThrottlePosition += handsAnimationSpeed;
                        } else if (!accelerating && visibleThrottlePosition > 0) {
                                visibleThrottlePosition -= handsAnimationSpeed;
                        }

                        if (braking && visibleBrakePosition < 100 && !wheelie) {
                                visibleBrakePosition += handsAnimationSpeed * 2;
                        } else if (!braking || riderAngle > 0) {
                                if (visibleBrakePosition > 0) {
                                        visibleBrakePosition -= handsAnimationSpeed ;
                                }
                        }

                        // After a gear change the throttle visibly snaps back by 40 once.
                        if (throttleFlick && visibleThrottlePosition > 70) {
                                visibleThrottlePosition -= 40;
                                throttleFlick = false;
                        }

                        if (oldThrottlePosition != visibleThrottlePosition) {
                                handsMeshRenderer.SetBlendShapeWeight(2, visibleThrottlePosition);
                        }

                        if (oldBrakePosition != visibleBrakePosition) {
                                handsMeshRenderer.SetBlendShapeWeight(1, visibleBrakePosition);
                        }

                        // Outside the shift animation the clutch eases to 55 at standstill and
                        // back to 100 once moving.
                        if (!clutchAnimInProgress) {
                                if (speed < 1) {
                                        if (visibleClutchPosition >= 60) {
                                                visibleClutchPosition -= 5;
                                                handsMeshRenderer.SetBlendShapeWeight(0, visibleClutchPosition); 
                                        }
                                } else {
                                        if (visibleClutchPosition < 100) {
                                                visibleClutchPosition += 5;
                                                handsMeshRenderer.SetBlendShapeWeight(0, visibleClutchPosition); 
                                        }
                                }
                        }
                } else {
                        CheckHands();
                }
        }

        /// <summary>
        /// Pulls the clutch from 100 to 60 and releases it back in steps of 10, 0.01 s apart; the
        /// in-progress flag keeps HandsAnimation from fighting over the clutch shape meanwhile.
        /// </summary>
        private IEnumerator FullClutchAnim () {
                if (handsMeshRenderer) {
                	clutchAnimInProgress = true;
                    for (int an = 100; an >= 60; an -= 10) {
                            visibleClutchPosition = an;
                            handsMeshRenderer.SetBlendShapeWeight(0, visibleClutchPosition);
                            yield return new WaitForSeconds(0.01f);
                    }

                    for (int an = 60; an <= 100; an += 10) {
                            visibleClutchPosition = an;
                            handsMeshRenderer.SetBlendShapeWeight(0, visibleClutchPosition);
                            yield return new WaitForSeconds(0.01f);
                    }

                	clutchAnimInProgress = false;
                }

                yield return new WaitForSeconds(0.01f);
        }

        /// <summary>
        /// Releases the brake shape from 100 to 0 in 21 steps at the start of the ride.
        /// </summary>
        private IEnumerator CloseHands () {
                if (hands == null) {
                        CheckHands();
                }

                for (int an = 100; an >= 0; an -= 5) {
                        handsMeshRenderer.SetBlendShapeWeight(1, an);
                        yield return new WaitForSeconds(0.01f);
                }
        }

        /// <summary>
        /// Adds the frame's elapsed time to the running stretch above 100 km/h and the running
        /// wheelie. When a stretch ends, difficulty 2 keeps only the longest single stretch while
        /// other levels add every stretch to the total.
        /// </summary>
        private void HighSpeedAndWheelieCheck () {
                if (speed * 3.6 >= 100) {
                        highSpeed = true;

                        if (!startTimeHighRecording) {
                        	startTimeHighRecording = true;
                                startTimeHigh = Time.time;
                        } else {
                                sessionRidenHigh += Time.time - startTimeHigh;
                                startTimeHigh = Time.time;
                        }
                } else if (highSpeed) {
                        highSpeed = false;
                        startTimeHighRecording = false;
                        
                        if (difficultyLevel == 2) {
                                if (sessionRidenHigh > timeRidenHigh) {
                                        timeRidenHigh = sessionRidenHigh;
                                }
                        } else {
                                timeRidenHigh += sessionRidenHigh;
                        }

                        sessionRidenHigh = 0f;
                }

                if (wheelie) {
                        if (wheelieAngle > 70) {
                                highWheelie = true;
                        } else {
                                highWheelie = false;
                        }

                        if (!startTimeWheelieRecording) {
                                wheelieTiming = true;
                        	startTimeWheelieRecording = true;
                                WheelieStartTime = Time.time;
                        } else {
                                sessionOnOneWHeel += Time.time - WheelieStartTime;
                                WheelieStartTime = Time.time;
                        }
                } else if (startTimeWheelieRecording && wheelieAngle < 1) {
                        wheelieTiming = false;
                        startTimeWheelieRecording = false;

                        if (difficultyLevel == 2) {
                                if (sessionOnOneWHeel > timeOnOneWheel) {
                                        timeOnOneWheel = sessionOnOneWHeel;
                                }
                        } else {
                                timeOnOneWheel += sessionOnOneWHeel;
                        }

                        sessionOnOneWHeel = 0f;
                }
        }

        /// <summary>
        /// After 7 s, if parkTimer still holds this stop's time, the park menu opens and the
        /// distance is recorded; a cleared or newer timer means the bike moved or left, so this
        /// check only resets the state.
        /// </summary>
        private IEnumerator CheckParking (float timeStopped) {
                yield return new WaitForSeconds(7);

                if (timeStopped == parkTimer) {
                        distanceSinceLastStop = distanceRiden;
                        gui.ParkMenu();
                } else {
                        parkTimer = 0f;
                        parkTimerStarted = false;
                }
        }

        /// <summary>
        /// Per-frame motion and presentation; it skips everything while paused and while time is
        /// frozen. Alive, it moves, height-checks, steers, leans and places the camera; crashed, it
        /// only animates the dummy wheel and the handlebar.
        /// </summary>
        void Update () {
	        if (paused) {
	                return;
	        }

                if (Time.timeScale != 0) {
                        if (canPark) {
                                // Moving again cancels the pending park check by resetting
                                // parkTimer, which CheckParking compares against.
                                if (speed != 0 && parkTimerStarted) {
                                        parkTimerStarted = false;
                                        parkTimer = 0f;
                                        StopCoroutine("CheckParking");
                                }
                        }

                        hornEffectTransform.position = motorcycleTransform.position;
                        hornEffectTransform.rotation = motorcycleTransform.rotation;

      			if (instaCrash) {
      				ohNoWeCrashed();
      				instaCrash = false;
      			}

                        motorcycleTransformPosition = motorcycleTransform.position;

                        if (!tunnelLightChanged) {
                                TunnelLight();
                        }

                        if (!playerCrash) {
                        	if (tunnelSound != tunnelSoundGain) {
                        		tunnelSound = Mathf.Lerp(tunnelSound, tunnelSoundGain, Time.deltaTime * 4f);
                        	}
                                // Engine volume is louder at low speed: 1.0 at standstill, 0.65 at
                                // 80 km/h and 0.3 from 160 km/h, plus up to 0.3 in a tunnel, all
                                // times the game volume.
                                audioS.volume = (0.3f + (0.7f * (1f - Mathf.Clamp01(((speed * 3.6f)/160f))))    +    (0.3f * tunnelSound)) *gameManagerSingleton.Instance.gameAudioVolume;
                                HandsAnimation();
                                dist = Vector3.Distance(motorcycleTransformPosition, lastposition);
                                // The run distance grows by the frame's world distance divided by
                                // 1000.
                                distanceRiden += dist / 1000;
                                lastposition = motorcycleTransformPosition;
                                timeRiden = Time.time - startTime;

                                // Time Trial ends once, after 90 seconds of ride time.
                                if (gameManagerSingleton.Instance.gameMode == "TimeTrial" && timeRiden >= 90 && gameManagerSingleton.Instance.gameLevel) {
                                        OutOfTime();
                                }

                                HighSpeedAndWheelieCheck();
                                // The bike moves forward by speed * deltaTime, plus a one-frame
                                // lift from a reflector bump, which is then cleared.
                                motorcycleTransform.Translate(0,catsEyesBumpUp, speed * Time.deltaTime);
                                catsEyesBumpUp = 0f;

                                // Above 0.6, or below 0.4 on City Madness, the bike crashes if
                                // faster than 18 km/h or far out of band (above 1, or below 0 on
                                // City Madness); otherwise it is stopped and pushed back like an
                                // obstacle hit. On City Madness a crash also snaps it to height
                                // 0.75.
                                if (motorcycleTransformPosition.y > 0.6f || motorcycleTransformPosition.y < 0.4f && dontGoTooLow) {
                                	if (speed * 3.6f > obstacleCrashThreshold || motorcycleTransformPosition.y > 1f || motorcycleTransformPosition.y < 0f && dontGoTooLow) {
                                                if (dontGoTooLow) {
                                                        motorcycleTransform.position = new Vector3(motorcycleTransformPosition.x, 0.75f, motorcycleTransformPosition.z);
                                                }
                                                Debug.Log("we went too high Crash: " + motorcycleTransformPosition.y + "speed: " + speed*3.6f);
                                        	ohNoWeCrashed();
                                	} else {
                                        	speed = 0;

                                        	if (reversing) {
                                                	reversing = false;
                                                	canReverse = false;
                                                	motorcycleTransform.Translate(0,0, 0.18f);
                                        	} else {
                                                	reversing = false;
                                                	canReverse = true;
                                                	motorcycleTransform.Translate(0,0, -0.18f);
                                        	}
                                        	motorcycleTransformPosition = new Vector3(motorcycleTransformPosition.x, 0.5f, motorcycleTransformPosition.z);
                                	}
                                } else if (motorcycleTransformPosition.y < 0.2f) {
                        		Debug.Log("We went too low Crash" + motorcycleTransformPosition.y + "speed: " + speed*3.6f);

                                	lowside = true;
                                	motorcycleTransform.position = new Vector3(motorcycleTransformPosition.x, 0.5f, motorcycleTransformPosition.z);
                                	ohNoWeCrashed();
                                }

                                // Refreshes actualAcceleration before the wheelie, steering, lean
                                // and camera code below reads it.
                                TiltControl();

                                if (wheelie) {
                                        wheelieTrigger = 1;
                                } else {
                                        wheelieTrigger = 0;
                                        // The landing sound plays once when the front wheel comes
                                        // below 1 degree, pitched from 0.5 at standstill to 1 at
                                        // top speed.
                                        if (wheelieToLand && wheelieAngle < 1) {
                                                wheelieToLand = false;
                                                gameManagerSingleton.Instance.PlayAudioControlled(wheelieLandingEffect, 1f, 0.5f + ((speed / topSpeed) * 0.5f));
                                        }
                                }

                                FrontWheelRotate();

                                // Runs while the rider camera is pitched or the view angle is
                                // nonzero, so it also eases them back to 0 after a wheelie; a
                                // wheelie of 60 degrees targets a rider angle of 20.
                                if (riderAngle != 0 || riderViewAngle != 0) {
                                        riderTargetAngle = wheelieAngle/3;

                                        if (wheelie) {
                                                // During a wheelie the rider leans in slowly;
                                                // afterwards he returns three times faster.
                                                riderAngle = Mathf.Lerp(riderAngle, riderTargetAngle, Time.fixedDeltaTime * 2);
                                        } else {
                                                riderAngle = Mathf.Lerp(riderAngle, riderTargetAngle, Time.fixedDeltaTime * 6);
                                        }

                                        // TransformDeg turns a negative pitch into its 0-360
                                        // equivalent before building the rotation.
                                        Quaternion target = Quaternion.Euler(TransformDeg(-wheelieAngle), 0, 0);

                                        // Braking brings the wheelie pivot down three times faster
                                        // than otherwise.
                                        if (!braking) {
                                                wheeliePivot.localRotation = Quaternion.Slerp(wheeliePivot.localRotation, target, Time.fixedDeltaTime * smooth * 2);        
                                        } else {
                                                wheeliePivot.localRotation = Quaternion.Slerp(wheeliePivot.localRotation, target, Time.fixedDeltaTime * smooth * 6);
                                        }

                                        // The camera pitch follows the rider angle and rolls with
                                        // steering only during a wheelie, limited to +-12 degrees.
                                        Quaternion targetCameraRot = Quaternion.Euler(TransformDeg(riderAngle), 0, Mathf.Clamp(-(actualAcceleration.x * leanMultiplier * 1.5f) * wheelieTrigger, -12, 12));
                                        cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, targetCameraRot, Time.fixedDeltaTime * smooth * 4);

                                        if (riderAngle < 0) {
                                                riderViewAngle = 0;
                                        } else {
                                                riderViewAngle = riderAngle;
                                        }

                                        // The eyes look down 20 degrees plus 1.5 times the
                                        // non-negative rider angle, keeping their own yaw and
                                        // roll.
                                        Quaternion targetEyes = Quaternion.Euler(TransformDeg(20f + riderViewAngle * 1.5f), ridersEyesTransform.localRotation.eulerAngles.y, ridersEyesTransform.localRotation.eulerAngles.z);
                                        ridersEyesTransform.localRotation = Quaternion.Slerp(ridersEyesTransform.localRotation, targetEyes, Time.fixedDeltaTime * 4);
                                }

                                if (!reversing) {
                                        if (speed < lowSpeedControlThreshold) {
                                                // Below the threshold the steering factor is
                                                // speed/threshold limited to 0.3 and sensitivity; at
                                                // speed 1.5 with threshold 3 it is 0.5, and near
                                                // standstill it stays 0.3.
                                                targetY = actualAcceleration.x * steerMultiplier * Mathf.Clamp((speed/lowSpeedControlThreshold), (lowSpeedSensitivity * -reversingAngleMultiplier), sensitivity);
                                        } else {
                                                limitedAccelerationX = actualAcceleration.x;
                                                // At speed 60 the factor is 0.6, so on difficulty
                                                // above 0 the input is limited to +-0.42; from speed
                                                // 150 it is 0 and the input is cut to nothing.
                                                steeringLimitFactor = 1f - Mathf.Clamp01(speed / 150f);

                                                if (difficultyLevel > 0) {
                                                        limitedAccelerationX = Mathf.Clamp(limitedAccelerationX, -0.7f * steeringLimitFactor, 0.7f * steeringLimitFactor);
                                                        
                                                }

                                                // The input is then scaled by 0.2 + speed/11,
                                                // reaching full strength from about speed 8.8.
                                                limitedAccelerationX *= Mathf.Clamp01(0.2f + speed/11f);

                                                // Once the front wheel is lifted, steering is 85% as
                                                // strong.
                                                if (wheelieAngle < 0.05f) {
                                                        targetY = limitedAccelerationX * steerMultiplier * sensitivity;
                                                } else {
                                                        targetY = limitedAccelerationX * steerMultiplier * sensitivity * 0.85f;
                                                }

                                                if (speedWaving) {
                                                        actualWave = (Mathf.PingPong(Time.time, MaxWave) - MaxWave/2);
                                                        targetY += actualWave;
                                                }
                                        }

                                        // A reflector bump rolls a random yaw kick of up to +-0.8
                                        // * catMultiplier * bump seed and a vibration of 20 to 80
                                        // ms, then holds the kick for four frames. At difficulty 0
                                        // with a bump of 0.05 the kick is up to +-0.96 degrees.
                                        if (catsEyesTiltEnumerator > 0) {
                                                if (catsEyesTiltEnumerator == 1) {
                                                        catsEyesTilt = (-0.8f + (UnityEngine.Random.value * 1.6f)) * catMultiplier * catsEyesBumpToTilt;
                                                        Vibration.Vibrate(20 + Mathf.FloorToInt(UnityEngine.Random.value * 60));
                                                }

                                                catsEyesBumpToTilt = 0f;
                                                catsEyesTiltEnumerator++;

                                                if (catsEyesTiltEnumerator == 5) {
                                                        catsEyesTiltEnumerator = 0;
                                                }
                                        } else {
                                                catsEyesTilt = 0f;
                                        }

                                        // The bike only turns above speed 0.3, so it cannot rotate
                                        // in place.
                                        if (speed > 0.3f) {
                                                target = Quaternion.Euler(0, TransformDeg(yRotation + targetY + catsEyesTilt), 0);
                                                motorcycleTransform.rotation = Quaternion.Slerp(motorcycleTransform.rotation, target, Time.fixedDeltaTime * smooth * 2);
                                        }
                                } else {
                                        // Reversing steers mirrored at 0.3 of the forward
                                        // low-speed strength.
                                        targetY = actualAcceleration.x*steerMultiplier * lowSpeedSensitivity * reversingAngleMultiplier;
                                        target = Quaternion.Euler(0, TransformDeg(yRotation + targetY + catsEyesTilt), 0);
                                        motorcycleTransform.rotation = Quaternion.Slerp(motorcycleTransform.rotation, target, Time.fixedDeltaTime * smooth * 2);
                                }

                                // Below the threshold the base heading follows the bike's actual
                                // rotation; up to twice the threshold it follows it with part of
                                // the steering taken off; above that, or while braking, it
                                // accumulates targetY / steerMultiplier each frame, so targetY 6
                                // with multiplier 60 turns 0.1 degree per frame.
                                if (speed < lowSpeedControlThreshold && !braking) {
                                        yRotation = motorcycleTransform.eulerAngles.y;
                                } else if (speed < (lowSpeedControlThreshold * 2) && !braking) {
                                        yRotation = motorcycleTransform.eulerAngles.y - (targetY/steerMultiplier) * (speed/(lowSpeedControlThreshold * 2));
                                } else {
                                        yRotation += targetY/steerMultiplier;
                                }

                                // At speed 30 outside a wheelie the body leans 1 + 30/45 = 1.67
                                // times the base lean of 45 degrees per unit of input.
                                leanable = 1;
                                if (speed < 1) {
                                        leanable = 0;
                                } else if (speed < 12) {
                                        leanable = speed/12;
                                } else if (!wheelie) {
                                        leanable += speed/45;
                                }

                                bikeLeanTarget = Quaternion.Euler(0, 0, -(actualAcceleration.x * leanMultiplier * leanable));
                                motorcycleBodyTransform.localRotation = Quaternion.Slerp(motorcycleBodyTransform.localRotation, bikeLeanTarget, Time.deltaTime * smooth);

                                visualSteeringY = 0f;
                                // The visible bar turn shrinks as speed rises and reverses past 20
                                // m/s, then clamps at -20.
                                nonSigmoidSteeringAngle = Mathf.Clamp(20 - speed, -20, 20);

                                // In a wheelie the handlebar turns up to maxSteeringAngle from ten
                                // times the input; on the ground the bar angle follows the
                                // speed-dependent factor above and a quarter of the reflector
                                // kick.
                                if (wheelie) {
                                        visualSteeringY = Mathf.Clamp(maxSteeringAngle * actualAcceleration.x * 10, -maxSteeringAngle, maxSteeringAngle);
                                        steeringTarget = Quaternion.Euler(steeringTransform.localRotation.eulerAngles.x, visualSteeringY, steeringTransform.localRotation.eulerAngles.z);
                                        steeringTransform.localRotation = Quaternion.Slerp(steeringTransform.localRotation, steeringTarget, Time.deltaTime * 4);
                                } else {
                                        visualSteeringY = (nonSigmoidSteeringAngle) * actualAcceleration.x + catsEyesTilt / 4f;
                                        steeringTarget = Quaternion.Euler(steeringTransform.localRotation.eulerAngles.x, visualSteeringY, steeringTransform.localRotation.eulerAngles.z);
                                        steeringTransform.localRotation = Quaternion.Slerp(steeringTransform.localRotation, steeringTarget, Time.deltaTime * 8);
                                }

                                if (!wheelie) {
                                        if (!reversing) {
                                                // The camera shifts sideways with steering, reaching
                                                // full effect at speed 5, and sinks and moves
                                                // forward with the fraction of top speed, down 0.2
                                                // and forward 0.33 at top speed.
                                                activeCameraPosition = new Vector3(initialCameraPosition.x +  actualAcceleration.x / 4f * Mathf.Clamp01(speed / 5), initialCameraPosition.y - ((speed * 3.6f)/topSpeed)/5, initialCameraPosition.z + ((speed * 3.6f)/topSpeed)/3);
                                        } else {
                                                // Reversing swings the head sideways between -0.1
                                                // and +0.1 around its start position.
                                                activeCameraPosition = new Vector3(initialCameraPosition.x +  (-reversingHeadBob/2 + Mathf.PingPong(Time.time/3, reversingHeadBob)), initialCameraPosition.y, initialCameraPosition.z);
                                        }
                                } else {
                                        // In a wheelie the head shifts sideways by six times the
                                        // input, limited to +-headTilt, and rises instead of
                                        // sinking with speed.
                                        riderHeadMovement = actualAcceleration.x * 6;

                                        if (riderHeadMovement > headTilt) {
                                                riderHeadMovement = headTilt;
                                        } else if (riderHeadMovement < -headTilt) {
                                                riderHeadMovement = -headTilt;
                                        }

                                        activeCameraPosition = new Vector3(initialCameraPosition.x +  riderHeadMovement * Mathf.Clamp01(speed / 5), initialCameraPosition.y + ((speed * 3.6f) / topSpeed) / 5, initialCameraPosition.z + ((speed * 3.6f) / topSpeed) / 10);
                                }

                                cameraTransform.localPosition = Vector3.Slerp(cameraTransform.localPosition, activeCameraPosition, Time.deltaTime);
                                // The rain effect moves forward with speed so it keeps filling the
                                // view ahead.
                                rainTransform.localPosition = new Vector3(rainTransform.localPosition.x, rainTransform.localPosition.y, rainZ + (speed / 4));
                        } else {
                                // After a crash the dummy's front wheel spins with the crash speed
                                // and the live handlebar swings toward random angles, unless a
                                // pedestrian was hit.
                                if (!humanFatality) {
                                        bikeDummyFrontWheelTransform.Rotate(0,0, (oldSpeed * 31.4f * Time.deltaTime * 6));
                                        steeringTarget = Quaternion.Euler(steeringTransform.localRotation.eulerAngles.x, maxSteeringAngle * 2 * (-1f + UnityEngine.Random.value * 2f), steeringTransform.localRotation.eulerAngles.z);
                                        steeringTransform.localRotation = Quaternion.Slerp(steeringTransform.localRotation, steeringTarget, Time.deltaTime * 4);
                                }
                        }
                }
        }

        /// <summary>
        /// Wraps one turn into the 0 to 360 range, which is enough for inputs between -360 and 720;
        /// -30 becomes 330.
        /// </summary>
        private float TransformDeg(float qinput) {
                if (qinput > 360) {
                        qinput -= 360;
                } else if (qinput < 0) {
                        qinput += 360;
                }

                return qinput;
        }

        /// <summary>
        /// Fixed-rate scoring, touch steering and engine simulation, all stopped by a crash or
        /// pause. Score per step is speed/40 above 50 km/h, plus speed/80 above 100, plus speed/120
        /// above 160, plus speed/70 in a wheelie, each times the difficulty multiplier.
        /// </summary>
        void FixedUpdate () {
                if (!playerCrash && !paused) {
                        if ((speed * 3.6f) > 50) {
                                score += (speed/40) * difficultyScoreMultiplier;

                                if ((speed * 3.6f) > 100) {
                                        score += (speed/80) * difficultyScoreMultiplier;

                                        if ((speed * 3.6f) > 160) {
                                                score += (speed/120) * difficultyScoreMultiplier;
                                        }
                                }
                        }

                        if (wheelie) {
                                score += (speed/70) * difficultyScoreMultiplier;
                        }

                        // Touch steering is stepped here at the fixed rate so its ramp time does
                        // not depend on the frame rate.
                        if (steeringControlType == "TOUCH") {
                                TouchDirectionControl();
                        }

                        engineControl();
                }
        }

        /// <summary>
        /// Builds actualAcceleration for the chosen mode: TILT uses the device reading relative to
        /// neutral, the others put their own value in x and keep only the relative y. An unknown
        /// mode leaves the value unchanged.
        /// </summary>
        private void TiltControl () {
                if (steeringControlType == "TILT") {
                        previousAcceleration = actualAcceleration;
                        actualAcceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);
                        actualAcceleration -= defaultAcceleration;
                } else if (steeringControlType == "SLIDE") {
                        actualAcceleration = new Vector3(tiltSliderValue, Input.acceleration.y - defaultAcceleration.y, 0.0F);
                } else if (steeringControlType == "TOUCH") {
                        actualAcceleration = new Vector3 (touchSliderValue, Input.acceleration.y - defaultAcceleration.y, 0);
                } else if (steeringControlType == "GAMEPAD") {
                        // Gamepad steering is scaled to 0.8 of the axis value.
                        actualAcceleration = new Vector3(Input.GetAxis(gameManagerSingleton.Instance.axis_horizontal) * 0.8f, Input.acceleration.y - defaultAcceleration.y, 0.0F);
                }	
        }

        /// <summary>
        /// Holding a side sets its flag and remembers it as the last direction, which decides where
        /// the slider returns from after release.
        /// </summary>
        public void TouchLeftPress () {
                touchLeft = true;

                if (previousTouchDirection != "Left") {
                        previousTouchDirection = "Left";
                }
        }

        public void TouchRightPress () {
                touchRight = true;

                if (previousTouchDirection != "Right") {
                        previousTouchDirection = "Right";
                }
        }

        public void TouchLeftRelease () {
                touchLeft = false;
        }

        public void TouchRightRelease () {
                touchRight = false;
        }
   
        /// <summary>
        /// Holding a side snaps an opposite slider value to 0, then ramps 0.014 per step to +-0.7;
        /// with both held, left wins. Released, the slider ramps back to 0 from the side last
        /// pressed at the same rate.
        /// </summary>
        public void TouchDirectionControl () {
                if (touchLeft) {
                        if (touchSliderValue > 0) {
                                touchSliderValue = 0f;
                        }

                        touchSliderValue = touchSliderValue - touchSteeringMultiplier;

                        if (touchSliderValue < -0.7f) {
                                touchSliderValue = -0.7f;
                        }
                } else if (touchRight) {
                        if (touchSliderValue < 0) {
                                touchSliderValue = 0f;
                        }

                        touchSliderValue = touchSliderValue + touchSteeringMultiplier;
                        if (touchSliderValue > 0.7f) {
                                touchSliderValue = 0.7f;
                        }
                } else if (touchSliderValue != 0) {
                        if (previousTouchDirection == "Left") {
                                touchSliderValue = touchSliderValue + touchSteeringMultiplier;

                                if (touchSliderValue > 0) {
                                        touchSliderValue = 0f;
                                }
                        } else if (previousTouchDirection == "Right") {
                                touchSliderValue = touchSliderValue - touchSteeringMultiplier;

                                if (touchSliderValue < 0) {
                                        touchSliderValue = 0f;
                                }
                        }
                }
        }

        /// <summary>
        /// One physics step of the engine: throttle accelerates or lifts the front, coasting slows
        /// by inertia, braking slows and dives, reverse drifts to -1, and the wheelie limits are
        /// applied; it then updates gear and sound and pitches the moto spawner.
        /// </summary>
        private void engineControl () {
                if (accelerating) {
                        lift = 1f;

                        // Acceleration shrinks as speed nears topSpeed/3.6 and stops there. With
                        // acceleration 7 in first gear at standstill a step adds 0.245; at half
                        // top speed the factor (0.5)^1.5 cuts that to about 0.087.
                        if (speed  <= (topSpeed / 3.6f)) {
                        	if (currentGear == 1) {
                        		gearAccelerationMultiplier = 1.4f;
                        	} else if (currentGear == 2) {
                        		gearAccelerationMultiplier = 1.25f;
                        	} else if (currentGear == 3) {
                        		gearAccelerationMultiplier = 1.1f;
                        	} else {
                        		gearAccelerationMultiplier = 1f;
                        	}

                        	if (!wheelie) {
                                speed = speed + (acceleration * 0.025f * gearAccelerationMultiplier * Mathf.Pow(1F - speed/(topSpeed / 3.6f), 1.5f));
                            } else if (!braking) {
                            	speed = speed + (acceleration * 0.015f * gearAccelerationMultiplier * Mathf.Pow(1F - speed/(topSpeed / 3.6f), 1.5f));
                       		wheelieAngle = wheelieAngle + wheelieLiftpercentage;

                                        if (speed * 3.6f < topSpeed / 2) {
                                                wheelieAngle = wheelieAngle + 0.05f;
                                        }
                            }
                     }
                } else {
                        // Coasting removes inertia per step only while speed is above it, so a
                        // speed smaller than inertia is left as it is.
                        if (speed > inertia) {
                        	speed = speed - inertia;
                        }
                }

                // When the rider is off the throttle or not in a wheelie, the front wheel drops 1
                // degree per physics step, plus 0.4 more below two-thirds of topSpeed.
                if (!accelerating || !wheelie) {
                        lift = 0f;
                        
                        if (wheelieAngle > 0) {
                                wheelieAngle= wheelieAngle -1;
                                
                                if (speed * 3.6f < topSpeed / 1.5f) {
                                        wheelieAngle= wheelieAngle -0.4f;
                                }
                        }
                }

                // Braking in a wheelie lowers the front 3 degrees per step and slows by a fifth of
                // brakePower, and a 0.2 s check drops the angle to 1 if the brake is still held.
                // On the ground it brakes fully above a third of top speed and at brakePower/1.7
                // below, down to a stop at speed 1.
                if (braking) {
                                if (wheelieAngle > 0) {
                                        wheelieAngle -= 3;
                                        StartCoroutine(DropWheelieIfStillBraking());

                                        speed -= (brakePower/5);
                                } else {
                                        if (speed * 3.6f >= (topSpeed / 3)) {
                        						speed = speed - brakePower;
                        						dive = 1f;
                        					} else if (speed >= 1) {
                        						speed = speed - (brakePower / 1.7f);
                        						dive = 1.1f;
                        					}
                                }

                                if (speed <= 1) {
                                        speed = 0;
                                        dive = 0f;
                                }
                } else if (!braking) {
                	dive = 0f;
                }

                // A negative speed without reversing eases back to 0.
                if (speed < 0 && !reversing) {
                        speed = Mathf.Lerp(speed, 0, Time.deltaTime * 2);
                }

                // With reverse engaged and no pedal held, speed eases toward -1.
                if (!braking && !accelerating && reversing) {
                        speed = Mathf.Lerp(speed, -1f, Time.deltaTime);
                }

                // A wheelie crashes above 80 degrees and ends on its own below wheelieDropAngle.
                if (wheelie) {
                        if (wheelieAngle > 80) {
                                ohNoWeCrashed();
                        } else if (wheelieAngle < wheelieDropAngle) {
                                wheelie = false;
                        }
                }

                if (wheelieAngle < 0) {
                        wheelieAngle = 0;
                }

        	// When the game is frozen (timeScale 0) the engine and intake loops are stopped.
        	// EngineSound does not restart them, since soundDisabled is only true on its first call.
        	if (Time.timeScale != 0) {
                        EngineSound();
                } else if (audioS.isPlaying || intake.isPlaying) {
                        audioS.Stop();
                        intake.Stop();
                }

     		// A gear change pitches the moto spawner by -4 for this step, snaps the throttle back
     		// and plays the clutch animation.
     		if (gearChanged) {
     			lift = -4f;
     			throttleFlick = true;
                        StartCoroutine(FullClutchAnim());
     		}

     		// Braking above a third of top speed rolls the spawner by -5, gentle braking by -5.5,
     		// throttle by +1.
     		Quaternion motorcycleLeanTarget = Quaternion.Euler(0, -90f, (-5f*dive) + (1f*lift));
     		moto.transform.localRotation = Quaternion.Slerp(moto.transform.localRotation, motorcycleLeanTarget, Time.deltaTime*smooth);
        }

        /// <summary>
        /// Started on each braking step during a wheelie; after 0.2 s it drops the front to 1
        /// degree if the brake is still held.
        /// </summary>
        private IEnumerator DropWheelieIfStillBraking () {
        	yield return new WaitForSeconds(0.2f);

        	if (braking) {
        		wheelieAngle = 1;
        	}
        }

        /// <summary>
        /// Picks the gear from speed, shows or hides the wheelie button, plays the gearbox sound on
        /// a shift, derives revs and sets engine and intake pitch and volume; gearChanged stays
        /// true for the rest of the step so engineControl can react.
        /// </summary>
        private void EngineSound () {
     		gearChanged = false;
     		int oldGear = currentGear;
     		previousRevs = currentRevs;

     		for (int i = 1; i < gears + 1; i++) {
     			// The first gear whose top (i*gearRange + 20 km/h) is above the current speed is
     			// selected. Example: topSpeed 220, 6 gears gives gearRange 38.3, so 90 km/h picks
     			// gear 2, whose top is 96.7.
     			if (i*gearRange + 20f > speed*3.6f) {
     				currentGear = i;
     				break;
     			}
     		}

                // The button is offered only when wheelies are available: in a low enough gear,
                // above speed 8, below maxRevs - 1.5 * minRevs and with the front wheel fully
                // down.
                if (wheeliesUnlocked || demoVersion || deliveryMission) {
                        if (currentGear <= MotoStatsScript.maxWheelieGear && speed > 8 && currentRevs < maxRevs - minRevs*1.5f && !wheelie && wheelieAngle == 0) {
                                WheelieButtonEnabled = true;

                                if (!wheelieButton.activeSelf) {
                                        wheelieButton.SetActive(true);
                                }
                        } else {
                                WheelieButtonEnabled = false;

                                if (wheelieButton.activeSelf) {
                                        wheelieButton.SetActive(false);
                                }
                        }
                }

     		// Shift volume falls with higher gears: gear 2 of 6 gives 0.6 - 0.33 = 0.27 times the
     		// game volume.
     		if (currentGear != oldGear) {
     			gearChanged = true;

                         if (gearboxS.isActiveAndEnabled) {
                                 gearboxS.volume = (0.6f - (currentGear / (gears + 0.0f))) * gameManagerSingleton.Instance.gameAudioVolume;
                                 gearboxS.Play();
                         }
     		}

     		if (fullRevs) {
     			// During the wheelie clutch, revs ease toward the next gear's range, without the
     			// 20 km/h margin.
     			currentRevs = Mathf.Lerp(previousRevs, maxRevs * (speed*3.6f) / ((currentGear + 1)*gearRange), Time.deltaTime*2);
     		} else {
     			// Revs are the fraction of the current gear's top speed times maxRevs; 90 km/h in
     			// gear 2 of 38.33 with maxRevs 10000 gives 9310.
     			currentRevs = (maxRevs * (speed * 3.6f)) / (currentGear * gearRange + 20f);
     		}

     		// Below 1.15 * minRevs revs wander slowly around 0.7 to 1.5 times minRevs to mimic
     		// idle.
     		if (currentRevs < minRevs * 1.15f) {
     			currentRevs = Mathf.Lerp(previousRevs, minRevs * ((0.7f + (0.8f*UnityEngine.Random.value))), Time.deltaTime*0.5f);
     		}

                if (audioS.volume != 0) {
                        // Engine pitch scales with revs per thousand, so initial pitch 0.5 at 2000
                        // revs gives pitch 1.
                        audioS.pitch = initialEnginePitch * (currentRevs / 1000f);
                        
                        intake.pitch = audioS.pitch * intakePitchRegulator;

                        // The intake volume climbs 0.08 per step toward 1 under throttle and falls
                        // 0.03 per step to 0.6 off throttle; it also rises with revs.
                        if (accelerating && intakeVolume < 1) {
                                intakeVolume += 0.08f;
                        } 

                        if (!accelerating && intakeVolume > 0.6f) {
                                intakeVolume -= 0.03f;
                        }

                        intake.volume = (intakeVolume * (audioS.volume + (0.4f * currentRevs / maxRevs)));
                } else {
                        intake.volume = 0f;
                }

                // The engine and intake loops start on the first call; after that this method only
                // changes their pitch and volume.
                if (soundDisabled) {
                        audioS.Play();
                        intake.Play();
                        soundDisabled = false;
                }
        }  

        /// <summary>
        /// Runs the clutch animation, forces revs to maximum and keeps the full-revs formula for
        /// 0.5 s of game time.
        /// </summary>
        private IEnumerator ClutchTime () {
                StartCoroutine(FullClutchAnim());
                currentRevs = maxRevs;
                fullRevs = true;
                yield return new WaitForSeconds(0.5f);
                fullRevs = false;
        }

        /// <summary>
        /// Ends a Time Trial: banks the running stretches, pauses all audio and saves distance,
        /// times, overtakes and score before loading the hospital scene. Clearing gameLevel keeps
        /// Update from calling it again.
        /// </summary>
        private void OutOfTime () {
                timeOnOneWheel += sessionOnOneWHeel;
                timeRidenHigh += sessionRidenHigh;
                sessionRidenHigh = 0f;
                sessionOnOneWHeel = 0f;

                AudioListener.pause = true;

                // topDistance was read from the Time Trial record in Start, so this compares with
                // that record.
                if (distanceRiden > topDistance) {
                        GamePlayerPrefs.SetFloat("TimeTrialTopDistance", distanceRiden);
                        GamePlayerPrefs.SetInt(newTopDistanceKey, 1);
                }

                SaveDistance();
                GamePlayerPrefs.SetFloat("TimeTrialDistance", distanceRiden);
                GamePlayerPrefs.SetFloat(timeRidenKey, timeRiden);
                GamePlayerPrefs.SetFloat(timeRidenHighKey, timeRidenHigh);
                GamePlayerPrefs.SetFloat(timeOnOneWheelKey, timeOnOneWheel);
                GamePlayerPrefs.SetInt(overtakesKey, overtakes);
                GamePlayerPrefs.SetFloat("TimeTrialScore", score);

                // A new Time Trial best raises the shared NewHighScore flag; otherwise it is cleared.
                if (GamePlayerPrefs.GetFloat("TimeTrialHighScore", 0) < score) {
                        GamePlayerPrefs.SetFloat("TimeTrialHighScore", score);
                        GamePlayerPrefs.SetInt("NewHighScore", 1);
                } else {
                        GamePlayerPrefs.SetInt("NewHighScore", 0);
                }

                gameManagerSingleton.Instance.gameLevel = false;
                StartCoroutine(DontWaitJustLoad("Hospital"));
        }

        /// <summary>
        /// Writes the lifetime distance rounded down to hundredths, for example 12.3456 becomes
        /// 12.34, but only when no backup exists or the new total beats it; the bike's own distance
        /// is saved every time.
        /// </summary>
        public void SaveDistance () {
                if (!GamePlayerPrefs.HasKey("TotalDistanceBackup") || (GamePlayerPrefs.HasKey("TotalDistanceBackup") && ((totalDistance + distanceRiden) > GamePlayerPrefs.GetFloat("TotalDistanceBackup", 0) ))) {
                        GamePlayerPrefs.SetFloat(totalDistanceKey, Mathf.FloorToInt((totalDistance + distanceRiden) * 100) / 100f);
                        GamePlayerPrefs.SetFloat("TotalDistanceBackup", Mathf.FloorToInt((totalDistance + distanceRiden) * 100) / 100f);
                }

                MotoStatsScript.SaveDistance(distanceRiden);
        }

        /// <summary>
        /// Runs once per crash: releases the on-screen controls and horn, halves time scale,
        /// records the impact speed and resets wheelie and rider state. Difficulty 0 banks the
        /// running high-speed and wheelie stretches; higher levels record them as failed bonuses on
        /// the game manager.
        /// </summary>
        private void ohNoWeCrashed () {	
                if (!playerCrash) {
                	gui.AcceleratorRelease();
                	gui.BrakeRelease();
                    gui.TouchLeftRelease();
                    gui.TouchRightRelease();
                    gui.LookAhead();
                    StopHorn();

                	Time.timeScale = 0.5f;
                        playerCrash = true;
                        shadow.SetActive(false);

                        // The crash impulse uses whichever is faster, the bike or the car hit.
                        oldSpeed = speed;
                        if (otherCrashSpeed > speed) {
                                oldSpeed = otherCrashSpeed;
                        }

                        gameManagerSingleton.Instance.accidentSeverity = speed * 3.6f;
                        speed = 0;
                        wheelieToLand = false;
                        riderAngle = 0;
                        wheelieAngle = 0;
                        riderViewAngle = 0;
                        gGUI.SetActive(false);
                        accelerating = false;
                        braking = false;
                        audioS.Stop();

                        if (difficultyLevel == 0) {
                                timeOnOneWheel += sessionOnOneWHeel;
                                timeRidenHigh += sessionRidenHigh;
                                sessionRidenHigh = 0f;
                                sessionOnOneWHeel = 0f;
                        } else {
                                if (sessionRidenHigh > 0) {
                                        gameManagerSingleton.Instance.FailedHighSpeedBonus = true;
                                        gameManagerSingleton.Instance.FailedHighSpeedTime += sessionRidenHigh;
                                        sessionRidenHigh = 0f;
                                }

                                if (sessionOnOneWHeel > 0) {
                                        gameManagerSingleton.Instance.FailedWheelieBonus = true;
                                        gameManagerSingleton.Instance.FailedWheelieTime += sessionOnOneWHeel;
                                        sessionOnOneWHeel = 0f;
                                }
                        }

                        StartCoroutine(PlayDummyCrash());
                }
        }

        /// <summary>
        /// Restores normal time and ends the run by mode: Endless saves and goes to the hospital,
        /// with a red fade after hitting a pedestrian; Mission marks failure, resets the streak and
        /// returns to the showroom.
        /// </summary>
        public void EndlessEnd () {
                Debug.Log("Time riden: " + timeRiden);
                Time.timeScale = 1f;

                if (gameManagerSingleton.Instance.gameMode == "Endless") {
                	SaveEndlessRunData();

                        if (humanFatality) {
                        	StartCoroutine(WaitAndLoadRed());
                        } else {
                          	StartCoroutine(DontWaitJustLoad("Hospital"));
                        }	
                } else if (gameManagerSingleton.Instance.gameMode == "Mission") {
                        gameManagerSingleton.Instance.missionFailed = true;
                        gameManagerSingleton.Instance.missionCompleted = false;
                        gameManagerSingleton.Instance.missionMotorcycle = false;
                        gameManagerSingleton.Instance.gameLevel = false;
                        GamePlayerPrefs.SetInt("MissionsInARow", 0);
                        StartCoroutine(DontWaitJustLoad("ShowRoom"));
                }
        }

        /// <summary>
        /// Swaps the live body for the dummy at the same pose with a random handlebar angle between
        /// -25 and 25, and resets the live rig and camera so a respawn starts clean. Unless a
        /// pedestrian was hit, the dummy's child 1 is hidden and the ragdoll is thrown.
        /// </summary>
        private IEnumerator PlayDummyCrash () {
                AcceleratorRelease();
                BrakeRelease();
      		    GodMode = true;

                bikeDummy.transform.position = motorcycleBodyTransform.position;
                bikeDummy.transform.rotation = motorcycleBodyTransform.rotation;
                bikeDummySteeringTransform = bikeDummy.transform.GetChild(2).transform.GetChild(0).transform.GetChild(1).transform.GetChild(0);
                bikeDummySteeringTransform.localRotation = Quaternion.Euler(bikeDummySteeringTransform.localRotation.eulerAngles.x, -25 + (50 * UnityEngine.Random.value), bikeDummySteeringTransform.localRotation.eulerAngles.z);
                bikeDummy.SetActive(true);

                ragdollDummy.transform.position = ragdoll.transform.position;
                ragdollDummy.transform.rotation = ragdoll.transform.rotation;

                motorcycleBodyTransform.gameObject.SetActive(false);
                motorcycleBodyTransform.localRotation = Quaternion.Euler(0, 0 , 0);
                wheeliePivot.localRotation = Quaternion.Euler(0, 0 , 0);

                steeringTransform.localRotation = steeringOriginalRotation;

                activeCameraPosition = initialCameraPosition;
                cameraTransform.localPosition = initialCameraPosition;

                cameraTransform.localRotation = initialCameraRotation;
                ridersEyesTransform.localPosition = ridersEyesInitialTransformPosition;
                ridersEyesTransform.localRotation = ridersEyesInitialTransformRotation;

                riderAngle = 0;
                riderViewAngle = 0;
                currentRevs = 1100;
                intakeVolume = initialIntakeVolume;

                if (!humanFatality) {
                        bikeDummy.transform.GetChild(1).gameObject.SetActive(false);

                        ragdollDummy.SetActive(true);
                        ragdollDummy.transform.parent = null;
                        
                        // A highside throws the chest up by oldSpeed/2 and forward by twice
                        // oldSpeed, with the full crash sound; a lowside pushes it flat forward by
                        // oldSpeed.
                        if (!lowside) {
                                gameManagerSingleton.Instance.PlayCrashFull();

                                if (gameManagerSingleton.Instance.crashVibration) {
                        		Handheld.Vibrate();
                        	}
                                
                                ragdollDummyRBChest.AddForce((0.5f-UnityEngine.Random.value), oldSpeed / 2f,
                        		oldSpeed*2, ForceMode.Impulse);
                                
                                bikeDummy.GetComponent<Rigidbody>().AddForce((0.5f-UnityEngine.Random.value), UnityEngine.Random.value * 0.2f, oldSpeed, ForceMode.Impulse);
                        } else {
                                ragdollDummyRBChest.AddForce((0.5f-UnityEngine.Random.value), 0,
                        		oldSpeed, ForceMode.Impulse);
                        }

                        // This push runs in both cases, so on a highside the dummy bike gets two
                        // forward impulses of about oldSpeed.
                        bikeDummy.GetComponent<Rigidbody>().AddForce((0.5f-UnityEngine.Random.value), 0, oldSpeed, ForceMode.Impulse);
                }

                // WaitForSeconds uses scaled time, so at the crash time scale of 0.5 this pause
                // lasts about two real seconds.
                yield return new WaitForSeconds(1);

                // Time Trial, FreeRide or a run shorter than 0.05 respawn at once; Endless and
                // Mission offer one rewarded-video resume if an ad is ready, otherwise the run
                // ends.
                if (gameManagerSingleton.Instance.gameMode == "TimeTrial" || gameManagerSingleton.Instance.gameMode == "FreeRide" || distanceRiden < 0.05f) {
                        StartCoroutine(ResumeRun(0f));
                } else if (gameManagerSingleton.Instance.gameMode == "Endless" || gameManagerSingleton.Instance.gameMode == "Mission") {                
                	if (HZIncentivizedAd.IsAvailable() && restartAdsShown == 0) {
                                restartAdsShown += 1;
                        	gui.EnableVideoResumePopup();
                        	
                        } else {
                        	EndlessEnd();
                        }                                                             
                }
        }

        /// <summary>
        /// Restores normal time, swaps the live body back, rebuilds the ragdoll, restarts the
        /// engine loops and places the bike at the respawn point. It then blinks the camera while
        /// invulnerable before enabling collisions again.
        /// </summary>
        public IEnumerator ResumeRun (float waitTimeForResume) {
        	gui.endRunShortcut.SetActive(false);

                if (gui.pauseMenu.enabled) {
                        gui.pauseMenu.enabled = false;
                }

                Time.timeScale = 1f;

                yield return new WaitForSeconds(waitTimeForResume);

                motorcycleBodyTransform.gameObject.SetActive(true);
                bikeDummy.SetActive(false);

                Destroy(ragdollDummy);
                CreateRagdollDummy();

                audioS.Play();
                intake.Play();

                // The respawn point is a child of the current highway tile, except in the Serres
                // scene, which uses an object named CleanRespawn.
                if (Application.loadedLevelName != "Serres") {
                        activeTile = HighwayPathManager.Instance.activeTile;

                        respawn = activeTile.transform.GetChild(0).transform.GetChild(3).transform;
                } else {
                        respawn = GameObject.Find("CleanRespawn").transform;
                }

                motorcycleTransform.position = new Vector3(respawn.position.x, respawn.position.y, respawn.position.z);
                motorcycleTransform.rotation = respawn.rotation;
                motorcycleTransformPosition = motorcycleTransform.position;
                // lastposition is reset so the jump to the respawn point does not count as
                // distance ridden.
                lastposition = motorcycleTransformPosition;

                ActivateCarDestroyer();

                targetY = 0f;
                yRotation = motorcycleTransform.eulerAngles.y;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

                shadow.SetActive(true);
                playerCrash = false;
                gui.VisualAcceleratorRelease();
                gGUI.SetActive(true);
                GodMode = true;
                blinkZ = 0.1f;

                // Twelve blinks, each off for blinkZ/3 and on for a growing interval; with blinkZ
                // 0.1 this is about 2.25 s of invulnerability.
                for (int i=0;i<12;i++) {
                        bikeCamera.SetActive(false);
                        yield return new WaitForSeconds(blinkZ/3);
                        bikeCamera.SetActive(true);
                        yield return new WaitForSeconds(blinkZ + (blinkZ*(i+1))/12);
                }

                GodMode = false;
                // Undoes the kinematic freeze set by a pedestrian hit.
                GetComponent<Rigidbody>().isKinematic = false;
                DeActivateCarDestroyer();
        }

        /// <summary>
        /// Places the detached object at the respawn pose and shows it for the invulnerable period.
        /// </summary>
        private void ActivateCarDestroyer () {
                respawnCarDestroyer.transform.position = motorcycleTransform.position;
                respawnCarDestroyer.transform.rotation = motorcycleTransform.rotation;
                respawnCarDestroyer.SetActive(true);
        }

        private void DeActivateCarDestroyer () {
                respawnCarDestroyer.SetActive(false);
        }

        /// <summary>
        /// Takes 6 s off the ride time, hides the game GUI, then in Endless saves the run and asks
        /// the hospital scene for the cafe, or in FreeRide saves distance and returns to the
        /// showroom.
        /// </summary>
        public void CafeInsteadOfHospital () {
                timeRiden -= 6f;
                gGUI.SetActive(false);

                if (gameManagerSingleton.Instance.gameMode == "Endless") {
                	gameManagerSingleton.Instance.loadCafeInsteadOfHospital = true;
                        SaveEndlessRunData();
                	StartCoroutine(WaitAndLoad("Hospital"));
                } else if (gameManagerSingleton.Instance.gameMode == "FreeRide") {
                	SaveDistance();
                	StartCoroutine(WaitAndLoad("ShowRoom"));
                }
        }

        /// <summary>
        /// Saves the run's distance, times, overtakes and score, marks a new distance record, and
        /// keeps separate high scores for one-way and two-way traffic while sharing the
        /// NewHighScore flag.
        /// </summary>
        private void SaveEndlessRunData () {
                if (distanceRiden > topDistance) {
                        GamePlayerPrefs.SetFloat(topDistanceKey, distanceRiden);
                        GamePlayerPrefs.SetInt(newTopDistanceKey, 1);
                }

                SaveDistance();
                GamePlayerPrefs.SetFloat(distanceRidenKey, distanceRiden);
                GamePlayerPrefs.SetFloat(timeRidenKey, timeRiden);
                GamePlayerPrefs.SetFloat(timeRidenHighKey, timeRidenHigh);
                GamePlayerPrefs.SetFloat(timeOnOneWheelKey, timeOnOneWheel);
                GamePlayerPrefs.SetInt(overtakesKey, overtakes);
                GamePlayerPrefs.SetFloat("Score", score);

                if (!gameManagerSingleton.Instance.twoWay) {
                        if (GamePlayerPrefs.GetFloat("HighScore", 0) < score) {
                                GamePlayerPrefs.SetFloat("HighScore", score);
                                GamePlayerPrefs.SetInt("NewHighScore", 1);
                        } else {
                                GamePlayerPrefs.SetInt("NewHighScore", 0);
                        }
                } else {
                        if (GamePlayerPrefs.GetFloat("HighScore2way", 0) < score) {
                                GamePlayerPrefs.SetFloat("HighScore2way", score);
                                GamePlayerPrefs.SetInt("NewHighScore", 1);
                        } else {
                                GamePlayerPrefs.SetInt("NewHighScore", 0);
                        }
                }
        }

        /// <summary>
        /// Restores normal time, waits 1 s, runs the red fade and loads the hospital 0.5 s after
        /// the fade ends.
        /// </summary>
        private IEnumerator WaitAndLoadRed () {
                Time.timeScale = 1f;
                yield return new WaitForSeconds(1);
                fade.GetComponent<FadeScriptRed>().enabled = true;
                float fadeTime = fade.GetComponent<FadeScriptRed>().BeginFade(1);
                yield return new WaitForSeconds(fadeTime + 0.5f);
                SceneManager.LoadScene("Hospital");
        }

        /// <summary>
        /// Waits 1.7 s at the current time scale before restoring normal time, then saves prefs,
        /// fades out and loads the given scene.
        /// </summary>
        private IEnumerator WaitAndLoad (string level) {
                yield return new WaitForSeconds(1.7f);
                Time.timeScale = 1f;

                float fadeTime = fade.GetComponent<fadeScript>().BeginFade(1);
                GamePlayerPrefs.Save();
                yield return new WaitForSeconds(fadeTime);
                SceneManager.LoadScene(level);
        }

        /// <summary>
        /// Saves prefs and fades straight away, loading the scene when the fade time has passed.
        /// </summary>
        private IEnumerator DontWaitJustLoad (string level) {
                float fadeTime = fade.GetComponent<fadeScript>().BeginFade(1);
                GamePlayerPrefs.Save();
                yield return new WaitForSeconds(fadeTime);
                SceneManager.LoadScene(level);
        }
}
