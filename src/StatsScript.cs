/*
 * Shows the name, odometer, remaining break-in distance and four stat bars for the bike that is
 * the first child of the object named "motoSpawner". Start caches that bike and the min/max range
 * of each stat from static fields on gameManagerSingleton. Update then reads the bike's current
 * values every frame and turns each one into an Image fill amount. In the "ShowRoom" scene the
 * bike is looked up again each frame, so the panel follows a swapped bike. Distances are kept in
 * km and multiplied by 0.621371 whenever the unit label is not "Km/h".
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsScript : MonoBehaviour
{
    public Text                 nameAndModel;
    public Image                accelerationImage;
    /// <summary>
    /// The public stat floats are overwritten from the bike on every Update, so values set in the
    /// Inspector do not last past the first frame.
    /// </summary>
    public float                acceleration;
    public Image                accelerationFinalImage;
    public float                accelerationFinal;
    /// <summary>
    /// Filled in Start; each bar fills to (value - min) / (max - min), and the base and Final bars
    /// of a stat share one range so they can be compared directly.
    /// </summary>
    float                       minAcceleration;
    float                       maxAcceleration;
    [Space]
    public Image                topSpeedImage;
    public float                topSpeed;
    public Image                topSpeedFinalImage;
    public float                topSpeedFinal;
    float                       minTopSpeed;
    float                       maxTopSpeed;
    [Space]
    public Image                handlingImage;
    public float                sensitivity;
    public Image                handlingFinalImage;
    public float                sensitivityFinal;
    float                       minSensitivity;
    float                       maxSensitivity;
    [Space]
    public Image                breakingImage;
    public float                brakePower;
    public Image                breakingFinalImage;
    public float                brakePowerFinal;
    float                       minBrakePower;
    float                       maxBrakePower;
    [Space]
    public Text                 odometerValue;
    /// <summary>
    /// Shown while break-in distance remains, or whenever the bike is not owned; runInValue holds
    /// that distance as text.
    /// </summary>
    public GameObject           runIn;
    public Text                 runInValue;

    GameObject                  moto;
    motoStatsScript             MotoStatsScript;

    void Start()
    {
        // Start runs once, so outside the showroom the bike cached here stays the one displayed.
        moto = GameObject.Find("motoSpawner");
        MotoStatsScript = moto.transform.GetChild(0).GetComponent<motoStatsScript>();

        minAcceleration = gameManagerSingleton.motoMinAcc;
        maxAcceleration = gameManagerSingleton.motoMaxAcc;

        minTopSpeed = gameManagerSingleton.motoMinSpd;
        maxTopSpeed = gameManagerSingleton.motoMaxSpd;

        minSensitivity = gameManagerSingleton.motoMinSen;
        maxSensitivity = gameManagerSingleton.motoMaxSen;

        minBrakePower = gameManagerSingleton.motoMinBrk;
        maxBrakePower = gameManagerSingleton.motoMaxBrk;
    }

    void Update()
    {
        if(Application.loadedLevelName == "ShowRoom")
        {
        // Re-fetched every frame so a bike swapped under the spawner is picked up.
        MotoStatsScript = moto.transform.GetChild(0).GetComponent<motoStatsScript>();
        }

        if(nameAndModel != null)
        {
            nameAndModel.text =  MotoStatsScript.motoCompany + " " + MotoStatsScript.motoName;
        }

        if(odometerValue != null)
        {
            // The test is on the label text, so any text other than "Km/h" takes the miles branch.
            if(gameManagerSingleton.Instance.measuringUnitsText.text == "Km/h")
            {
                // "00000.0" pads to five whole digits with one decimal: 42.3 km shows "00042.3",
                // and in miles 100 km shows "00062.1".
                odometerValue.text = MotoStatsScript.kmRiden.ToString("00000.0");
            }
            else odometerValue.text = (MotoStatsScript.kmRiden * 0.621371f).ToString("00000.0");
        }

        if(runInValue != null)
        {
            if(MotoStatsScript.motoOwned)
            {
                // Break-in covers the first 15 km; at 15 or more the runIn object is hidden. For
                // example, kmRiden 4.2 shows "10.8", or 10.8 * 0.621371 = 6.71 as "06.7" in miles.
                if(MotoStatsScript.kmRiden < 15)
                {
                    // Checking activeSelf first means SetActive is called only when the state
                    // changes, not every frame.
                    if(runIn.activeSelf == false)
                    {
                        runIn.SetActive(true);
                    }

                    if(gameManagerSingleton.Instance.measuringUnitsText.text == "Km/h")
                    {
                        runInValue.text = (15 - MotoStatsScript.kmRiden).ToString("00.0");
                    }
                    else runInValue.text = ((15 - MotoStatsScript.kmRiden) * 0.621371f).ToString("00.0");
                }
                    else if(runIn.activeSelf == true)
                    {
                        runIn.SetActive(false);
                    }
            }
            else
            {
                // A bike not owned always shows the full break-in: "15.0", or "09.3" in miles.
                if(runIn.activeSelf == false)
                    {
                        runIn.SetActive(true);
                    }

                    runInValue.text = gameManagerSingleton.Instance.measuringUnitsText.text == "Km/h" ? "15.0" : (15 * 0.621371f).ToString("00.0");
            }
        }

        // Base values feed the plain bars and final values feed the Final bars.
        acceleration = MotoStatsScript.motoAcceleration;
        topSpeed = MotoStatsScript.motoTopSpeed;
        sensitivity = MotoStatsScript.motoSensitivity;
        brakePower = MotoStatsScript.motoBrakePower;
        
        accelerationFinal = MotoStatsScript.motoFinalAcceleration;
        topSpeedFinal = MotoStatsScript.motoFinalTopSpeed;
        sensitivityFinal = MotoStatsScript.motoFinalSensitivity;
        brakePowerFinal = MotoStatsScript.motoFinalBrakePower;

        // With a range of 2 to 10, a value of 6 fills (6 - 2) / (10 - 2) = 0.5 of the bar.
        accelerationImage.fillAmount = (acceleration - minAcceleration) / (maxAcceleration - minAcceleration);
        topSpeedImage.fillAmount = (topSpeed - minTopSpeed) / (maxTopSpeed - minTopSpeed);
        // The breaking bar shows brakePower and the handling bar shows sensitivity.
        breakingImage.fillAmount = (brakePower - minBrakePower) / (maxBrakePower - minBrakePower);
        handlingImage.fillAmount = (sensitivity - minSensitivity) / (maxSensitivity - minSensitivity);
        
        accelerationFinalImage.fillAmount = (accelerationFinal - minAcceleration) / (maxAcceleration - minAcceleration);
        topSpeedFinalImage.fillAmount = (topSpeedFinal - minTopSpeed) / (maxTopSpeed - minTopSpeed);
        breakingFinalImage.fillAmount = (brakePowerFinal - minBrakePower) / (maxBrakePower - minBrakePower);
        handlingFinalImage.fillAmount = (sensitivityFinal - minSensitivity) / (maxSensitivity - minSensitivity);
    }
}
