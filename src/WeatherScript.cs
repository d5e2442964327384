using UnityEngine;

/// <summary>
/// Thunder in the rain: flashes the sun light (this object's parent) now and then. The tunnel
/// code switches thunder off inside tunnels and fades back to initialIntensity outside.
/// </summary>
public class WeatherScript : MonoBehaviour {

	[HideInInspector]public bool thunderActive = true;
	[HideInInspector]public float initialIntensity;	// the rain light's intensity between flashes
	public float flashIntensity = 2.5f;
	public float flashLength = 0.2f;
	public float minFlashGap = 6f;
	public float maxFlashGap = 18f;
	private Light sun;
	private float nextFlash;
	private float flashEnd;

	void Awake () {
		sun = transform.parent.GetComponent<Light> ();
		initialIntensity = sun.intensity;
		nextFlash = Time.time + Random.Range (minFlashGap, maxFlashGap);
	}

	void Update () {
		if (flashEnd > 0f && Time.time >= flashEnd) {
			sun.intensity = initialIntensity;
			flashEnd = 0f;
		}
		if (!thunderActive || !gameManagerSingleton.Instance.isRaining || Time.time < nextFlash) {
			return;
		}
		sun.intensity = flashIntensity;
		flashEnd = Time.time + flashLength;
		nextFlash = Time.time + Random.Range (minFlashGap, maxFlashGap);
	}
}
