/*
 * Makes the camera drift by adding sine offsets, at full speed on y and half speed on x, to its
 * stored local position every physics step.
 */
using UnityEngine;

public class cameraHover : MonoBehaviour {

private Transform cameraTransform;
public Vector3 cameraPos;
public float speed = 1;
public float variance = 0.0003f;

void Start () {
	cameraTransform = transform;
	cameraPos = cameraTransform.localPosition;

}

void FixedUpdate () {

cameraPos.y += (Mathf.Sin (Time.realtimeSinceStartup*speed) * variance);
cameraPos.x += (Mathf.Sin (Time.realtimeSinceStartup*speed/2) * variance);
cameraTransform.localPosition = cameraPos;

}
}
