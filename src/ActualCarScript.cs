/*
 * Holds car tuning values and two wheel objects, caches both wheel transforms once in Start, then
 * calls SetWheelAngle every frame from Update.
 */
using UnityEngine;

public class ActualCarScript : MonoBehaviour
{
  public driveEnum drive;
  public float maxSteerAngle;
  public float gripFrontInitial;
  public float gripBackInitial;

  public GameObject leftWheel;
  public GameObject rightWheel;

  public float wheelAngle;
  public float gripFrontActual;
  public float gripBackActual;
  public float weightTransfer;

  private Transform wheelTransfL;
  private Transform wheelTransfR;

  private void Start()
  {
    // Both wheel objects must be assigned before Start runs, or reading their transforms throws.
    wheelTransfL = leftWheel.transform;
    wheelTransfR = rightWheel.transform;
  }

  private void Update()
  {
    SetWheelAngle();
  }

  public void SetWheelAngle()
  {
  }

  public enum driveEnum
  {
    Front,
    Rear,
    All,
  }
}
