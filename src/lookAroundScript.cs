/*
 * Turns the camera container to a yaw of minus or plus lookAngle while lookLeft or lookRight is
 * set, easing at lookSpeed. With neither set, it either recentres or holds, depending on
 * autoCenter.
 */
using UnityEngine;

public class lookAroundScript : MonoBehaviour {
    public bool lookLeft;
    public bool lookRight;
    public float lookAt = 0;

    public bool autoCenter = true;

    public float lookAngle = 40;
    public float lookSpeed = 4;

    public Transform cameraContainerTransform;
    public Transform currentCameraContainerTransform;

    public Quaternion cameraContainerInitialRotation;

    public Quaternion lookTarget;

    void Awake() {
        cameraContainerTransform = transform;
        cameraContainerInitialRotation = cameraContainerTransform.localRotation;
    }
	
    void Update() {
        // Holding both directions clears both flags; this frame keeps easing toward the previous
        // target.
        if (lookLeft && lookRight) {
            lookAt = 0;
            LookAhead();
        } else if (lookLeft) {
            lookAt = -lookAngle;
            // Only the yaw changes; pitch and roll stay the container's initial angles.
            lookTarget = Quaternion.Euler(cameraContainerInitialRotation.eulerAngles.x, lookAt, cameraContainerInitialRotation.eulerAngles.z);
        } else if (lookRight) {
            lookAt = lookAngle;
            lookTarget = Quaternion.Euler(cameraContainerInitialRotation.eulerAngles.x, lookAt, cameraContainerInitialRotation.eulerAngles.z);
        } else if (autoCenter) {
            lookAt = 0;
            lookTarget = Quaternion.Euler(cameraContainerInitialRotation.eulerAngles.x, lookAt, cameraContainerInitialRotation.eulerAngles.z);
        } else if (!autoCenter) {
            lookTarget = cameraContainerTransform.localRotation;
        }

        // Eases by frame time, so the turn takes as long at any frame rate.
        cameraContainerTransform.localRotation = Quaternion.Slerp(cameraContainerTransform.localRotation, lookTarget, Time.deltaTime * lookSpeed);
    }

    /// <summary>
    /// These methods only set flags, which Update turns into rotation; LookLeft leaves lookRight as
    /// it is, so setting both ends up looking ahead.
    /// </summary>
    public void LookLeft() {
        lookLeft = true;
    }
    public void LookAhead() {
        lookRight = false;
        lookLeft = false;
    }
    public void LookRight() {
        lookRight = true;
    }
}
