/*
 * Trigger that marks its parent car's lane as occupied when another car, or sometimes a road
 * spawner, enters it, then switches itself off.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaneCheckerScript : MonoBehaviour {
	carControlScript CarControlScript;
	public GameObject carParent;
	public string carParentName;
	public string carInLaneName;

	void Start () {
		CheckParentData ();
	}

	void CheckParentData(){
		CarControlScript=carParent.GetComponent<carControlScript>();
		carParentName=carParent.name;
	}

	void OnTriggerEnter(Collider other){
		// Fetches the parent's car control script again if none is cached.
		if (CarControlScript == null) {
			CheckParentData ();
		}
		string targetTag=other.gameObject.tag;
		// Road spawners count at difficulty 0 every time, at difficulty 1 on a 30% chance per
		// entry, and otherwise never.
		if (targetTag == "car" || (targetTag == "RoadSpawner" && 
				(gameManagerSingleton.Instance.difficultyLevel == 0 || 
					(gameManagerSingleton.Instance.difficultyLevel == 1 && Random.value < 0.3f)))) {
			if (other.gameObject.name!=carParentName){
				carInLaneName=other.gameObject.name;
				CarControlScript.laneOccupied=true;
				this.gameObject.SetActive(false);
			}
		}
	}
}
