/*
 * Outside rain, replaces this renderer's second shared material with the game manager's first car
 * material on wake.
 */
using UnityEngine;

public class GasStationMaterialSwitcher : MonoBehaviour {
	Material[] gasMaterials;

	void Awake () {
		if(!gameManagerSingleton.Instance.isRaining)
		{
			gasMaterials=GetComponent<Renderer>().sharedMaterials;
			gasMaterials[1]= gameManagerSingleton.Instance.carMaterials[0];
			GetComponent<Renderer>().sharedMaterials=gasMaterials;
		}
	}
}
