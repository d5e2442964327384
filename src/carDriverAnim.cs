/*
 * Moves blend shape 0 back and forth between about 0 and 100 at a random rate.
 */
using UnityEngine;

public class carDriverAnim : MonoBehaviour {

	private SkinnedMeshRenderer skinnedMeshRenderer;
	private float blendOne;
	
	private float wheelTurnSpeed;

	// Use this for initialization
	void Awake () {
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// The rate is re-rolled only at the ends: up to +3 below 2 and up to -3 above 98.
		if (blendOne<2f)
		{
			wheelTurnSpeed= Random.value*3;
		}
		else if (blendOne>98f)
		{
			wheelTurnSpeed=  - (Random.value*3);
		}

				skinnedMeshRenderer.SetBlendShapeWeight(0, blendOne);
		
		blendOne+=wheelTurnSpeed;

	}
}
