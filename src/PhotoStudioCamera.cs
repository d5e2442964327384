using UnityEngine;

/// <summary>
/// The photo studio's main camera; its settings panel closes when the camera is moved.
/// </summary>
public class PhotoStudioCamera : MonoBehaviour {

	public GameObject settingsPanel;

	public void SettingsClose () {
		settingsPanel.SetActive (false);
	}
}
