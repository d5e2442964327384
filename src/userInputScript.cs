/*
 * Moves the object forward at speed units per second every frame. It also shifts it sideways by
 * how far the device tilt has moved from the reading taken in Start.
 */
using UnityEngine;

public class userInputScript : MonoBehaviour
{     
    public Vector3                  defaultAcceleration;
    public float                    speed = 5f;
    public float                    tiltThreshold = 0.02f;      
    public float                    sensitivity = 1;

    void Start() 
    {
        defaultAcceleration = new Vector3(Input.acceleration.x , Input.acceleration.y , -1 * Input.acceleration.z);
    }

    void Update()
    {
        Vector3 accVector = Input.acceleration;
        // Z is negated here as in Start, so the baseline and each sample are in the same frame
        // before subtracting.
        accVector = new Vector3(accVector.x , Input.acceleration.y , -1 * Input.acceleration.z);
        accVector -= defaultAcceleration;
        // With a threshold of 0.02 on the squared length, a change shorter than about 0.141 causes
        // no sideways movement.
        if (accVector.sqrMagnitude >= tiltThreshold)
        {
            // Both the sideways and the forward steps are per second.
            transform.Translate(accVector.x * sensitivity * Time.deltaTime , 0f , 0f);
        }
        transform.Translate(0, 0, speed *  Time.deltaTime);
    }
}
