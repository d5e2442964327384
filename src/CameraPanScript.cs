/*
 * Drifts the camera each frame at set per-axis speeds, can bob it on y and sweep a child camera's
 * yaw, and loads the ShowRoom scene 45 seconds after Start hides DisableContainer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraPanScript : MonoBehaviour {

	private Transform cameraTransform;

	public float panSpeedX;
	public float panSpeedY;
	public float panSpeedZ;

	public bool hoverY = false;
	public float maxLookAngle=20;
	public GameObject gGUI;
	public float startTime;
	public bool lookLeftRight=false;

	public float actualAngle;
	public Transform actualCamera;
	private Quaternion cameraTarget;
	private float multiplier;

	// Use this for initialization
	void Start () {
		cameraTransform= transform;

		gGUI = GameObject.Find("DisableContainer");
		gGUI.SetActive(false);

		startTime = Time.time;

	}
	
	// Update is called once per frame
	void Update () {

		// Scales speeds by 30*deltaTime, so a speed means units per frame at 30 fps.
		multiplier=30*Time.deltaTime; //hack to make normalized speeds

		if (hoverY) {

			// The y step is -panSpeedY/2 plus PingPong, so panSpeedY 2 swings it from -1 to 1.
			cameraTransform.Translate(panSpeedX*multiplier, 
			                          (-panSpeedY/2+Mathf.PingPong(Time.time,panSpeedY))*multiplier, 
			                          panSpeedZ*multiplier);

		} 
		else
			cameraTransform.Translate(panSpeedX*multiplier, panSpeedY*multiplier, panSpeedZ*multiplier);

		if (lookLeftRight) {
			if (actualCamera!=null)
			{
				// Yaw sweeps between -maxLookAngle and +maxLookAngle; 20 gives -20 to 20. Slerp
				// eases toward it.
				actualAngle=-maxLookAngle+Mathf.PingPong(Time.time*6f,maxLookAngle*2);
				cameraTarget = Quaternion.Euler(actualCamera.localEulerAngles.x,actualAngle,actualCamera.localEulerAngles.z);
				actualCamera.rotation = Quaternion.Slerp(actualCamera.rotation,cameraTarget,Time.deltaTime);
			}
			
		} 

		if (Time.time-startTime>45)
		{ 
			SceneManager.LoadScene("ShowRoom");
		} 

	}
}
