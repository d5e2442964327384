/*
 * When enabled, waits 0.1 seconds, then copies the material of the parent carControlScript's
 * renderer onto this object's renderer.
 */
using UnityEngine;
using System.Collections;

public class CarTextureInheritScript : MonoBehaviour {

	
	void OnEnable () { //wait briefly and load the materials
		StartCoroutine(InheritColor());
	}

	System.Collections.IEnumerator InheritColor() {
		yield return new WaitForSeconds(0.1f);
		gameObject.GetComponent<Renderer>().material = gameObject.GetComponentInParent<carControlScript>().rend.material;	
		
	}
}
