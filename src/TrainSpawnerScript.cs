/*
 * Reactivates every child of this object after delay seconds, then again every 30 to 40 seconds,
 * until the object is disabled.
 */
using UnityEngine;
using System;

public class TrainSpawnerScript : MonoBehaviour {

	private Transform tr;
	public float delay;
	public int trainCars;

	void OnEnable () {

		tr = transform;
		trainCars = tr.childCount;

		InvokeRepeating("RespawnTrain",delay,30+UnityEngine.Random.value*10);
	}
	
	void OnDisable () {
		CancelInvoke();
	}

	void RespawnTrain () {
		for (int i=0;i<trainCars;i++){
		tr.GetChild(i).gameObject.SetActive(true);
		}
	}
}
