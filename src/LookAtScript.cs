/*
 * Turns this object each frame to face target about the vertical axis only, using its own height
 * for the look point.
 */
using UnityEngine;

public class LookAtScript : MonoBehaviour {

    public Transform target;
    private Transform myTransform;
    private void Awake() {
        myTransform = transform;
        LookDammit();
    }
	
    void Update() {
        LookDammit();
    }

    void LookDammit() {
        Vector3 newTarget = new Vector3(target.position.x, myTransform.position.y, target.position.z);
        myTransform.LookAt(newTarget);
    }
}
