using UnityEngine;

/// <summary>
/// Rolls the credits up the credits canvas while it is shown.
/// </summary>
public class creditsScript : MonoBehaviour {

	public Transform credits;		// the rolling text
	public float rollSpeed = 60f;	// units per second
	public float rollLength = 2000f;	// how far the credits roll before they start again
	private Vector3 startPosition;
	private bool rolling;

	void Awake () {
		startPosition = credits.localPosition;
	}

	void Update () {
		if (!rolling) {
			return;
		}
		credits.localPosition += Vector3.up * rollSpeed * Time.unscaledDeltaTime;
		if (credits.localPosition.y - startPosition.y > rollLength) {
			credits.localPosition = startPosition;
		}
	}

	public void StartPresentation () {
		credits.localPosition = startPosition;
		rolling = true;
	}

	public void StopPresentation () {
		rolling = false;
		credits.localPosition = startPosition;
	}
}
