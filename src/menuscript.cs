/*
 * Drives the main menu: the quit dialog, buttons that fill shared settings on gameManagerSingleton
 * before loading a scene, and the daily reward button with its countdown. When PlayFab is logged
 * in, Start requests server time and reads the last reward date from GamePlayerPrefs, deriving a
 * target time one day later and an overshoot time two days later. Each frame Update picks the
 * button state. While no reward is available, TimeCheck turns the gap to the target into a
 * millisecond counter. StartCountdown runs that counter down with frame time, then refetches time
 * and date once it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class menuscript : MonoBehaviour
{
    /// <summary>
    /// Server time from the last successful PlayFab GetTime call; it is copied into currentTime,
    /// which is not advanced locally between fetches.
    /// </summary>
    public DateTime playfabTime;
    /// <summary>
    /// Becomes true only after a GetTime call succeeds and false after one fails; Update shows the
    /// offline state until it is true.
    /// </summary>
    public bool internetTime = false;
    public Canvas quitMenu;
    public GameObject quickTest;
    public Button CloudSaveButton;
    public Button dailyRewardButton;
    [SerializeField] private Transform rewardButtonTransform;
    public bool animateRewardButton = false;
    public Text dailyRewardTimer;
    string stringDate;
    DateTime lastDate;
    DateTime currentDate;
    DateTime currentTime;
    TimeSpan difference;
    float rewardButtonSize = 1.0f;
    /// <summary>
    /// Set by each successful time fetch and cleared by the first countdown frame, so TimeCheck
    /// rebuilds the remaining time once per fetch instead of every frame.
    /// </summary>
    public bool timerSet = false;
    public bool countIsReady;
    /// <summary>
    /// Milliseconds left until targetTime, decremented by frame time in StartCountdown.
    /// </summary>
    double tcounter;
    TimeSpan _remainingTime;
    string Timeformat;
    DateTime targetTime;
    /// <summary>
    /// One day after targetTime; reaching it makes TimeCheck call DailyRewardReset as well as
    /// marking the reward available.
    /// </summary>
    DateTime overshootTime;

    // Use this for initialization
    void Start()
    {
        quitMenu = quitMenu.GetComponent<Canvas>();
        quitMenu.enabled = false;
        // The quick test button is shown only when free purchases are enabled on the singleton.
        if (gameManagerSingleton.Instance.freePurchaces)
        {
            quickTest.SetActive(true);
        }
        else
        {
            quickTest.SetActive(false);
        }
        

        // The GDPR canvas is shown until a GdprAccepted key has been stored.
        if (!GamePlayerPrefs.HasKey("GdprAccepted"))
        {
            gameManagerSingleton.Instance.GdprCanvas.enabled = true;
        }
        // Without a PlayFab login no time is requested, so internetTime stays false and Update
        // keeps the reward button disabled with the offline text.
        if (gameManagerSingleton.Instance.playfabLoggedIn)
        {
            GetPlayFabTime();
            GetLastDate();
        }

        // Cached because DailyRewardIconSize scales this transform every frame the reward is
        // available.
        rewardButtonTransform = dailyRewardButton.transform;

    }
    /// <summary>
    /// Reads the stored last reward date, creating one if none exists, and derives both thresholds
    /// from it; for a lastDate of 10:00, targetTime is 10:00 the next day and overshootTime 10:00
    /// the day after.
    /// </summary>
    public void GetLastDate()
    {
        stringDate = GamePlayerPrefs.GetString("LastDailyRewardDate", "none");
        if (stringDate == "none")
        {
            // On a first play the stored date is now, so the first reward waits a full day;
            // otherwise it is set three days back, already past both thresholds.
            if (GamePlayerPrefs.GetInt("timesPlayed", 0) == 0)
            {
                stringDate = Convert.ToString(DateTime.Now);
                gameManagerSingleton.Instance.dailyRewardAvailable = false;
            }
            else
            {
                stringDate = Convert.ToString(DateTime.Now.AddDays(-3));
                gameManagerSingleton.Instance.dailyRewardAvailable = true;
            }
            // The string written here comes from Convert.ToString and is read back with
            // Convert.ToDateTime below, so both sides use the same culture conversion.
            GamePlayerPrefs.SetString("LastDailyRewardDate", stringDate);
        }
        lastDate = Convert.ToDateTime(stringDate);

        targetTime = lastDate.AddDays(1);
        overshootTime = targetTime.AddDays(1);
    }
    void NoUpdate()
    {
        ExitPress();
    }

    void GetPlayFabTime()
    {
        var request = new GetTimeRequest();
        // The result arrives asynchronously through one of the two callbacks, so internetTime and
        // timerSet only change once PlayFab answers.
        PlayFabClientAPI.GetTime(request, OnGetTimeSuccess, OnGetTimeFailure);
    }

    void OnGetTimeSuccess(GetTimeResult result)
    {
        playfabTime = result.Time;
        currentTime = playfabTime;
        internetTime = true;
        timerSet = true;
    }

    void OnGetTimeFailure(PlayFabError error)
    {
        internetTime = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Both a fetched server time and a login are needed; otherwise the button is disabled and
        // the timer reads OffLine.
        if (internetTime && gameManagerSingleton.Instance.playfabLoggedIn)
        {
            // While the rewards canvas is open the button is locked and the timer text cleared.
            if (gameManagerSingleton.Instance.dailyRewardsCanvas.isActiveAndEnabled)
            {
                if (dailyRewardButton.IsInteractable())
                {
                    dailyRewardButton.interactable = false;
                }
                dailyRewardTimer.text = string.Empty;
            }
            else
            {
                // An available reward enables the button and makes it pulse; otherwise the button
                // stays disabled and TimeCheck drives the countdown text.
                if (gameManagerSingleton.Instance.dailyRewardAvailable)
                {
                    if (!dailyRewardButton.IsInteractable())
                    {
                        dailyRewardButton.interactable = true;
                    }
                    DailyRewardIconSize();
                    dailyRewardTimer.text = string.Empty;
                }
                else
                {
                    if (dailyRewardButton.IsInteractable())
                    {
                        dailyRewardButton.interactable = false;
                    }
                    TimeCheck();
                }
            }
        }
        else
        {
            if (dailyRewardButton.IsInteractable())
            {
                dailyRewardButton.interactable = false;
            }
            dailyRewardTimer.text = "OffLine";
        }
    }

    /// <summary>
    /// Compares the last fetched server time with targetTime. Once reached, the reward becomes
    /// available, and past overshootTime DailyRewardReset runs first; before that, the gap becomes
    /// the millisecond counter. Since the first countdown frame clears timerSet, later calls only
    /// advance the counter until it runs out.
    /// </summary>
    public void TimeCheck()
    {

        if (timerSet)
        {
            if (currentTime >= targetTime)
            {
                if (currentTime >= overshootTime)
                {
                    gameManagerSingleton.Instance.DailyRewardReset();
                }
                gameManagerSingleton.Instance.dailyRewardAvailable = true;
                dailyRewardTimer.text = string.Empty;
            }
            else
            {
                _remainingTime = targetTime.Subtract(currentTime);
                tcounter = _remainingTime.TotalMilliseconds;
                countIsReady = true;
            }
        }

        if (countIsReady)
        {
            StartCountdown();
        }
    }

    /// <summary>
    /// Formats only the hours, minutes and seconds components, so whole days are dropped; 3,725,000
    /// ms gives 01:02:05.
    /// </summary>
    public string GetRemainingTime(double milliseconds)
    {
            TimeSpan t = TimeSpan.FromMilliseconds(milliseconds);
            Timeformat = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            return Timeformat;
    }

    void StartCountdown()
    {

        // Clearing timerSet stops TimeCheck from rebuilding tcounter from the unchanged
        // currentTime on each frame.
        timerSet = false;
        // deltaTime is in seconds and the counter in milliseconds, hence the factor of 1000.
        tcounter -= Time.deltaTime * 1000.0f;
        //update the GUI
        dailyRewardTimer.text = GetRemainingTime(tcounter);
        //when the countdown has finished set countIsReady to false
        if (tcounter <= 0)
        {
            countIsReady = false;
            // Refreshing both values lets the next successful fetch set timerSet again, so
            // TimeCheck can test whether targetTime has now been reached.
            GetPlayFabTime();
            GetLastDate();
        }
    }

    /// <summary>
    /// Compares the local clock with the stored date in minutes: from two minutes the reward is
    /// available, and from three DailyRewardReset is also called.
    /// </summary>
    public void dayCheck()
    {
        GetLastDate();
        lastDate = Convert.ToDateTime(stringDate);

        currentDate = DateTime.Now;
        difference = currentDate.Subtract(lastDate);

        if (difference.TotalMinutes >= 2)
        {
            if (difference.TotalMinutes >= 3)
            {
                gameManagerSingleton.Instance.DailyRewardReset();
            }
            gameManagerSingleton.Instance.dailyRewardAvailable = true;
            dailyRewardTimer.text = string.Empty;
        }
        else
        {
            // Counts down the two minutes to the reward.
            int hrExtra = 0;
            // With difference at 1 min 20 s, minExtra is 0 and secExtra 39, showing 00:00:39.
            int minExtra = 1 - difference.Minutes;
            int secExtra = 59 - difference.Seconds;
            dailyRewardTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hrExtra, minExtra, secExtra);
        }


    }

    public void DailyRewardIconSize()
    {
        // PingPong keeps the offset between 0 and 0.15, so the scale swings between 1.0 and 1.15,
        // taking 0.525 s each way.
        rewardButtonSize = 1.0f + Mathf.PingPong(Time.time / 3.5f, .15f);
        rewardButtonTransform.localScale = new Vector3(rewardButtonSize, rewardButtonSize, 1.0f);
    }

    public void DailyRewardClick()
    {
        gameManagerSingleton.Instance.DailyRewardsCanvasEnable();
    }

    public void CloudSaveClicked()
    {
        gameManagerSingleton.Instance.CloudSaveCanvasEnable();
    }

    /// <summary>
    /// Each level launcher fills the shared singleton settings before loading, so the new scene can
    /// read its track setup there; trackLevelID is set to the same scene index that is loaded.
    /// </summary>
    public void QuickTestPress()
    {
        gameManagerSingleton.Instance.gameLevel = true;
        gameManagerSingleton.Instance.gameMode = "FreeRide";
        gameManagerSingleton.Instance.twoWay = true;
        gameManagerSingleton.Instance.isRaining = false;
        gameManagerSingleton.Instance.isSnowing = false;
        gameManagerSingleton.Instance.trackCashMultiplier = 1.2f;
        gameManagerSingleton.Instance.trackName = "City Madness";
        gameManagerSingleton.Instance.tightTrack = false;
        gameManagerSingleton.Instance.trackLevelID = (int)GAMELEVELS.FreeRide;
        SceneManager.LoadScene((int)GAMELEVELS.FreeRide);
    }
    public void CountryThreeFR()
    {
        gameManagerSingleton.Instance.gameLevel = true;
        gameManagerSingleton.Instance.gameMode = "FreeRide";
        gameManagerSingleton.Instance.twoWay = false;
        gameManagerSingleton.Instance.isRaining = false;
        gameManagerSingleton.Instance.isSnowing = true;
        gameManagerSingleton.Instance.trackCashMultiplier = 1f;
        gameManagerSingleton.Instance.trackName = "Snow Plains";
        gameManagerSingleton.Instance.tightTrack = false;
        gameManagerSingleton.Instance.trackLevelID = 16;

        SceneManager.LoadScene(16);
    }
    public void CanyonTwoWayFR()
    {
        gameManagerSingleton.Instance.gameLevel = true;
        gameManagerSingleton.Instance.gameMode = "FreeRide";
        gameManagerSingleton.Instance.twoWay = true;
        gameManagerSingleton.Instance.isRaining = false;
        gameManagerSingleton.Instance.isSnowing = false;
        gameManagerSingleton.Instance.trackCashMultiplier = 1f;
        gameManagerSingleton.Instance.trackName = "Canyon Pass";
        gameManagerSingleton.Instance.tightTrack = true;
        gameManagerSingleton.Instance.trackLevelID = 17;
        SceneManager.LoadScene(17);
    }
    void DeliveryMissionLoad()
    {
        gameManagerSingleton.Instance.gameLevel = true;
        gameManagerSingleton.Instance.gameMode = "Mission";
        gameManagerSingleton.Instance.missionType = "Delivery";
        gameManagerSingleton.Instance.missionMotorcycle = true;                                                                      
        gameManagerSingleton.Instance.twoWay = false;
        gameManagerSingleton.Instance.isRaining = false;
        gameManagerSingleton.Instance.isSnowing = true;
        gameManagerSingleton.Instance.trackCashMultiplier = 1f;
        gameManagerSingleton.Instance.trackName = "Country Plains";
        gameManagerSingleton.Instance.tightTrack = false;
        gameManagerSingleton.Instance.trackLevelID = (int)GAMELEVELS.Mission;
        SceneManager.LoadScene((int)GAMELEVELS.Mission);
    }
    public void ExitPress()
    {
        // The quit canvas is only shown and hidden, never destroyed; NoPress hides it again.
        quitMenu.enabled = true;
    }

    public void NoPress()
    {

        quitMenu.enabled = false;
    }

    public void Options()
    {
        gameManagerSingleton.Instance.OptionsScreenEnable();
    }
    public void Credits()
    {
        gameManagerSingleton.Instance.CreditsScreenEnable();
    }

    public void DayRun()
    {
        // Scenes loaded by name go through WaitAndLoad so the fade completes before the switch.
        StartCoroutine(WaitAndLoad("ShowRoom"));
    }
    public void CustomizeAvatar()
    {
        StartCoroutine(WaitAndLoad("AvatarConfiguration"));

    }
    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Needs an object named FPSandFadeContainer with a fadeScript in the current scene; the time
    /// returned by BeginFade(1) is waited out before the named scene loads.
    /// </summary>
    IEnumerator WaitAndLoad(string level)
    {
        //keep this in here for each game over screen that uses fade
        float fadeTime = GameObject.Find("FPSandFadeContainer").GetComponent<fadeScript>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(level);
    }
}
