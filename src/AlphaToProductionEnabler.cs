/*
 * At startup, when the "VU" preference exists, rewards the saved total distance, then erases all
 * preferences.
 */
using UnityEngine;

public class AlphaToProductionEnabler : MonoBehaviour {

	void Start () {
		if (PlayerPrefs.HasKey ("VU"))
		{
			gameManagerSingleton.Instance.AlphaTestersRewarder (PlayerPrefs.GetFloat ("TotalDistance"));
			// Deleting "VU" too means later starts skip this reward unless it is saved again.
			PlayerPrefs.DeleteAll ();
		}
	}
}
