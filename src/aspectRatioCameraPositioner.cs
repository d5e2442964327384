/*
 * On wake, snaps the camera to its first child's pose on screens narrower than 16:10 and sets
 * positionChanged.
 */
using UnityEngine;

public class aspectRatioCameraPositioner : MonoBehaviour {

	private Transform originalCameraTransform;
	private Transform alternativePositionTransform;
	public bool positionChanged=false;

	// Use this for initialization
	void Awake () {
		originalCameraTransform=transform;
		alternativePositionTransform=transform.GetChild(0);

		// The float cast avoids integer division; 1024x768 gives 1.33, so the pose switches.
		if ((float)Screen.width/Screen.height<1.6f) {
			originalCameraTransform.position=alternativePositionTransform.position;
			originalCameraTransform.rotation=alternativePositionTransform.rotation;
			
			positionChanged=true;
		} 


	}

}
