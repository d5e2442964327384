using UnityEngine;

public class CameraLayers : MonoBehaviour {

	
	/// <summary>
	/// Every layer except 8 is left at 0, which means the camera's far plane; layer 8 is culled at
	/// 200 units.
	/// </summary>
	void Start () {

		//set the drawing distance for shadows
		float[] cullDistances = new float[32];
		cullDistances[8] = 200; 
		GetComponent<Camera>().layerCullDistances = cullDistances;
		
	}

}
