using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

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

	// Mode buttons: the mode whose tracks slide in (Endless or TimeTrial)
	public void ChooseMode (string mode) {
		gameManagerSingleton.Instance.gameMode = mode;
		ModeSelect ();
	}

	// Track buttons: Country and Canyon are free, Desert, City and Rainy are bought once
	public void StartTrack (string track) {
		gameManagerSingleton gm = gameManagerSingleton.Instance;
		if (OwnedKey (track) != null && !GamePlayerPrefs.HasKey (OwnedKey (track))) {
			UnlockTrack (track);
			return;
		}
		gm.gameLevel = true;
		gm.isRaining = track == "Rainy";
		gm.isSnowing = track == "Country";
		gm.twoWay = track == "Canyon";
		gm.tightTrack = track == "Canyon";
		gm.trackCashMultiplier = track == "City" ? 1.2f : 1f;
		switch (track) {
			case "Country": gm.trackName = "Snow Plains"; gm.trackLevelID = 16; break;
			case "Canyon": gm.trackName = "Canyon Pass"; gm.trackLevelID = 17; break;
			case "Desert": gm.trackName = "Desert"; gm.trackLevelID = (int)GAMELEVELS.Desert; break;
			case "City": gm.trackName = "City Madness"; gm.trackLevelID = (int)GAMELEVELS.City; break;
			default: gm.trackName = "Thunderstorm"; gm.trackLevelID = (int)GAMELEVELS.Rainy; break;
		}
		StartCoroutine (WaitAndLoad (gm.trackLevelID));
	}

	public void UnlockTrack (string track) {
		int price = track == "Desert" ? gameManagerSingleton.Instance.trackCostDesert : track == "City" ? gameManagerSingleton.Instance.trackCostCity : gameManagerSingleton.Instance.trackCostRainy;
		gameManagerSingleton.Instance.DualConfirmScreenEnable ("Do you want to unlock this track for " + gameManagerSingleton.Instance.CurrencyToString (price) + "?", "ConfirmUnlock" + track + "Track");
	}

	static string OwnedKey (string track) {
		return track == "Desert" || track == "City" || track == "Rainy" ? track + "TrackOwned" : null;
	}

	IEnumerator WaitAndLoad (int level) {
		float fadeTime = GameObject.Find ("FPSandFadeContainer").GetComponent<fadeScript> ().BeginFade (1);
		yield return new WaitForSeconds (fadeTime);
		SceneManager.LoadScene (level);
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
