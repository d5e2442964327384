/*
 * Takes a screenshot on request: TakeHiResShot raises a flag, LateUpdate starts the capture
 * coroutine while the flag is set, and the coroutine clears it once the image is saved.
 */
using UnityEngine;
using System.Collections;

public class HiResScreenShots : MonoBehaviour {
	public string Screen_Shot_File_Name;
	public int resWidth = 3840; 
	public int resHeight = 2160;
	public int imageSizeMultiplier = 2;

	public GameObject gGUI;
	public GameObject gWaterMark;

	private bool takeHiResShot = false;

	/// <summary>
	/// Builds a timestamped PNG path under the persistent data folder, so 1920 by 1080 gives a name
	/// starting screen_1920x1080_.
	/// </summary>
	public static string ScreenShotName(int width, int height) {
		return string.Format("{0}/screen_{1}x{2}_{3}.png", 
		                     Application.persistentDataPath, width, height, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	public static string ScreenShotName2(string width, string height) {
		return string.Format("{0}/screen_{1}x{2}_{3}.png", 
		                     Application.dataPath, width, height, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	void Start(){
		gGUI = GameObject.FindGameObjectWithTag ("GUI");
		gWaterMark = GameObject.FindGameObjectWithTag ("WaterMark");
	}

	public void TakeHiResShot() {
		takeHiResShot = true;
	}

	void LateUpdate() {
		if (takeHiResShot) {
			StartCoroutine(ScreenCapture());
		}
	}

	IEnumerator ScreenCapture() {
		Screen_Shot_File_Name = "../cafescreenshots/" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
		// Waits until the frame has finished rendering so the capture holds a complete image.
		yield return new WaitForEndOfFrame ();
		// The multiplier scales the saved image past screen resolution, so 2 doubles each side.
		Application.CaptureScreenshot (Screen_Shot_File_Name, imageSizeMultiplier);
		if (GetComponent<AudioSource> () != null) {
			GetComponent<AudioSource> ().Play ();
		}
		takeHiResShot = false;
		// In a game level, time is frozen once the capture is done.
		if(gameManagerSingleton.Instance.gameLevel){
			Time.timeScale=0f;
		} 
	}
}
