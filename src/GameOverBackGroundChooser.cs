/*
 * Picks the game-over backdrop: the hospital after Endless or FreeRide runs unless the cafe flag
 * is set, and otherwise the cafe, titled for the mode.
 */
using UnityEngine;

public class GameOverBackGroundChooser : MonoBehaviour
{

    public GameObject hospital;
    public GameObject cityCafe;
    public UnityEngine.UI.Text roomTitle;

    void Awake()
    {
        if (((gameManagerSingleton.Instance.gameMode == "Endless") || (gameManagerSingleton.Instance.gameMode == "FreeRide")) && !gameManagerSingleton.Instance.loadCafeInsteadOfHospital)
        {
            hospital.SetActive(true);
            cityCafe.SetActive(false);
            roomTitle.text = "Hospital";
        }
        else
        {
            hospital.SetActive(false);
            cityCafe.SetActive(true);
            if (gameManagerSingleton.Instance.gameMode == "TimeTrial")
            {
                roomTitle.text = "Time Trial";
            }
            else
            {
                roomTitle.text = "Park Cafe";
            }
            // Clearing the flag makes a cafe request apply to only one game-over screen.
            gameManagerSingleton.Instance.loadCafeInsteadOfHospital = false;
        }
    }
}
