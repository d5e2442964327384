using UnityEngine;


/// <summary>
/// Only holds two public counters; Start and Update have empty bodies.
/// </summary>
public class carManagerScript : MonoBehaviour {
    public float carsInScene;
    public float carsInMemory;
    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
