using UnityEngine;

/// <summary>
/// Track selection over the showroom: first a game mode is chosen, then the mode's tracks slide
/// in. Locked tracks are bought here.
/// </summary>
public class trackSelect : MonoBehaviour {

	public Transform modePanel;		// the sliding panel with the mode's tracks
	public Vector3 modeOn;			// panel position while a mode's tracks show
	public Vector3 modeOff;			// panel position while a mode is being chosen
	[HideInInspector]public Vector3 modeTarget;
	[HideInInspector]public bool modeSelected;
	public float slideSpeed = 10f;

	void OnEnable () {
		modeSelected = false;
		modeTarget = modeOff;
	}

	void Update () {
		modePanel.localPosition = Vector3.Lerp (modePanel.localPosition, modeTarget, Time.deltaTime * slideSpeed);
	}

	public void ModeSelect () {
		modeSelected = !modeSelected;
		modeTarget = modeSelected ? modeOn : modeOff;
	}

	public void BuyDesertTrack () {
		BuyTrack ("DesertTrackOwned", gameManagerSingleton.Instance.trackCostDesert);
	}

	public void BuyCityTrack () {
		BuyTrack ("CityTrackOwned", gameManagerSingleton.Instance.trackCostCity);
	}

	public void BuyRainyTrack () {
		BuyTrack ("RainyTrackOwned", gameManagerSingleton.Instance.trackCostRainy);
	}

	/// <summary>
	/// Short of cash only the difference is quoted, as with the other purchases.
	/// </summary>
	void BuyTrack (string ownedKey, int price) {
		if (gameManagerSingleton.Instance.CurrencyTake (price)) {
			GamePlayerPrefs.SetInt (ownedKey, 1);
		} else {
			string priceString = gameManagerSingleton.Instance.CurrencyToString (price - gameManagerSingleton.currency);
			gameManagerSingleton.Instance.DualConfirmScreenEnable ("You need an extra " + priceString + " to unlock this track. \n \n Do you want to buy some cash now?", "currencyScreenEnable");
		}
	}
}
