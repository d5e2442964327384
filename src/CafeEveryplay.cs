using UnityEngine;

/// <summary>
/// Component with no behaviour; both Unity callbacks have empty bodies.
/// </summary>
public class CafeEveryplay : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
