using UnityEngine;

/// <summary>
/// Fades the screen to black and back with a full-screen overlay. BeginFade(1) fades out,
/// BeginFade(-1) fades in; each new level fades in by itself.
/// </summary>
public class fadeScript : MonoBehaviour {

	public Texture2D fadeOutTexture;	// the overlay drawn over the screen
	public float fadeSpeed = 0.8f;		// alpha per second
	[HideInInspector]public float alpha = 0f;
	protected int fadeDir = -1;

	protected virtual void Update () {
		alpha = Mathf.Clamp01 (alpha + fadeDir * fadeSpeed * Time.deltaTime);
	}

	void OnGUI () {
		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = -1000;
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeOutTexture);
	}

	/// <summary>
	/// Returns how long the fade takes, so callers can wait for it before loading a level.
	/// </summary>
	public float BeginFade (int direction) {
		fadeDir = direction;
		return 1f / fadeSpeed;
	}

	void OnLevelWasLoaded (int level) {
		BeginFade (-1);
	}
}
