using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GarageScript : MonoBehaviour {
	public int selectedMotorcycle;	//reference for the MAX MOTORCYCLE prefab
	public GameObject motospawner;
	string selectedMotorcycleKey="SelectedMotorcycle";

	void Start(){
		motospawner=GameObject.Find("motoSpawner");

		// Falls back to the first motorcycle when no selection has been saved.
		selectedMotorcycle=GamePlayerPrefs.GetInt(selectedMotorcycleKey, 0);

		ChangeMotorcycleID(selectedMotorcycle);
	}

	public void ShowHints(){
		gameManagerSingleton.Instance.HintsCanvasEnable();
	}

	/// <summary>
	/// Wraps the index around the list: with 5 motorcycles, 5 becomes 0 and -1 becomes 4. Any value
	/// past the end goes to 0, and any negative value goes to the last index.
	/// </summary>
	private void ChangeMotorcycleID(int newSelectedMotorcycle){
		/* Ensures Motorcycle ID is within bounds */
		if (newSelectedMotorcycle>gameManagerSingleton.Instance.motorcycleList.Length-1){
			newSelectedMotorcycle=0;
		} else if (newSelectedMotorcycle<0){
			newSelectedMotorcycle=gameManagerSingleton.Instance.motorcycleList.Length-1;
		}
		selectedMotorcycle=newSelectedMotorcycle;
	}

	public void BuyThisMotorcycle(){
		/* Get the value of the Motorcycle and pass it to the pop-up menu for the user to
		 * confirm that it is okay to spend this much money. */
		motoStatsScript MotoStatsScript = motospawner.transform.GetChild(0).GetComponent<motoStatsScript>();
		string buyText = gameManagerSingleton.Instance.CurrencyToString(MotoStatsScript.motoPrice);
		// The action is named by a string, so it must match whatever the confirm screen dispatches
		// to.
		gameManagerSingleton.Instance.DualConfirmScreenEnable("Do you want to buy this motorcycle for "+buyText+"?","ConfirmBuyMotorcycle");
	}

	public void SellThisMotorcycle(){
		/* Sell the current Motorcycle at its designated price */
		motospawner.SendMessage("SellMotorcycle");
	}

	public void NextMotorcycle(){
		/* Sends information to motorcycle spawner to display the Next Motorcycle available */
		ChangeMotorcycleID(selectedMotorcycle+1);

		/* Save the selected Motorcycle as Player Preferences, but don't yet save it to the disk.
		 * Save when submitting to store in-game once purchased. */
		GamePlayerPrefs.SetInt(selectedMotorcycleKey, selectedMotorcycle);


		/* Change the Motorcycle Model. */
		motospawner.SendMessage("ChangeMotorcycle");
	}

	public void PreviousMotorcycle(){
		/* Sends information to motorcycle spawner to display the Previous Motorcycle available */;
		ChangeMotorcycleID(selectedMotorcycle-1);

		/* Save the selected Motorcycle as Player Preferences, but don't yet save it to the disk.
		 * Save when submitting to store in-game once purchased. */
		GamePlayerPrefs.SetInt(selectedMotorcycleKey, selectedMotorcycle);

		/* Change the Motorcycle Model. */
		motospawner.SendMessage("ChangeMotorcycle");
	}

	public void SelectMotorcycle(){
		StartCoroutine(DelayedOwnershipCheck ());
	}

	IEnumerator DelayedOwnershipCheck(){
		// Waits 0.1 s before reading the spawner's first child, so ownership is checked on the
		// model shown at that point.
		yield return new WaitForSeconds(0.1f);
		motoStatsScript MotoStatsScript = motospawner.transform.GetChild(0).GetComponent<motoStatsScript>();
		// Only an owned motorcycle is written to disk and leads to track selection. Otherwise the
		// purchase confirmation opens instead.
		if (MotoStatsScript.motoOwned){
			GamePlayerPrefs.SetInt(selectedMotorcycleKey, selectedMotorcycle);
			GamePlayerPrefs.Save();
			gameManagerSingleton.Instance.OpenTrackSelection();
		} else {
			BuyThisMotorcycle();
		}
	}
	public void Paintshop(){
		GamePlayerPrefs.SetInt(selectedMotorcycleKey, selectedMotorcycle);
		StartCoroutine(WaitAndLoad (5));
	}

	public void Tune(){
		GamePlayerPrefs.SetInt(selectedMotorcycleKey, selectedMotorcycle);
		// ShowRoom reads this flag later to decide whether to reapply parts before leaving.
		gameManagerSingleton.Instance.garageTuning=true;
		StartCoroutine(WaitAndLoad (1));
	}

	public void Customize(){
		GamePlayerPrefs.SetInt(selectedMotorcycleKey, selectedMotorcycle);
		gameManagerSingleton.Instance.garageTuning=false;
		StartCoroutine(WaitAndLoad (1));
	}
		
	public void ShowRoom(){
		if (gameManagerSingleton.Instance.garageTuning){
			StartCoroutine(WaitAndLoad (2));
		} else {
			// Looks the spawner up by name again instead of using the cached field.
			GameObject selectedMotorcycleModel=GameObject.Find("motoSpawner").transform.GetChild(0).transform.gameObject;

			/* Applying the saved customization to the car immediately on-screen so that it is visually apparent
			 * when the user has loaded the customization, instead of when the user navigates out of the garage. */
			if (selectedMotorcycleModel.GetComponent<motoStatsScript>().owned){
				selectedMotorcycleModel.SendMessage("PartChanger");
			}
			StartCoroutine(WaitAndLoad (2));
		}
	}

	/// <summary>
	/// BeginFade returns the fade length, so the scene loads that long plus half a second after the
	/// fade starts.
	/// </summary>
	IEnumerator WaitAndLoad(int level){
		float fadeTime = GameObject.Find ("FPSandFadeContainer").GetComponent<fadeScript> ().BeginFade (1);
		yield return new WaitForSeconds (fadeTime+0.5f);	//wait for half a second after screen is black
		SceneManager.LoadScene (level);
	}
}
