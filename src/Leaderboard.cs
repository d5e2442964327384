/*
 * Builds the end-of-run results screen. Start reads the run's saved stats from GamePlayerPrefs and
 * the game manager, fills the labels in km or miles, and colours bonus rows lost in a crash. It
 * also works out each credit award and their total, and clears the one-shot new-record flags.
 * Start then places the run stats and ad panels off-screen and starts WaitAndStart, which after a
 * mode-dependent delay re-enables hospital buttons, sets canStart and pays out the total. Only
 * once canStart is set does Update slide the panels in and show the record labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class Leaderboard : MonoBehaviour {

    public Text lostCashText;

    // Everyplay
    public Image thumbnail;
    public Sprite testSprite;

    /// <summary>
    /// Set by WaitAndStart after its delay; until then Update leaves the panels and record labels
    /// untouched.
    /// </summary>
    public bool canStart = false;

    /// <summary>
    /// Sum of the awards counted toward the payout, before the track and CR multiplier is applied;
    /// reset to 0 in Start.
    /// </summary>
    public int cummulativeScore = 0;

    public GameObject everyPlayShare;
    DemoScript demoScript;


    /// <summary>
    /// Keeps CheckTVButton from showing the ad panel a second time in this scene, so the call after
    /// WatchTV hides it.
    /// </summary>
    bool adStripPoppedUpOnceAlready = false;

    /// <summary>
    /// These colours are read from the scene's own labels in Start: normal from the high-speed time
    /// label, mixed from the score label, failed from the distance record label.
    /// </summary>
    Color32 textColorNormal;
    Color32 textColorMixed;
    Color32 textColorFailed;
    int difficultyLevel;

    public Text scoreText;
    public Text highScoreText;
    public Text newHighScoreText;
    public int newHighScore = 0;

    int CRMultiplier;
    public bool DoubleCR = false;
    public Text DoubleCRText;
    /// <summary>
    /// Product of CRMultiplier (1 or 2) and the track's cash multiplier; it scales the total
    /// credits.
    /// </summary>
    public float trackAndCrMultiplier = 1f; // used across Leaderboard script

    // DISTANCE STATS *************************************
    public float topDistance = 0f;
    public Text topDistanceTextActual;

    public float distanceRiden = 0f;
    public Text distanceActualText;

    public float totalDistance = 0f;
    public Text totalDistanceText;

    public int newTopDistance = 0;
    bool highDistance;
    bool highScore;

    // TIME STATS *****************************************
    public float timeRiden = 0f;
    public float timeRidenHigh = 0f;
    public Text timeRidenHighTextActual;

    public float timeOnOneWheel = 0f;
    public string timeOnOneWheelKey = "WheelieTime"; // used across leaderboard & player scores
    public Text timeOnOneWHeelTextActual;

    // AVG SPEED **************************************
    public float avgSpeed = 0f;
    public Text avgSpeedTextActual;

    public float topAvgSpeed = 0f;
    string topAvgSpeedKey = "TopAvgSpeed";

    // Overtaking **************************************
    public int overtakes = 0;
    string overtakesKey = "Overtakes";
    public Text overtakesActual;

    public GameObject tvPanel;

    public Text distanceRecord;

    public Text distanceCredits;
    public float distanceCreditMultiplier;
    float trackCreditmultiplier;
    int distanceCreditValue;

    public Text avgSpeedCredits;
    public float avgSpeedCreditMultiplier;
    int avgSpeedCreditValue;

    public Text highSpeedCredits;
    public float highSpeedCreditMultiplier;
    int highSpeedCreditValue;

    public Text wheelieCredits;
    public float wheelieCreditMultiplier;
    int wheelieCreditValue;

    public Text overtakesCredits;
    public float overtakesCreditMultiplier;
    int overtakesCreditValue;

    public Text totalCredits;
    int totalCreditsValue;

    int minutesHigh;
    int secondsHigh;

    float difficultyMultiplier = 1f;
    public Text DifficultyDesignation;

    string topDistanceKey = "TopDistance";
    string distanceRidenKey = "DistanceRiden";
    string totalDistanceKey = "TotalDistance";
    string newTopDistanceKey = "NewTopDistance";
    string timeRidenKey = "TimeRiden";
    string timeRidenHighKey = "TimeRidenHigh";

    Vector3 targetTVPanelTransform;
    float initialTVPanelSpot;

    Vector3 tvPanelInit;

    public GameObject runStatsPanel;
    Vector3 targetRunStatsTransform;
    float initialRunStatTransformSpot;

    Vector3 runStatsInit;

    private string units;
    /// <summary>
    /// 1 for Km/h, otherwise 0.621371 to turn stored kilometres into miles; it is applied to the
    /// displayed distances and speed only, not to the awards.
    /// </summary>
    private float unitMultiplier;

    /// <summary>
    /// Each unit adds 0.8 s to the Endless-mode wait before the payout.
    /// </summary>
    public int crashPopUpDelay = 0;

    public int brokenHands;
    public int brokenLegs;

    HospitalScript hospitalScript;
    public GameObject ScreenShotCode;
    public GameObject HospitalMenu;

    void Start() {
        textColorNormal = timeRidenHighTextActual.color;

        textColorMixed = scoreText.color;

        textColorFailed = distanceRecord.color;

        cummulativeScore = 0;
        demoScript = ScreenShotCode.GetComponent<DemoScript>();
        hospitalScript = HospitalMenu.GetComponent<HospitalScript>();

        difficultyLevel = gameManagerSingleton.Instance.difficultyLevel;

        // Level 2 gives 1.2, level 1 gives 0.9 and any other value gives 0.6; every award is
        // multiplied by this.
        if (difficultyLevel == 2) {
            difficultyMultiplier = 1.2f;
        } else if (difficultyLevel == 1) {
            difficultyMultiplier = 0.9f;
        } else {
            difficultyMultiplier = 0.6f;
        }

        DifficultyDesignation.text = gameManagerSingleton.Instance.difficultyLevelString;

        everyPlayShare.SetActive(false);
        units = gameManagerSingleton.Instance.measuringUnitsText.text;
        trackCreditmultiplier = gameManagerSingleton.Instance.trackCashMultiplier;

        // ******* ENDLESS MODE ******************
        if (gameManagerSingleton.Instance.gameMode == "Endless") {
            // The Endless score is floored and shown with group separators, e.g. 12345.7 becomes
            // "12,345"; the high score uses a separate key for two-way traffic.
            scoreText.text = "Score:" + Mathf.FloorToInt(GamePlayerPrefs.GetFloat("Score", 0f)).ToString("#,0");
            if (!gameManagerSingleton.Instance.twoWay) {
                highScoreText.text = Mathf.FloorToInt(GamePlayerPrefs.GetFloat("HighScore", 0f)).ToString("0");
            } else {
                highScoreText.text = Mathf.FloorToInt(GamePlayerPrefs.GetFloat("HighScore2way", 0f)).ToString("0");
            }
            topDistance = GamePlayerPrefs.GetFloat(topDistanceKey, 0f);
            distanceRiden = GamePlayerPrefs.GetFloat(distanceRidenKey, 0f);

            // ******* TIME TRIAL MODE ******************
        } else {
            // Time trial reads its own keys, and the "0" format rounds rather than floors.
            scoreText.text = "Score:" + GamePlayerPrefs.GetFloat("TimeTrialScore", 0f).ToString("0");
            highScoreText.text = GamePlayerPrefs.GetFloat("TimeTrialHighScore", 0f).ToString("0");
            topDistance = GamePlayerPrefs.GetFloat("TimeTrialTopDistance", 0f);
            distanceRiden = GamePlayerPrefs.GetFloat("TimeTrialDistance", 0f);
        }

        // A value of 1 marks a new record; it is reset to 0 further down, so the label shows on
        // this results screen only.
        newHighScore = GamePlayerPrefs.GetInt("NewHighScore", 0);

        newTopDistance = GamePlayerPrefs.GetInt(newTopDistanceKey, 0);

        totalDistance = GamePlayerPrefs.GetFloat(totalDistanceKey, 0f);

        timeRiden = GamePlayerPrefs.GetFloat(timeRidenKey, 0f);

        topAvgSpeed = GamePlayerPrefs.GetFloat(topAvgSpeedKey, 0f);
        // Average speed in distance units per hour: timeRiden is in seconds, so 12 km in 600 s
        // gives 12 / 600 * 3600 = 72. A run with no time ridden shows 0.
        avgSpeed = timeRiden > 0f ? (1f / timeRiden) * (60f * 60f) * distanceRiden : 0f;

        // units comes from the text of the manager's units label, and any text other than "Km/h"
        // gives miles.
        if (units == "Km/h") {
            unitMultiplier = 1f;

            distanceActualText.text = distanceRiden.ToString("0.00 Km");
            topDistanceTextActual.text = topDistance.ToString("0.00 Km");
            avgSpeedTextActual.text = avgSpeed.ToString("0.0 Km/h");

            totalDistanceText.text = totalDistance.ToString("0.00 Km");
        } else {
            unitMultiplier = 0.621371f;

            distanceActualText.text = (distanceRiden * unitMultiplier).ToString("0.00 M");
            topDistanceTextActual.text = (topDistance * unitMultiplier).ToString("0.00 M");
            avgSpeedTextActual.text = (avgSpeed * unitMultiplier).ToString("0.0 Mph");
            totalDistanceText.text = (totalDistance * unitMultiplier).ToString("0.00 M");
        }

        // Picks one crash message from the two failure flags; when neither bonus failed, the
        // message label is hidden.
        if (gameManagerSingleton.Instance.FailedHighSpeedBonus || gameManagerSingleton.Instance.FailedWheelieBonus) {
            if (gameManagerSingleton.Instance.FailedHighSpeedBonus && gameManagerSingleton.Instance.FailedWheelieBonus) {
                lostCashText.text = "Crash! High speed and wheelie bonus lost";
            } else if (gameManagerSingleton.Instance.FailedHighSpeedBonus) {
                lostCashText.text = "Crash! High speed bonus lost";
            } else if (gameManagerSingleton.Instance.FailedWheelieBonus) {
                lostCashText.text = "Crash! Wheelie bonus lost";
            }
        } else {
            lostCashText.enabled = false;
        }

        overtakes = GamePlayerPrefs.GetInt(overtakesKey, 0);
        overtakesActual.text = overtakes + "";

        // TimeRiden High Speed Bonus ******************
        timeRidenHigh = GamePlayerPrefs.GetFloat(timeRidenHighKey, 0f);

        // If no high-speed time was saved but the bonus failed, the failed time is shown in the
        // failed colour; with a saved time and a failure, the mixed colour marks a partial bonus.
        if (timeRidenHigh == 0f && gameManagerSingleton.Instance.FailedHighSpeedBonus) {
            timeRidenHigh = gameManagerSingleton.Instance.FailedHighSpeedTime;
            timeRidenHighTextActual.color = textColorFailed;
            highSpeedCredits.color = textColorFailed;
        } else if (gameManagerSingleton.Instance.FailedHighSpeedBonus) {
            timeRidenHighTextActual.color = textColorMixed;
            highSpeedCredits.color = textColorMixed;
        }

        // Splits seconds into mm:ss, e.g. 125.7 s gives 2 minutes and 5 seconds, shown as "02:05".
        minutesHigh = Mathf.FloorToInt(timeRidenHigh / 60F);
        secondsHigh = Mathf.FloorToInt(timeRidenHigh - minutesHigh * 60);
        timeRidenHighTextActual.text = string.Format("{0:00}:{1:00}", minutesHigh, secondsHigh);

        timeOnOneWheel = GamePlayerPrefs.GetFloat(timeOnOneWheelKey, 0f);

        // Same rule as the high-speed row, applied to wheelie time.
        if (timeOnOneWheel == 0f && gameManagerSingleton.Instance.FailedWheelieBonus) {
            timeOnOneWheel = gameManagerSingleton.Instance.FailedWheelieTime;
            timeOnOneWHeelTextActual.color = textColorFailed;
            wheelieCredits.color = textColorFailed;
        } else if (gameManagerSingleton.Instance.FailedWheelieBonus) {
            timeOnOneWHeelTextActual.color = textColorMixed;
            wheelieCredits.color = textColorMixed;
        }

        minutesHigh = Mathf.FloorToInt(timeOnOneWheel / 60F);
        secondsHigh = Mathf.FloorToInt(timeOnOneWheel - minutesHigh * 60);
        timeOnOneWHeelTextActual.text = string.Format("{0:00}:{1:00}", minutesHigh, secondsHigh);

        // Double CR gifted ************************

        if (GamePlayerPrefs.HasKey("DoubleCR")) {
            DoubleCR = true;
            CRMultiplier = 2;
        } else {
            DoubleCR = false;
            CRMultiplier = 1;
        }

        trackAndCrMultiplier = (CRMultiplier * trackCreditmultiplier);

        // Whole multipliers 2 and 3 show as "x2" or "x3", others show one decimal (1.5 gives
        // "x1.5"), and at 1 or below the label is hidden.
        if (trackAndCrMultiplier > 1f) {
            if (trackAndCrMultiplier == 2f || trackAndCrMultiplier == 3f) {
                DoubleCRText.text = "x" + Mathf.FloorToInt(trackAndCrMultiplier);
            } else {
                DoubleCRText.text = "x" + trackAndCrMultiplier.ToString("0.0");
            }
            DoubleCRText.enabled = true;
        } else {
            DoubleCRText.enabled = false;
        }

        // AWARDS ****************************************
        distanceCreditValue = Mathf.FloorToInt((distanceRiden * distanceCreditMultiplier) * difficultyMultiplier);
        distanceCredits.text = gameManagerSingleton.Instance.CurrencyToString(distanceCreditValue);
        cummulativeScore += distanceCreditValue;

        // The label shows credit for the displayed time, which may be a failed time; only a saved
        // time above 0 is recomputed and added to the total, so a failed bonus is shown but not
        // paid.
        highSpeedCreditValue = Mathf.FloorToInt((timeRidenHigh * highSpeedCreditMultiplier) * difficultyMultiplier);
        highSpeedCredits.text = gameManagerSingleton.Instance.CurrencyToString(highSpeedCreditValue);

        if (GamePlayerPrefs.GetFloat(timeRidenHighKey, 0f) > 0f) {
            timeRidenHigh = GamePlayerPrefs.GetFloat(timeRidenHighKey, 0f);
            highSpeedCreditValue = Mathf.FloorToInt((timeRidenHigh * highSpeedCreditMultiplier) * difficultyMultiplier);
            cummulativeScore += highSpeedCreditValue;
        }

        wheelieCreditValue = Mathf.FloorToInt((timeOnOneWheel * wheelieCreditMultiplier) * difficultyMultiplier);
        wheelieCredits.text = gameManagerSingleton.Instance.CurrencyToString(wheelieCreditValue);

        // Same as the high-speed award: the wheelie credit is only added to the total when a
        // wheelie time above 0 was saved.
        if (GamePlayerPrefs.GetFloat(timeOnOneWheelKey, 0f) > 0f) {
            timeOnOneWheel = GamePlayerPrefs.GetFloat(timeOnOneWheelKey, 0f);
            wheelieCreditValue = Mathf.FloorToInt((timeOnOneWheel * wheelieCreditMultiplier) * difficultyMultiplier);
            cummulativeScore += wheelieCreditValue;
        }

        // Paid only at an average speed of 100 or more in stored units, and scaled by
        // timeRidenHigh as it stands here: the saved time, or the failed time when none was saved.
        // E.g. speed 120, time 30, multiplier 10, difficulty 0.9 gives floor(1.2 * 30 * 5 * 0.9) =
        // 162.
        if (avgSpeed >= 100f) {
            avgSpeedCreditValue = Mathf.FloorToInt(((avgSpeed / 100) * timeRidenHigh * (avgSpeedCreditMultiplier / 2f)) * difficultyMultiplier);
        } else {
            avgSpeedCreditValue = 0;
        }
        avgSpeedCredits.text = gameManagerSingleton.Instance.CurrencyToString(avgSpeedCreditValue);
        cummulativeScore += avgSpeedCreditValue;

        overtakesCreditValue = Mathf.FloorToInt((overtakes * overtakesCreditMultiplier) * difficultyMultiplier);
        overtakesCredits.text = gameManagerSingleton.Instance.CurrencyToString(overtakesCreditValue);
        cummulativeScore += overtakesCreditValue;

        // The total is shown as a plain number, not through CurrencyToString; e.g. 800 with a
        // multiplier of 1.5 gives 1200.
        totalCreditsValue = Mathf.FloorToInt(trackAndCrMultiplier * cummulativeScore);
        totalCredits.text = totalCreditsValue + "";

        // Flags are cleared and saved at once, so a later visit to this screen does not show them
        // again.
        if (newTopDistance == 1) {
            GamePlayerPrefs.SetInt(newTopDistanceKey, 0);
            highDistance = true;
            GamePlayerPrefs.Save();
        }
        if (newHighScore == 1) {
            GamePlayerPrefs.SetInt("NewHighScore", 0);
            highScore = true;
            GamePlayerPrefs.Save();
        }

        // Kept hidden until Update, after canStart, shows it when highDistance is set.
        distanceRecord.enabled = false;

        // Both setups run here, before canStart, so the panels sit off-screen before Update starts
        // moving them.
        CheckTVButton();
        RunStatsPanelSetup();

        StartCoroutine(WaitAndStart());
    }

    /// <summary>
    /// Saves a JPG screenshot through ScreenshotManager, using the given name and album.
    /// </summary>
    public void ShareRunResults() {
        ScreenshotManager.SaveScreenshot("CafeRacerRun", "Cafe Racer Photos", "jpg");
    }

    /// <summary>
    /// Endless waits 1.2 s plus 0.8 s per crashPopUpDelay (2 gives 2.8 s), while time trial waits
    /// 0.2 s. The payout comes last, after canStart is set.
    /// </summary>
    IEnumerator WaitAndStart() {
        if (gameManagerSingleton.Instance.gameMode == "Endless") {
            yield return new WaitForSeconds(1.2f);
            yield return new WaitForSeconds(0.8f * crashPopUpDelay);
        } else {
            yield return new WaitForSeconds(0.2f);
        }

        StartCoroutine(StopEveryPlay());

        if (hospitalScript.buttonsDisabled) {
            hospitalScript.EnableHospitalButtons();
        }

        canStart = true;
        gameManagerSingleton.Instance.CurrencyGive(totalCreditsValue);
    }

    /// <summary>
    /// After a further 2.5 s the share button is enabled; a recording is stopped only when
    /// recording is supported and under way, then the share panel shows 0.4 s later with the game
    /// manager's thumbnail.
    /// </summary>
    IEnumerator StopEveryPlay() {
        yield return new WaitForSeconds(2.5f);
        hospitalScript.EnableShareButton();
        if (Everyplay.IsRecordingSupported() && Everyplay.IsRecording()) {
            Everyplay.StopRecording();
            StartCoroutine(ShowEveryPlay());
        }
    }

    IEnumerator ShowEveryPlay() {
        yield return new WaitForSeconds(0.4f);
        thumbnail.sprite = gameManagerSingleton.Instance.SendEveryplayThumbnail();
        everyPlayShare.SetActive(true);
    }

    public void EveryPlayShare() {
        Everyplay.ShowSharingModal();
    }

    // Update is called once per frame
    void Update() {
        if (canStart) {
            RunStatPanelMove();

            // The TV panel slides only while an incentivized ad is available; otherwise it stays
            // where it is.
            if (HZIncentivizedAd.IsAvailable()) {
                TVButtonMove();
            }

            distanceRecord.enabled = highDistance;
            newHighScoreText.enabled = highScore;
        }
    }

    /// <summary>
    /// Moves the panel 1000 units right of its layout spot and keeps the layout spot as the target
    /// that RunStatPanelMove eases toward.
    /// </summary>
    void RunStatsPanelSetup() {
        targetRunStatsTransform = runStatsPanel.GetComponent<RectTransform>().localPosition;
        initialRunStatTransformSpot = targetRunStatsTransform.x + 1000f;
        runStatsInit = new Vector3(initialRunStatTransformSpot, targetRunStatsTransform.y, targetRunStatsTransform.z);
        runStatsPanel.GetComponent<RectTransform>().localPosition = runStatsInit;
    }

    void RunStatPanelMove() {
        // A lerp by deltaTime * 2 covers a fraction of the remaining gap each frame, so the panel
        // slows as it nears the target without overshooting it.
        runStatsPanel.GetComponent<RectTransform>().localPosition = Vector3.Lerp(runStatsPanel.GetComponent<RectTransform>().localPosition, targetRunStatsTransform, Time.deltaTime * 2f);
    }

    void CheckTVButton() {
        // Shown once per scene, only when an ad is ready and the run covered more than 0.05
        // distance units; every other call hides it. The panel starts 1000 units left of its
        // layout spot.
        if (HZIncentivizedAd.IsAvailable() && !adStripPoppedUpOnceAlready && distanceRiden > 0.05f) {
            adStripPoppedUpOnceAlready = true;

            tvPanel.SetActive(true);
            targetTVPanelTransform = tvPanel.GetComponent<RectTransform>().localPosition;
            initialTVPanelSpot = targetTVPanelTransform.x - 1000f;
            tvPanelInit = new Vector3(initialTVPanelSpot, targetTVPanelTransform.y, targetTVPanelTransform.z);
            tvPanel.GetComponent<RectTransform>().localPosition = tvPanelInit;
        } else {
            tvPanel.SetActive(false);
        }
    }

    void TVButtonMove() {
        tvPanel.GetComponent<RectTransform>().localPosition = Vector3.Lerp(tvPanel.GetComponent<RectTransform>().localPosition, targetTVPanelTransform, Time.deltaTime * 2f);
    }

    /// <summary>
    /// After the video request, CheckTVButton hides the panel because the once-only flag is already
    /// set.
    /// </summary>
    public void WatchTV() {
        gameManagerSingleton.Instance.WatchVideo();
        CheckTVButton();
    }
}
