/*
 * Tilts the camera with the device's accelerometer. Start stores the tilt at launch as a baseline,
 * and Update measures the change from that baseline. It then smooths that change, scales it into
 * Euler angles added to the camera's starting rotation, and eases the camera toward the result.
 */
using UnityEngine;

public class accelerometerCameraTest : MonoBehaviour
{
    public Quaternion cameraOriginalRotation;
    public Vector3 defaultAcceleration;
    public Vector3 acceleration;
    Vector3 smoothedAcceleration;
    public Vector3 convertedRotation;
    public Vector3 cameraRotation;
    Transform thisCameraTransform;
    public int enableX = 1;
    public int enableY = 1; 
    public int enableZ = 1;
    // Start is called before the first frame update
    void Start()
    {
        thisCameraTransform = this.transform;
        cameraOriginalRotation = Quaternion.Euler(thisCameraTransform.localEulerAngles);
        // The z axis is negated here and again in Update, so the baseline and every later reading
        // share the same sign convention.
        defaultAcceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, -1f * Input.acceleration.z);
        acceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, -1f * Input.acceleration.z);
        smoothedAcceleration = acceleration - defaultAcceleration;

    }

    // Update is called once per frame
    void Update()
    {
        acceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, -1f * Input.acceleration.z);
        acceleration -= defaultAcceleration;
        smoothedAcceleration = Vector3.Slerp(smoothedAcceleration, acceleration, Time.deltaTime * 3f);
        // A 0.5 change on x gives 22.5° of roll, while the other two axes use 20° per unit.
        // Setting an enable field to 0 mutes its axis.
        convertedRotation = new Vector3(smoothedAcceleration.z * 20f * enableZ, -smoothedAcceleration.y * 20f * enableY, smoothedAcceleration.x * 45f * enableX);
        Quaternion targetRotation = Quaternion.Euler(
            Eulerize(cameraOriginalRotation.eulerAngles.x + convertedRotation.x),
            Eulerize(cameraOriginalRotation.eulerAngles.y + convertedRotation.y),
            Eulerize(cameraOriginalRotation.eulerAngles.z - convertedRotation.z));
        // Uses fixedDeltaTime rather than deltaTime, so the step is the same each frame: 0.6 at
        // Unity's default 0.02 s.
        thisCameraTransform.localRotation = Quaternion.Slerp(thisCameraTransform.localRotation, targetRotation, Time.fixedDeltaTime * 30f);
    }
    /// <summary>
    /// Wraps once into 0 to 360, for example 370 to 10 and -15 to 345. Exactly 360 is returned
    /// unchanged.
    /// </summary>
    float Eulerize(float input)
    {
        if (input > 360f)
        {
            input -= 360f;
        }
        else if (input < 0f)
        {
            input += 360f;
        }
        return input;
    }
}
