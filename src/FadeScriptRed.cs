using UnityEngine;

/// <summary>
/// The red fade after a crash: enabled for the fade out, it fades the next level in and then
/// switches itself off again.
/// </summary>
public class FadeScriptRed : MonoBehaviour {

	public Texture2D fadeOutTexture;	// the red overlay
	public float fadeSpeed = 0.8f;
	[HideInInspector]public float alpha = 0f;
	private int fadeDir = -1;

	void Update () {
		alpha = Mathf.Clamp01 (alpha + fadeDir * fadeSpeed * Time.deltaTime);
		if (fadeDir < 0 && alpha == 0f) {
			enabled = false;
		}
	}

	void OnGUI () {
		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = -1001;
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeOutTexture);
	}

	public float BeginFade (int direction) {
		fadeDir = direction;
		return 1f / fadeSpeed;
	}

	void OnLevelWasLoaded (int level) {
		BeginFade (-1);
	}
}
