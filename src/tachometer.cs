/*
 * In a game level, each frame reads revs from the MotorycleInputScript on
 * "MotorcycleControlPrefab". It drives either a needle (0 to 250 degrees about local Y at maxRevs)
 * or a fill image. The shown value is the mean of the current revs and the previous shown value,
 * which is then stored: starting from 600, a reading of 3000 shows 1800, then 2400.
 */
using UnityEngine;

public class tachometer : MonoBehaviour
{
    public float maxRevs, currentRevs, previousRevs;

    public GameObject motoControl;

    public MotorycleInputScript motorcycleInputScript;

    bool gotScript;

    public Transform speedo;

    private float maxRotation = 250f;

    public bool analog = true;

	public UnityEngine.UI.Image digitalTachometer;

	void Start()
    {
        if(gameManagerSingleton.Instance.gameLevel)
        {
            gotScript = true;

            motoControl = GameObject.Find("MotorcycleControlPrefab");
            motorcycleInputScript = motoControl.GetComponent<MotorycleInputScript>();
            // maxRevs comes from the motoStatsScript at a fixed child path under the control
            // prefab; changing that hierarchy breaks this lookup.
            maxRevs = motoControl.transform.GetChild(0).transform.GetChild(0).transform.GetChild(2).gameObject.transform.GetChild(0).GetComponent<motoStatsScript>().motoMaxRevs;

            previousRevs = motorcycleInputScript.currentRevs;
            // A zero starting value is replaced with 600 as the first smoothing base.
            if(previousRevs == 0)
            previousRevs = 600;
        }
    }

    void Update()
    {
        if(gotScript)
        {
            currentRevs = motorcycleInputScript.currentRevs;

            if(analog)
            {
                speedo.localRotation = Quaternion.Euler(0f, ((currentRevs + previousRevs) / 2 / maxRevs) * maxRotation, 0f);
            }
            else
            {
                digitalTachometer.fillAmount = (currentRevs + previousRevs) / 2 / maxRevs;
            }

            previousRevs = (currentRevs + previousRevs) / 2;
        }
    }
}
