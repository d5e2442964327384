using UnityEngine;

public class headMovementScript : MonoBehaviour {
	Vector3 defaultAcceleration;

	void Start () {
		// The device tilt at start becomes the rest position. z is negated in the same way as in
		// Update so the two match.
		defaultAcceleration=new Vector3(Input.acceleration.x,Input.acceleration.y,-1 * Input.acceleration.z);
	}
	void Update(){

		Vector3 tilt;

		tilt=new Vector3(Input.acceleration.x,Input.acceleration.y,-1 * Input.acceleration.z);

		tilt=tilt - defaultAcceleration;



		// Each offset turns 60 degrees per unit, so an offset of 0.5 gives 30 degrees; as for the
		// menu camera, z pitches, y turns and x rolls the head.
		Quaternion headTurn=Quaternion.Euler(
			tilt.z * 60,
			tilt.y * 60,
			tilt.x * 60
		);

		// Using deltaTime as the factor eases the head toward the target instead of snapping to
		// it.
		transform.rotation=Quaternion.Slerp(transform.rotation,headTurn,Time.deltaTime);
	}

}
