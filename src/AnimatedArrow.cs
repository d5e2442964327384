/*
 * Makes the object swing back and forth along its local x axis around its starting x, while
 * spinning about that axis.
 */
using UnityEngine;

public class AnimatedArrow : MonoBehaviour
{
	private Transform arrowTransform;
	private float initialHeight;
	private float pulsingHeight;
	private float distanceToMove=1f;
	
	// Use this for initialization
	void Start ()
	{
		arrowTransform=transform;
		initialHeight=arrowTransform.localPosition.x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// PingPong runs from 0 to distanceToMove, so with 1 the x swings between initialHeight-0.5
		// and initialHeight+0.5.
		pulsingHeight = initialHeight-distanceToMove/2+Mathf.PingPong(Time.time,distanceToMove); 
		arrowTransform.localPosition=new Vector3(pulsingHeight,arrowTransform.localPosition.y,arrowTransform.localPosition.z);
		arrowTransform.Rotate(-75*Time.deltaTime,0,0);
	}
}
