using UnityEngine;

public class DeliveryBox : MonoBehaviour {
	// Use this for initialization
	private MeshFilter boxLook;
	public Mesh[] boxes;
	private float state;

	void Start () {
		boxLook = transform.GetComponent<MeshFilter> ();
	}

	// Update is called once per frame
	void Update () {
		state = Mathf.PingPong (Time.time, 1f);
		// Needs at least two meshes; boxes[1] and boxes[0] alternate every 0.5 s.
		if (state < 0.25f || state > 0.75f)
			boxLook.mesh = boxes [1];
		else
			boxLook.mesh = boxes [0];
	}
}
