/*
 * Drives the heads-up display and on-screen controls during a motorcycle run. Start reads the game
 * mode, difficulty, units and steering scheme from gameManagerSingleton, hides the texts that mode
 * does not use and turns on one control set. Each frame, Update copies speed, score, distance,
 * time, wheelie and overtake figures from MotorycleInputScript into texts and colours, and
 * LateUpdate polls the gamepad keys. The UI button handlers swap sprites and pass presses to the
 * same input script. The pause, park and video-resume menus freeze play through Time.timeScale,
 * AudioListener.pause and the script's paused flag, and the exit methods restore the time scale
 * before loading another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameGUIScript : MonoBehaviour
{
    /// <summary>
    /// When true, the on-screen accelerator and brake handlers do nothing and LateUpdate polls the
    /// mapped keys instead; set once in Start from the steering choice.
    /// </summary>
    private bool gamepadActive;

    //Rest of the cool stuff
    public Canvas pauseMenu;
    public Canvas parkMenu;
    public Canvas videoResumeMenu;
    public GameObject endRunShortcut;
    public Image restartTimerImage;
    /// <summary>
    /// Set when the player accepts the video resume offer; while it is true, OnApplicationPause
    /// does not open the pause menu.
    /// </summary>
    public bool resumeAccepted;
    /// <summary>
    /// ReturnPress re-enables the main GUI child only while this is true; nothing in this class
    /// sets it.
    /// </summary>
    public bool guiOfficiallyEnabled;
    /// <summary>
    /// Mirrors whether the wheelie timer texts are shown this frame; Update uses it to keep the
    /// score green during a wheelie below 100 km/h.
    /// </summary>
    private bool wheelie;

    //Gui buttons - Acceleration and Brake
    public Image accelerateButton;
    public Image brakeButtonTilt;
    public Image brakeButtonSlide;
    public Image brakeButtonTouch;
    public Image touchLeftButton;
    public Image touchRightButton;
    /// <summary>
    /// These three sprites come from gameManagerSingleton in Start and are shared by the
    /// accelerator, brake and touch steering buttons as the normal, pressed and locked looks.
    /// </summary>
    private Sprite engineControlButton;
    private Sprite engineControlButtonPressed;
    private Sprite engineControlButtonLocked;

    //GUI Text Elements
    private bool freeRide;
    /// <summary>
    /// Level 2 shows the extreme text in ShowDifficultyLevel; levels 0 and 1 pick the wheelie angle
    /// limit in Update, and other values never show the too-high warning.
    /// </summary>
    private int difficultyLevel;
    public Text difficultyLevelText;
    public Text missionText;
    public int currentLevel;
    public int quality;

    GameObject motoControl;

    //Speed
    public Text speedText;
    public float speedValue;
    private Color speedOriginalColor;
    public Text distanceTitle;
    public Text distanceText;
    public float distanceValue;
    private Color distanceOriginalColor;
    /// <summary>
    /// Best stored distance, read in Start; Update turns the distance text green once the current
    /// run passes it.
    /// </summary>
    private float topDistance;

    private string qualityKey = "Quality";


    //Time
    public Text timeTitleText;
    public Text timeRidenText;
    public float timeRidenValue;
    public Text highSpeedText;
    public Text highSpeedValueText;
    private Color highSpeedOriginalColor;
    public float highSpeedValue;
    public Text wheelieText;
    public Text wheelieValueText;
    private Color wheelieOriginalColor;
    public float wheelieValue;
    public float topWheelieLength;

    //OverTakes
    public Text overtakesValueText;
    public Text overtakesScoreText;
    public int overtakesValue;
    /// <summary>
    /// Overtake count from the previous frame; Update compares it with the new count so a popup
    /// starts only on the frame the count changes.
    /// </summary>
    public int oldovertakesValue;

    //ScoreText
    public Text comboText;
    public Text comboValue;
    public Text scoreText;
    public Text scoreValue;
    private Color scoreOriginalColor;
    /// <summary>
    /// Latch so a parking popup starts once per trigger; cleared when the input script's
    /// parkingTriggered goes false.
    /// </summary>
    private bool parkingScored;

    private string units;
    /// <summary>
    /// 1 for Km/h, 0.621371 otherwise; it scales speed and distance for display only, while the
    /// colour thresholds still use km/h.
    /// </summary>
    private float unitMultiplier;

    //GUI Button Objects
    public GameObject TiltButtons;
    public GameObject SlideButtons;
    public GameObject TouchButtons;
    public GameObject GamepadButtons;
    public GameObject AccelerateContainer;
    public Slider TiltSlider;
    /// <summary>
    /// Together with touch, picks which brake sprite is swapped; slider also makes LateUpdate copy
    /// the slider value every frame.
    /// </summary>
    private bool slider;
    private bool touch;

    //GUI Object
    public Transform thisGUI;

    //Input and script reference object
    private MotorycleInputScript motorycleInputScript;
    private lookAroundScript LookAroundScript;

    //buttons for testing and debug only
    public GameObject freezeButton;

    //GUI Disable
    public GameObject disableContainer;

    //Freeze Frame
    private float freezeFrame = 1.0f;

    void Awake()
    {
        // Time.timeScale carries over between scene loads, so a run loaded from a paused menu
        // would start frozen without this reset.
        Time.timeScale = 1;
        freezeButton.SetActive(false);
    }

    //buttons for testing and debug only
    public void ToogleGameFreeze()
    {
    }
    void Start()
    {

        missionText.enabled = false;
        //Check the display elements to show/hide some data
        if (gameManagerSingleton.Instance.gameMode == "FreeRide")

        {
            // Besides these hidden texts, the freeRide flag makes Update skip all score, distance,
            // time, wheelie and overtake updates.
            freeRide = true;
            scoreText.text = "Free Ride";
            highSpeedText.enabled = false;
            highSpeedValueText.enabled = false;
            timeRidenText.enabled = false;
            timeTitleText.enabled = false;
            distanceTitle.enabled = false;
            distanceText.enabled = false;
            wheelieText.enabled = false;
            wheelieValueText.enabled = false;
        }
        else
        {
            freeRide = false;
        }

        difficultyLevel = gameManagerSingleton.Instance.difficultyLevel;

        engineControlButton = gameManagerSingleton.Instance.engineControlButton;
        engineControlButtonPressed = gameManagerSingleton.Instance.engineControlButtonPressed;
        engineControlButtonLocked = gameManagerSingleton.Instance.engineControlButtonLocked;

        currentLevel = gameManagerSingleton.Instance.trackLevelID;

        //Enable/Disable gui starting elements
        pauseMenu.enabled = false;
        parkMenu.enabled = false;
        videoResumeMenu.enabled = false;
        endRunShortcut.SetActive(false);
        // Full ring; VideoResumeTimer drains it from this value.
        restartTimerImage.fillAmount = 1;
        //Create the instances
        thisGUI = transform;

        //Color the distance and speed values accordingly
        highSpeedOriginalColor = highSpeedText.color;
        wheelieOriginalColor = wheelieText.color;
        speedOriginalColor = speedText.color;
        distanceOriginalColor = distanceText.color;
        scoreOriginalColor = scoreValue.color;

        //Filling some texts..
        overtakesValueText.text = "Close Call!";
        overtakesScoreText.text = "+ 100";

        //default values
        comboText.enabled = false;
        comboText.color = Color.yellow;
        comboValue.enabled = false;
        comboValue.color = Color.green;
        overtakesValueText.enabled = false;
        overtakesScoreText.enabled = false;
        difficultyLevelText.enabled = false;

        // TimeTrial relabels the time as a countdown that Update computes; Mission, like FreeRide,
        // hides the score value.
        if (gameManagerSingleton.Instance.gameMode == "TimeTrial")
        {
            timeTitleText.text = "Time Left";
        }
        else if (gameManagerSingleton.Instance.gameMode == "Endless")
        {
            timeRidenText.enabled = false;
            timeTitleText.enabled = false;
        }
        else if (gameManagerSingleton.Instance.gameMode == "FreeRide" || gameManagerSingleton.Instance.gameMode == "Mission")
        {
            scoreValue.enabled = false;
        }

        //Get motorcycle script
        motoControl = GameObject.Find("MotorcycleControlPrefab");
        // The bike object is found by name, and the look-around script below is reached through
        // the fixed child path 0, 0, 1, 0 under it, so reordering the prefab's children breaks
        // LookLeft, LookRight and LookAhead.
        motorycleInputScript = motoControl.GetComponent<MotorycleInputScript>();

        //Get the main camera script
        LookAroundScript = motoControl.transform.GetChild(0).transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).GetComponent<lookAroundScript>();

        //Top score recived
        topDistance = GamePlayerPrefs.GetFloat("TopDistance");

        //Top wheelie time recived
        topWheelieLength = GamePlayerPrefs.GetFloat("TopWheelieTime");

        // The unit comes from a settings label; only the exact text "Km/h" counts as metric.
        units = gameManagerSingleton.Instance.measuringUnitsText.text;

        if (units == "Km/h")
        {
            unitMultiplier = 1;
        }
        else
        {
            // Example: 20 m/s becomes 72 km/h after the 3.6 factor in Update, shown as 72Km/h, or
            // 72 × 0.621371 = 44.7, rounded to 45, in the other unit.
            unitMultiplier = 0.621371f;
        }


        // The steering button's label picks one of four control sets; a label that matches none
        // leaves all three flags false and the containers as placed in the scene.
        if (gameManagerSingleton.Instance.SteeringInputButtonText.text == "TILT")
        {
            TiltButtons.SetActive(true);
            SlideButtons.SetActive(false);
            TouchButtons.SetActive(false);
            GamepadButtons.SetActive(false);
            AccelerateContainer.SetActive(true);

            slider = false;
            touch = false;
            gamepadActive = false;
        }
        else if (gameManagerSingleton.Instance.SteeringInputButtonText.text == "TOUCH")
        {
            TiltButtons.SetActive(false);
            SlideButtons.SetActive(false);
            TouchButtons.SetActive(true);
            GamepadButtons.SetActive(false);
            AccelerateContainer.SetActive(true);

            slider = false;
            touch = true;
            gamepadActive = false;
        }
        else if (gameManagerSingleton.Instance.SteeringInputButtonText.text == "SLIDE")
        {
            TiltButtons.SetActive(false);
            SlideButtons.SetActive(true);
            TouchButtons.SetActive(false);
            GamepadButtons.SetActive(false);
            AccelerateContainer.SetActive(true);

            slider = true;
            touch = false;
            gamepadActive = false;
        }
        else if (gameManagerSingleton.Instance.SteeringInputButtonText.text == "GAMEPAD")
        {
            TiltButtons.SetActive(false);
            SlideButtons.SetActive(false);
            TouchButtons.SetActive(false);
            GamepadButtons.SetActive(true);
            // The gamepad scheme hides the on-screen accelerator because its key is polled in
            // LateUpdate.
            AccelerateContainer.SetActive(false);

            slider = false;
            touch = false;
            gamepadActive = true;
        }
    }

    /// <summary>
    /// Pauses any recording, shows the resume offer with its end-run shortcut and starts a 120-step
    /// countdown. The coroutine is started by name because Unity's StopCoroutine(string) in
    /// ResumeWithVideo only stops coroutines started that way.
    /// </summary>
    public void EnableVideoResumePopup()
    {
        if (Everyplay.IsSupported() & Everyplay.IsRecording())
        {
            Everyplay.PauseRecording();
        }

        videoResumeMenu.enabled = true;
        endRunShortcut.SetActive(true);
        StartCoroutine("VideoResumeTimer", 120);
    }

    /// <summary>
    /// Each step waits 0.01 scaled seconds, which is at least one frame, and removes 1/120 of the
    /// ring, so 120 steps take it from 1 to about 0. If the offer is still open after that, the
    /// player is treated as declining.
    /// </summary>
    IEnumerator VideoResumeTimer(int timer)
    {
        for (int i = timer; i > 0; i--)
        {
            yield return new WaitForSeconds(0.01f);
            restartTimerImage.fillAmount -= 0.008333334f;
        }

        if (videoResumeMenu.enabled)
        {
            videoResumeMenu.enabled = false;
            SkipResumeWithVideo();
        }
    }

    /// <summary>
    /// Stopping the countdown first keeps it from calling SkipResumeWithVideo after the choice is
    /// made; resumeAccepted then keeps OnApplicationPause from opening the pause menu while the
    /// video plays.
    /// </summary>
    public void ResumeWithVideo()
    {
        videoResumeMenu.enabled = false;
        StopCoroutine("VideoResumeTimer");
        resumeAccepted = true;
        restartTimerImage.fillAmount = 1;
        gameManagerSingleton.Instance.WatchVideo();
    }
    /// <summary>
    /// Also called by VideoResumeTimer when the countdown runs out with the offer still open.
    /// </summary>
    public void SkipResumeWithVideo()
    {
        videoResumeMenu.enabled = false;
        if (Everyplay.IsSupported())
        {
            Everyplay.ResumeRecording();
        }

        //call this so the game knows the player chose to go out of the hospital without giving him a chance to respawn
        motorycleInputScript.EndlessEnd();
    }

    //GUI Horn Input
    public void HornPress()
    {
        motorycleInputScript.HonkCars();
    }

    public void HornRelease()
    {
        motorycleInputScript.StopHorn();
    }

    //GUI Acceleration Inputs
    public void AcceleratorPress()
    {
        // On-screen presses are ignored with a gamepad. With the accelerator lock on, the button
        // shows the locked sprite unless a wheelie is running; in every case the press is passed
        // on.
        if (!gamepadActive)
        {

            if (gameManagerSingleton.Instance.acceleratorLock == false)
            {
                accelerateButton.sprite = engineControlButtonPressed;
            }
            else
            {
                if (motorycleInputScript.wheelie)
                {
                    accelerateButton.sprite = engineControlButtonPressed;
                }
                else
                {
                    accelerateButton.sprite = engineControlButtonLocked;
                }
            }

            motorycleInputScript.AcceleratorPress();
        }
    }
    /// <summary>
    /// Resets the accelerator sprite without telling the input script, for callers that only need
    /// the button to look released.
    /// </summary>
    public void VisualAcceleratorRelease()
    {
        accelerateButton.sprite = engineControlButton;
    }
    public void AcceleratorRelease()
    {
        if (!gamepadActive)
        {
            // With the lock on and no wheelie, release leaves the locked sprite showing;
            // BrakePress or VisualAcceleratorRelease clears it.
            if (gameManagerSingleton.Instance.acceleratorLock == false || motorycleInputScript.wheelie == true)
            {
                accelerateButton.sprite = engineControlButton;
            }
            motorycleInputScript.AcceleratorRelease();

        }
    }

    //GUI Brake Inputs
    public void BrakePress()
    {
        if (!gamepadActive)
        {
            // Only one brake button is visible per steering scheme, so the flags pick which sprite
            // to swap, with tilt as the fallback.
            if (slider)
            {
                brakeButtonSlide.sprite = engineControlButtonPressed;
            }
            else if (touch)
            {
                brakeButtonTouch.sprite = engineControlButtonPressed;
            }
            else
            {
                brakeButtonTilt.sprite = engineControlButtonPressed;
            }
            // Braking clears the locked accelerator look, because under the lock a release alone
            // does not.
            if (gameManagerSingleton.Instance.acceleratorLock && !motorycleInputScript.wheelie)
            {
                accelerateButton.sprite = engineControlButton;
            }

            motorycleInputScript.BrakePress();
        }
    }
    public void BrakeRelease()
    {
        if (!gamepadActive)
        {
            if (slider)
            {
                brakeButtonSlide.sprite = engineControlButton;
            }
            else if (touch)
            {
                brakeButtonTouch.sprite = engineControlButton;
            }
            else
            {
                brakeButtonTilt.sprite = engineControlButton;
            }

            motorycleInputScript.BrakeRelease();
        }
    }

    //GUI Touch Button Inputs
    public void TouchLeftPress()
    {
        // Unlike the accelerator and brake, the touch steering buttons are not gated by
        // gamepadActive.
        touchLeftButton.sprite = engineControlButtonPressed;
        motorycleInputScript.TouchLeftPress();
    }
    public void TouchRightPress()
    {
        touchRightButton.sprite = engineControlButtonPressed;
        motorycleInputScript.TouchRightPress();
    }
    public void TouchLeftRelease()
    {
        touchLeftButton.sprite = engineControlButton;
        motorycleInputScript.TouchLeftRelease();
    }
    public void TouchRightRelease()
    {
        touchRightButton.sprite = engineControlButton;
        motorycleInputScript.TouchRightRelease();
    }

    //GUI Wheelie
    public void WheeliePress()
    {
        motorycleInputScript.StartWheelie();
    }

    public void LookLeft()
    {
        // Looking sideways is blocked while the pause menu is open; LookAhead is not, so
        // ReturnPress can always face the view forward.
        if(!pauseMenu.enabled)
        {
            LookAroundScript.LookLeft();
        }
    }

    public void LookRight()
    {
        if (!pauseMenu.enabled)
        {
            LookAroundScript.LookRight();
        }
    }

    public void LookAhead()
    {
        LookAroundScript.LookAhead();
    }

    /// <summary>
    /// A public coroutine started from outside this class; it shows the difficulty text for one
    /// scaled second, and any level other than 2 gets the easy text.
    /// </summary>
    public IEnumerator ShowDifficultyLevel()
    {

        if (difficultyLevel == 2)
        {
            difficultyLevelText.text = "Extreme\nMode";
        }
        else
        {
            difficultyLevelText.text = "Difficulty:\nToddler";
        }
        difficultyLevelText.enabled = true;
        yield return new WaitForSeconds(1f);
        difficultyLevelText.enabled = false;
    }

    /// <summary>
    /// Speed is read in m/s and multiplied by 3.6 to give km/h, so 25 m/s becomes 90. The
    /// thresholds below use this km/h value, not the displayed one, so the colour bands are the
    /// same in either unit.
    /// </summary>
    void Update()
    {


        #region gui_engine

        //Get the speed variable from movement script
        speedValue = motorycleInputScript.speed * 3.6f;

        //Show it on the screen
        speedText.text = (Mathf.Round(speedValue * unitMultiplier) + units);
        #endregion gui_engine

        if (!freeRide)
        {
            //Show the score value
            scoreValue.text = motorycleInputScript.score.ToString("0");

            #region engine_of_the_gui

            wheelieValue = motorycleInputScript.sessionOnOneWHeel;
            // Seconds are split into whole minutes and remaining seconds, so 135.7 gives 2 and 15,
            // shown as 02:15; ridden time and high-speed time use the same split.
            int wheelieMinutes = Mathf.FloorToInt(wheelieValue / 60F);
            int wheelieSeconds = Mathf.FloorToInt(wheelieValue - wheelieMinutes * 60);

            wheelieValueText.text = string.Format("{0:00}:{1:00}", wheelieMinutes, wheelieSeconds);

            // The wheelie texts are shown only while the input script is timing a wheelie; green
            // means this wheelie already beats the stored timeOnOneWheel.
            wheelieText.enabled = motorycleInputScript.wheelieTiming;
            wheelieValueText.enabled = motorycleInputScript.wheelieTiming;
            if (wheelieText.enabled == true)
            {
                wheelie = true;
                if (wheelieValue > motorycleInputScript.timeOnOneWheel)
                {
                    wheelieText.color = Color.green;
                    wheelieValueText.color = Color.green;
                }
                else
                {
                    wheelieValueText.color = wheelieOriginalColor;
                    wheelieText.color = wheelieOriginalColor;
                }
                // The warning angle depends on difficulty: above 70 for level 0 and above 73 for
                // level 1. The text checks avoid setting the same text and font size again.
                if ((motorycleInputScript.wheelieAngle > 70 && difficultyLevel == 0) || (motorycleInputScript.wheelieAngle > 73 && difficultyLevel == 1))
                {
                    if (wheelieText.color != Color.red)
                    {
                        wheelieText.text = "TOO HIGH!!";
                        wheelieText.color = Color.red;
                        wheelieText.fontSize = 34;
                    }
                }
                else
                {
                    if (wheelieText.text != "SKY HIGH!")
                    {
                        wheelieText.text = "SKY HIGH!";
                        wheelieText.fontSize = 32;
                    }
                }

            }
            else
            {
                wheelie = false;
            }


            // Above 160 km/h both speed and score turn green; between 100 and 160 the score stays
            // green and speed takes the high-speed colour; below 100 the score is green only
            // during a wheelie.
            if (speedValue > 160.0f)
            {
                speedText.color = Color.green;
                scoreValue.color = Color.green;
            }
            else if (speedValue > 100.0f)
            {
                speedText.color = highSpeedOriginalColor;
                scoreValue.color = Color.green;
            }
            else
            {
                speedText.color = speedOriginalColor;
                if (!wheelie)
                {
                    scoreValue.color = scoreOriginalColor;
                }
                else
                {
                    scoreValue.color = Color.green;
                }
            }
            //Show the distance
            distanceValue = Mathf.Round(motorycleInputScript.distanceRiden * 100.0f * unitMultiplier) / 100.0f;
            // Distance is rounded to two decimals: 12.3456 × 100 = 1234.56, which rounds to 1235
            // and gives 12.35. The suffix follows the same Km/h check as speed.
            if (units == "Km/h")
            {
                distanceText.text = distanceValue + "km";
            }
            else
            {
                distanceText.text = distanceValue + "m";
            }
            // Compared after unit scaling, against the stored best read in Start.
            if (distanceValue > topDistance)
            {
                distanceText.color = Color.green;
            }
            else
            {
                distanceText.color = distanceOriginalColor;
            }
            timeRidenValue = motorycleInputScript.timeRiden;
            if (gameManagerSingleton.Instance.gameMode == "TimeTrial")
            {
                // Time trial counts down from 90 seconds: below zero it shows 00:00, under 15
                // seconds it turns red and under 30 seconds yellow.
                timeRidenValue = 90 - timeRidenValue;
                if (timeRidenValue < 0)
                {
                    timeRidenValue = 0;
                }
                else if (timeRidenValue < 15)
                {
                    timeRidenText.color = Color.red;
                }
                else if (timeRidenValue < 30)
                {
                    timeRidenText.color = Color.yellow;
                }
            }
            //Show the time in minutes
            int riddenMinutes = Mathf.FloorToInt(timeRidenValue / 60F);
            int riddenSeconds = Mathf.FloorToInt(timeRidenValue - riddenMinutes * 60);

            timeRidenText.text = string.Format("{0:00}:{1:00}", riddenMinutes, riddenSeconds);

            //Show the high speed in minutes          
            highSpeedValue = motorycleInputScript.sessionRidenHigh;
            // High-speed time is shown only while the input script's highSpeed is set, and it
            // turns green once it beats timeRidenHigh.
            int sessionMinutes = Mathf.FloorToInt(highSpeedValue / 60F);
            int sessionSeconds = Mathf.FloorToInt(highSpeedValue - sessionMinutes * 60);

            highSpeedValueText.text = string.Format("{0:00}:{1:00}", sessionMinutes, sessionSeconds);

            highSpeedText.enabled = motorycleInputScript.highSpeed;
            highSpeedValueText.enabled = motorycleInputScript.highSpeed;
            if (highSpeedText.enabled == true)
            {
                if (highSpeedValue > motorycleInputScript.timeRidenHigh)
                {
                    highSpeedText.color = Color.green;
                    highSpeedValueText.color = Color.green;
                }
                else
                {
                    highSpeedText.color = highSpeedOriginalColor;
                    highSpeedValueText.color = highSpeedOriginalColor;
                }
            }

            //Overtakes, a way to get more coins and score
            oldovertakesValue = overtakesValue;
            // Because this compares with last frame's count, several overtakes counted in one
            // frame start only one popup.
            overtakesValue = motorycleInputScript.overtakes;

            if (overtakesValue != oldovertakesValue)
            {
                // A high wheelie or a wrong-way overtake gets the stronger label; the score text
                // comes ready-made from the input script.
                if (motorycleInputScript.highWheelie || motorycleInputScript.wrongWayOvertake)
                {
                    overtakesValueText.text = "Manic Overtake!";
                }
                else
                {
                    overtakesValueText.text = "Close Call!";
                }

                overtakesScoreText.text = motorycleInputScript.overtakeString;
                StartCoroutine(CloseCall(1));

                // The combo counter appears from the second overtake in a chain.
                if (motorycleInputScript.overtakeCombo > 1)
                {
                    comboValue.text = (motorycleInputScript.overtakeCombo).ToString();
                    StartCoroutine(Combo());
                }
            }
            // parkingScored makes the popup fire on the first frame parkingTriggered is seen and
            // not again until it clears; a duration of 2 doubles the popup time.
            if (motorycleInputScript.parkingTriggered && !parkingScored)
            {
                parkingScored = true;
                overtakesValueText.text = "Manic!";
                overtakesScoreText.text = "+ " + motorycleInputScript.parkingScore;
                StartCoroutine(CloseCall(2)); //2 = longer duration
            }
            else if (!motorycleInputScript.parkingTriggered)
            {
                parkingScored = false;
            }
            #endregion engine_of_the_gui
        }
    }

    /// <summary>
    /// Gamepad keys are polled once a frame, so each GetKeyDown/Up is seen once, also while paused:
    /// a key let go during the pause releases its control.
    /// </summary>
    void LateUpdate()
    {
        // Slider steering is passed to the input script every frame, not only when the value
        // changes.
        if (slider)
        {
            motorycleInputScript.tiltSliderValue = TiltSlider.value;
        }

        if (gamepadActive)
        {
            // For each key, release is checked before press, so a key let go and pressed again in
            // the same frame ends up pressed.
            if (Input.GetKeyUp(gameManagerSingleton.Instance.keys["key_accelerate"])) { motorycleInputScript.AcceleratorRelease(); }
            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_accelerate"])) { motorycleInputScript.AcceleratorPress(); }

            if (Input.GetKeyUp(gameManagerSingleton.Instance.keys["key_brake"])) { motorycleInputScript.BrakeRelease(); }
            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_brake"])) { motorycleInputScript.BrakePress(); }

            // Letting go of either look key faces the view forward, even if the other key is still
            // held.
            if (Input.GetKeyUp(gameManagerSingleton.Instance.keys["key_lookLeft"]) || Input.GetKeyUp(gameManagerSingleton.Instance.keys["key_lookRight"])) { LookAhead(); }
            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_lookLeft"])) { LookLeft(); }
            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_lookRight"])) { LookRight(); }

            if (Input.GetKeyUp(gameManagerSingleton.Instance.keys["key_horn"])) { motorycleInputScript.StopHorn(); }
            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_horn"])) { motorycleInputScript.HonkCars(); }

            // The wheelie key only starts a wheelie while the input script allows it.
            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_wheelie"]) && motorycleInputScript.WheelieButtonEnabled) { motorycleInputScript.StartWheelie(); }

            if (Input.GetKeyDown(gameManagerSingleton.Instance.keys["key_pause"])) { PausePress(); }
        }
    }

    //used for overtake and parking popups
    IEnumerator CloseCall(int duration)
    {
        // A duration of 1 shows the popup for 0.4 scaled seconds, and 2 shows it for 0.8.
        overtakesValueText.enabled = true;
        overtakesScoreText.enabled = true;
        yield return new WaitForSeconds((0.4f) * duration);
        overtakesValueText.enabled = false;
        overtakesScoreText.enabled = false;
    }

    IEnumerator Combo()
    {
        comboText.enabled = true;
        comboValue.enabled = true;
        // Waits for the combo window reported by the input script, then hides the counter only if
        // the chain has ended; otherwise the coroutine started by the next overtake handles it.
        yield return new WaitForSeconds(motorycleInputScript.comboTimeSinceLast);

        if (motorycleInputScript.overtakeCombo == 0)
        {
            comboText.enabled = false;
            comboValue.enabled = false;
        }
    }

    //retry the game
    public void restartLevel()
    {
        // Mission runs skip saving distance; the time scale is restored before the reload because
        // it carries over between scenes.
        if (gameManagerSingleton.Instance.gameMode != "Mission")
        {
            motorycleInputScript.SaveDistance();
        }
        Time.timeScale = 1.0f;

        //If we're recording, stop and save our last run, because it doesn't matter the score.
        if (Everyplay.IsRecordingSupported())
        {
            Everyplay.StopRecording();
        }

        // After the fade, reloads the scene whose build index is the trackLevelID read in Start.
        StartCoroutine(WaitAndLoad(currentLevel));
    }

    //go back to main menu
    public void MainMenu()
    {
        // Leaving a Mission run clears missionMotorcycle instead of saving distance; gameLevel is
        // cleared before the scene changes.
        if (gameManagerSingleton.Instance.gameMode != "Mission")
        {
            motorycleInputScript.SaveDistance();
        }
        else
        {
            gameManagerSingleton.Instance.missionMotorcycle = false;
        }

        Time.timeScale = 1.0f;
        gameManagerSingleton.Instance.gameLevel = false;

        //If we're recording, stop and save our last run, because it doesn't matter the score.
        if (Everyplay.IsRecordingSupported())
        {
            // Stops a recording that is either paused, as the pause menu leaves it, or still
            // running.
            if (Everyplay.IsPaused() || Everyplay.IsRecording())
            {
                Everyplay.StopRecording();
            }
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    //go to the showroom
    public void Showroom()
    {
        if (gameManagerSingleton.Instance.gameMode != "Mission")
        {
            motorycleInputScript.SaveDistance();
        }
        else
        {
            gameManagerSingleton.Instance.missionMotorcycle = false;
        }

        Time.timeScale = 1.0f;
        gameManagerSingleton.Instance.gameLevel = false;

        //If we're recording, stop and save our last run, because it doesn't matter the score.
        if (Everyplay.IsRecordingSupported())
        {
            if (Everyplay.IsPaused() || Everyplay.IsRecording())
            {
                Everyplay.StopRecording();
            }
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("ShowRoom");
    }

    //Fade and Waiting
    IEnumerator WaitAndLoad(int level)
    {
        // BeginFade(1) returns the fade length, which sets the wait; the fade object is found by
        // name on each call.
        float fadeTime = GameObject.Find("FPSandFadeContainer").GetComponent<fadeScript>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        UnityEngine.SceneManagement.SceneManager.LoadScene(level);
    }

    //pausemenu buttons
    public void OptionsPress()
    {
        gameManagerSingleton.Instance.OptionsScreenEnable();
    }

    /// <summary>
    /// Losing focus during a run opens the pause menu, unless a menu is already open or the video
    /// resume was accepted.
    /// </summary>
    void OnApplicationPause(bool appPaused)
    {
        if (appPaused && !pauseMenu.enabled && !resumeAccepted)
        {
            PausePress();
        }
    }

    /// <summary>
    /// Controls are released first so the bike does not keep accelerating or braking after resume;
    /// child 0 of this object holds the main GUI.
    /// </summary>
    public void PausePress()
    {
        //Force the accelerator and brake to be released
        AcceleratorRelease();
        BrakeRelease();
        //Activate the paused menu
        pauseMenu.enabled = true;
        //Stop the time flow
        Time.timeScale = 0;
        //Stop the sound
        AudioListener.pause = true;
        //Stop the game and inputs
        motorycleInputScript.paused = true;
        //Disable the GUI elements
        transform.GetChild(0).gameObject.SetActive(false);
        //If we're recording, pause
        if (Everyplay.IsSupported())
        {
            Everyplay.PauseRecording();
        }
    }
    /// <summary>
    /// Restores time and sound, resets the tilt baseline to the phone's current angle, closes both
    /// the pause and park menus and faces the view forward.
    /// </summary>
    public void ReturnPress()
    {
        //Start the game again
        Time.timeScale = 1f;
        //Start the sound
        AudioListener.pause = false;

        //Calibrate the accelerometer in case it's not correctly positioned.
        if (motorycleInputScript.steeringControlType == "TILT")
            motorycleInputScript.defaultAcceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);

        //Start the game and inputs
        motorycleInputScript.paused = false;
        //Disable the paused menu
        pauseMenu.enabled = false;
        parkMenu.enabled = false;

        //In case we were looking around, return the view to the front
        LookAhead();

        //Enable the GUI elements
        if (guiOfficiallyEnabled)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        if (Everyplay.IsSupported())
        {
            Everyplay.ResumeRecording();
        }
    }
    /// <summary>
    /// The same freeze as PausePress, but the controls are left as they are.
    /// </summary>
    public void ParkMenu()
    {
        //Activate the parked menu
        parkMenu.enabled = true;
        //Stop the time flow
        Time.timeScale = 0;
        //Stop the sound
        AudioListener.pause = true;
        //Stop the game and inputs
        motorycleInputScript.paused = true;
        //Disable the GUI elements
        transform.GetChild(0).gameObject.SetActive(false);
        //If we're recording, pause
        if (Everyplay.IsSupported())
        {
            Everyplay.PauseRecording();
        }
    }

    /// <summary>
    /// Restores time after the resume popup and hands the end of the run to the input script.
    /// </summary>
    public void EndRun()
    {
        //Start the game again
        Time.timeScale = 1f;

        if (Everyplay.IsSupported())
        {
            Everyplay.ResumeRecording();
        }

        motorycleInputScript.CafeInsteadOfHospital();
    }

    /// <summary>
    /// Hides the main GUI and shows the given text; time is not stopped here.
    /// </summary>
    public void MissionCompleted(string completeText)
    {
        missionText.text = completeText;
        transform.GetChild(0).gameObject.SetActive(false);
        missionText.enabled = true;
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
