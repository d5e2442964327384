using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class baseMenuScript : MonoBehaviour {

//if the garage or home button is selected

public void MainMenu()
{

//stop the recording

	if (Everyplay.IsRecordingSupported()) {

		// Recording is stopped even while paused, so a paused session is not left open when the
		// menu loads.
		if (Everyplay.IsPaused() || Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
		}

	}

	//return to the main menu
	gameManagerSingleton.Instance.MainMenu();

}
//select the photo studio from the skate menu
public void PhotoStudio()
{
	StartCoroutine(WaitAndLoad("PhotoStudio"));
}

/// <summary>
/// The scene loads only after the fade, and fadeTime is the delay BeginFade returns.
/// </summary>
IEnumerator WaitAndLoad(string level)
{

	//fade out the UI
	float fadeTime = GameObject.Find("FPSandFadeContainer").GetComponent<fadeScript>().BeginFade(1);
	yield return new WaitForSeconds(fadeTime);

	SceneManager.LoadScene(level); //load the level

}
}
