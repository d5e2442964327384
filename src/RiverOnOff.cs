/*
 * Sets the game manager's hasRiver flag while this object exists and clears it when the object is
 * destroyed.
 */
using UnityEngine;

public class RiverOnOff : MonoBehaviour
{
    void Awake()
    {
        gameManagerSingleton.Instance.hasRiver = true;
    }
    private void OnDestroy() {
        gameManagerSingleton.Instance.hasRiver = false;
    }
}
