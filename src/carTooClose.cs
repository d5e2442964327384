/*
 * Makes the parent car brake while another car going the same way is inside this trigger, unless
 * the parent is turning.
 */
using UnityEngine;

public class carTooClose : MonoBehaviour {
	
	//main
	private carControlScript mainCarScript;
	private carControlScript otherCarScript;
	public string name;
	
	//time
	public string timeAwoken;
	
	// Use this for initialization
	void Awake () {
		mainCarScript=transform.parent.GetComponent<carControlScript>();
	}
	
	void OnEnable(){
		timeAwoken= System.DateTime.Now.ToString();
	}
	
	void OnTriggerEnter(Collider other){
		//main
		name=transform.parent.gameObject.name;
		
		string tag = other.gameObject.tag;
		
		otherCarScript=other.gameObject.GetComponent<carControlScript>();
		
		// The name check skips the parent car itself; by short-circuit, otherCarScript is read
		// only once the tag check passes.
		if (tag=="car" && other.gameObject.name!=name &&
		    otherCarScript.rightWay==mainCarScript.rightWay
		    && !mainCarScript.turning)
		{ 
			mainCarScript.isTooClose=true;
			mainCarScript.Brake();
			
		}
		
	}
	void OnTriggerStay(Collider other){
		//main
		name=transform.parent.gameObject.name;
		
		string tag = other.gameObject.tag;
		
		otherCarScript=other.gameObject.GetComponent<carControlScript>();
		
		if (tag=="car" && other.gameObject.name!=name && 
		    otherCarScript.rightWay==mainCarScript.rightWay
		    && !mainCarScript.turning)
		{
			mainCarScript.isTooClose=true;
			mainCarScript.Brake();
			
		}
		
	}
	
	void OnTriggerExit(Collider other)
	{
		// Clears on any collider's exit, even if another car is still inside; OnTriggerStay sets
		// the flag again on the next physics step.
		mainCarScript.isTooClose=false;
		
	}
}
