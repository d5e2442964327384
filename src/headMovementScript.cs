using UnityEngine;

public class headMovementScript : MonoBehaviour {
	Vector3 defaultAcceleration;

	void Start () {
		// The device tilt at start becomes the rest position. z is negated in the same way as in
		// Update so the two match.
		defaultAcceleration=new Vector3(Input.acceleration.x,Input.acceleration.y,-1 * Input.acceleration.z);
	}
	void Update(){

		Vector3 temp;

		temp=new Vector3(Input.acceleration.x,Input.acceleration.y,-1 * Input.acceleration.z);

		temp=temp - defaultAcceleration;



		// Each offset turns 60 degrees per unit, so an offset of 0.5 gives 30 degrees; as for the
		// menu camera, z pitches, y turns and x rolls the head.
		Quaternion headTurn=Quaternion.Euler(
			temp.z * 60,
			temp.y * 60,
			temp.x * 60
		);

		// Using deltaTime as the factor eases the head toward the target instead of snapping to
		// it.
		transform.rotation=Quaternion.Slerp(transform.rotation,headTurn,Time.deltaTime);
	}

}
