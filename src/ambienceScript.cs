using UnityEngine;

public class ambienceScript : MonoBehaviour
{
    Light sun;
    public Material nightSky;
    public string timeOfDay;
    Light motorcyclelight;
    private string timeOfDayKey = "TimeOfDay";
    // Start is called before the first frame update
    void Start()
    {  
      // Defaults to day when no TimeOfDay preference is stored; only "night" changes the scene.
      timeOfDay = GamePlayerPrefs.GetString(timeOfDayKey,"day");
        if (timeOfDay == "night")
        {
            // The headlight must be child 6 of MotorcycleControlPrefab.
            motorcyclelight = GameObject.Find("MotorcycleControlPrefab").transform.GetChild(6).GetComponent<Light>();
            motorcyclelight.enabled = true;
            sun = this.GetComponent<Light>();
            sun.enabled = false;
            RenderSettings.skybox = nightSky;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
