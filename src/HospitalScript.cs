/*
 * Drives the hospital screen's buttons and its exits. Child buttons and their labels are greyed
 * out or restored by GameObject name. Each exit restores time scale and audio, fades the screen,
 * then loads a scene by build index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class HospitalScript : MonoBehaviour {
	public Button[] hospitalButtons;
	public Text[] hospitalButtonsText;
	public Color hospitalButtonsOriginalColor;
	public Color hospitalButtonsDisabledColor;

	public bool buttonsDisabled=false;

	void Awake () {
		// Both arrays come from this object and its children, and each loop below picks entries by
		// GameObject name rather than by pairing indices.
		hospitalButtons=this.transform.GetComponentsInChildren<Button> ();
		hospitalButtonsText=this.transform.GetComponentsInChildren<Text> ();

		// In the scene named Hospital the buttons start disabled and stay so until
		// EnableHospitalButtons is called.
		if (Application.loadedLevelName=="Hospital"){
			DisableHospitalButtons ();
		}
	}

	void Start () {
	
	}

	public void DisableHospitalButtons(){
		foreach (Button b in hospitalButtons) {
			b.interactable=false;
		}
		foreach (Text bt in hospitalButtonsText) {
			// Labels named Title keep their colour in every state.
			if (bt.gameObject.name!="Title"){
				bt.color=hospitalButtonsDisabledColor;
			}
		}

		buttonsDisabled = true;
	}

	public void EnableHospitalButtons(){
		foreach (Button b in hospitalButtons) {
			// The empty and share buttons stay off here; the share button is turned on only
			// through EnableShareButton.
			if (b.gameObject.name!="Empty Button" && b.gameObject.name!="Share Button") {
				b.interactable=true;
			}
		}
		foreach (Text bt in hospitalButtonsText) {
			if (bt.gameObject.name!="Title" && bt.gameObject.name!="Share Button Text") {
				bt.color=hospitalButtonsOriginalColor;
			}
		}

		buttonsDisabled = false;
	}

	public void EnableShareButton(){
		foreach (Button b in hospitalButtons) {
			if (b.gameObject.name=="Share Button"){
				b.interactable=true;
			}
		}
		foreach (Text bt in hospitalButtonsText) {
			if (bt.gameObject.name=="Share Button Text") {
				bt.color=hospitalButtonsOriginalColor;
			}
		}
	}

	public void restartLevel(){
		// Time and audio may have been paused earlier, so both are restored before the next scene
		// loads.
		Time.timeScale=1.0f;

		AudioListener.pause = false;

		gameManagerSingleton.Instance.gameLevel = true;

		// Only the two thunderstorm track names turn rain on; any other name turns it off.
		if (gameManagerSingleton.Instance.trackName=="Thunderstorm" ||
			gameManagerSingleton.Instance.trackName=="Thunderstorm two way"){
			gameManagerSingleton.Instance.isRaining=true;
		} else {
			gameManagerSingleton.Instance.isRaining=false;
		}

		StartCoroutine (WaitAndLoad(gameManagerSingleton.Instance.trackLevelID));	//load the appropriate track level game
	}

	IEnumerator WaitAndLoad(int level){
		float fadeTime = GameObject.Find ("FPSandFadeContainer").GetComponent<fadeScript> ().BeginFade (1);
		// The load starts as soon as the fade reports it is done.
		yield return new WaitForSeconds (fadeTime);
		SceneManager.LoadScene(level);
	}

	public void MainMenu(){
		Time.timeScale=1.0f;

		AudioListener.pause = false;

		StartCoroutine (WaitAndLoad(0));
	}

	public void Showroom(){
		// Recording is stopped only where it is supported and is either paused or running.
		if (Everyplay.IsRecordingSupported()){
			if (Everyplay.IsPaused () || Everyplay.IsRecording ()){
				Everyplay.StopRecording ();	//stop recording if paused or recording
			}
		}

		Time.timeScale=1.0f;

		AudioListener.pause = false;

		StartCoroutine (WaitAndLoad(2));
	}
}
