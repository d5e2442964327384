using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class cameraRotatescript : MonoBehaviour {


public bool setLeftRightConstrains; //limit the rotation angle
public float exclusionZoneOneStart; //if the left side is blocked
public float exclusionZoneOneEnd = 360; //read above
public float exclusionZoneTwoStart;
public float exclusionZoneTwoEnd = 360;
public bool changeHeight; //change the camera height
public float calculatedheight; 
public float swipeValueY; //the amount swiped on the Y axis
public float swipeValueX; //the amount swiped on the X axis
private Vector2 startPos; 
public GameObject target;
public float YswipeLimit = 4; //the largest swipe value used on the Y axis
public float YswipeMultiplier = 4; //the amount of rotation at a time
public bool rotationActive = true; 
public bool rotateAroundY;
private Vector3 targetpos;
private Transform cameraContainerTransform;
public Slider zoomSlider;
public bool zoomEnabled;
public bool tiltenabled;
public float cameraContainerOrientation;
public float maxTilt = 40;
public float tiltValue = 2;
public float actualTilt;
public float previousTilt;
private Quaternion targetOrientation;
public float radius = 4;
public Vector3 desiredPosition;
private PhotoStudioCamera photoStudioCamera;
private colorpicker2 ColorPickerScript;

/// <summary>
/// The target position is cached once, so moving the target later does not move the orbit centre.
/// </summary>
void Start () {

targetpos = target.gameObject.transform.position;

//if the level is not PhotoStudio
if(Application.loadedLevelName != "PhotoStudio")
{
cameraContainerTransform = this.transform;
YswipeMultiplier = 2;

}
else
{
//link to the photo studio script
photoStudioCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PhotoStudioCamera>();
cameraContainerTransform = transform.parent;
}

if(Application.loadedLevelName == "PaintShop")
{
	//link to the colour picker
	ColorPickerScript = GameObject.Find("colorpickercontainer").GetComponent<colorpicker2>();
}


if (zoomEnabled) {
    radius = 7.5f - zoomSlider.value;
    // The camera is placed on a sphere around the target at the zoom's radius, keeping its
    // direction.
    cameraContainerTransform.position = (cameraContainerTransform.position - targetpos).normalized * radius + targetpos;
}


}

/// <summary>
/// Any UI hit under the pointer blocks camera input, so dragging on panels does not also orbit.
/// </summary>
bool IsPointerOverUIObject() {
    PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
    eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    List<RaycastResult> results = new List<RaycastResult>();
    EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
    return results.Count > 0;
}

void LateUpdate () {
//if you are dragging a finger on the screen
if(rotationActive && !IsPointerOverUIObject() && Input.touchCount > 0)
{

Touch touch = Input.touches[0];

//close the settings panels when changing camera angle/zoom on the map/garage screens
if(photoStudioCamera != null)
{
photoStudioCamera.SettingsClose();
}
else if(ColorPickerScript != null)
{
ColorPickerScript.PresetPanelClose();
}

 switch (touch.phase)
    {
        case TouchPhase.Began:
            startPos = touch.position;
            break;
        case TouchPhase.Moved:
         if((new Vector3(0, touch.position.y, 0) - new Vector3(0, startPos.y, 0)).magnitude > 0)
         {
            swipeValueY = touch.position.y - startPos.y;
            // Upward swipes are capped at YswipeLimit outside PhotoStudio; downward swipes have no
            // cap.
            if(swipeValueY > YswipeLimit && Application.loadedLevelName != "PhotoStudio") //if there is movement on the y axis
                swipeValueY = YswipeLimit;
            if(swipeValueY != 0)
            {
                if (!rotateAroundY)
                {
                    cameraContainerTransform.Rotate(Vector3.right, -Time.deltaTime * swipeValueY * YswipeMultiplier);
                }
                else //don't rotate the map screen camera below a certain value
                {
                    float value = -swipeValueY;
                    float currentAngle = cameraContainerTransform.eulerAngles.x;
                    float desiredAngle = currentAngle + Time.deltaTime * value * YswipeMultiplier;
                    // A pitch step is dropped when the resulting angle falls in (90, 360) or below
                    // 2, which keeps the map camera between about 2 and 90 degrees.
                    if(90f < desiredAngle && desiredAngle < 360f || desiredAngle < 2f)
                        value = 0;
                        
                    cameraContainerTransform.RotateAround(Vector3.zero, cameraContainerTransform.TransformDirection(Vector3.right), Time.deltaTime * value * YswipeMultiplier);
                }
            }
         }
         
         if((new Vector3(touch.position.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude > 0)
         {
            swipeValueX = touch.position.x - startPos.x;
            if(swipeValueX != 0)
            {
                if(!setLeftRightConstrains)
                {
                     cameraContainerTransform.RotateAround(targetpos,Vector3.up,Time.deltaTime * 15 * swipeValueX);
                }
                else //if there is a constraint on the camera's left/right rotation
                {
                    float value = swipeValueX;
                    // A step is cancelled if the resulting yaw lands inside either exclusion zone.
                    // The 360 defaults let a zone reach the wrap point.
                    if(exclusionZoneOneStart < cameraContainerTransform.eulerAngles.y + value) //orbiting the left side 
                    {
                        if(cameraContainerTransform.eulerAngles.y + value < exclusionZoneOneEnd)
                        {
                            value = 0;
                        }
                    }
                    
                    if(exclusionZoneTwoStart < cameraContainerTransform.eulerAngles.y + value) //and the right side
                    {
                        if(cameraContainerTransform.eulerAngles.y + value < exclusionZoneTwoEnd)
                        {
                            value = 0;
                        }
                    }
                    cameraContainerTransform.RotateAround(targetpos,Vector3.up, Time.deltaTime * value * 15);
                }
            }
         }
            // Storing the position after each move makes the swipe values per-frame deltas rather
            // than totals since touch-down.
            startPos = touch.position;
            break;
        case TouchPhase.Ended:
            startPos = touch.position;
            break;
    }
}

if(tiltenabled) //tilt the camera left and right
{
// The last tilt is taken away before the new one is added, so the tilt is an offset and not an
// added drift.
targetOrientation = Quaternion.Euler(cameraContainerTransform.rotation.eulerAngles.x, (cameraContainerTransform.rotation.eulerAngles.y - previousTilt) + actualTilt, cameraContainerTransform.rotation.eulerAngles.z);
cameraContainerTransform.rotation = Quaternion.Slerp(cameraContainerTransform.rotation, targetOrientation, Time.deltaTime * 10);
previousTilt = actualTilt;
}

if (zoomEnabled) //zoom the camera
{
    // A larger slider value brings the camera closer; radius is 7.5 minus the slider, as in Start.
    radius = 7.5f - zoomSlider.value;
    desiredPosition = (cameraContainerTransform.position - targetpos).normalized * radius + targetpos;
    cameraContainerTransform.position = Vector3.MoveTowards(cameraContainerTransform.position, desiredPosition, Time.deltaTime * 4);
}
}

//tilt the camera using the buttons at the bottom of the screen on Selected Skate
public void LookLeft()
{
	actualTilt = -tiltValue;

}

public void LookRight()
{
	actualTilt = tiltValue;

}

public void StopTurning()
{

	actualTilt = 0;
	cameraContainerOrientation = 0;
}
}
