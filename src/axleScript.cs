using UnityEngine;

public class axleScript : MonoBehaviour {

private Transform axle;
private carControlScript CarControlScript;
private float rotationSpeed;

void Start () {
axle = transform;
CarControlScript = axle.root.GetComponent<carControlScript>();
//find out if the car has variable wheels and load the selected one if so
if (CarControlScript != null && CarControlScript.variableWheels && CarControlScript.selectedWheels != 0) {
SetWheels();
}
}

void SetWheels() {
//load the wheel shape
axle.GetChild(0).transform.GetComponent<MeshFilter>().mesh = CarControlScript.wheels[CarControlScript.selectedWheels];
}

/// <summary>
/// Spin speed is the car speed times 31.4 degrees per second; with no car the wheel turns at a
/// fixed 720 degrees per second.
/// </summary>
void Update () {
//rotate the wheels based on the car speed

if (CarControlScript != null) {
rotationSpeed = CarControlScript.carCurrentSpeed * 31.4f;
} else {
rotationSpeed = 24*30;
}

axle.Rotate(rotationSpeed*Time.deltaTime,0,0);
}
}
