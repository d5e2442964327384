/*
 * Keeps one object from cameraArray active. At Awake it is chosen at random, or set to index 5
 * when it is raining and gameWeather is on, or otherwise kept at the inspector value. CameraSwitch
 * then cycles through the array with wrap-around.
 */
using UnityEngine;

public class cameraSwitcher : MonoBehaviour {


public GameObject[] cameraArray;
public int activeCamera;
public bool random;
public bool gameWeather;
public string tagToCycle = "MainCamera";
public Material CitySkybox;
public Material DesertSkybox;
public Material CountrySkybox;

void Awake()
{
	if(random)
	{
		activeCamera = Random.Range(0,cameraArray.Length);
	}
	else if( gameManagerSingleton.Instance.isRaining && gameWeather)
	{
		activeCamera = 5;
	}
}

void Start () {
ResetCameras();
}
public void CameraSwitch()
{
	
activeCamera ++;
if(activeCamera > cameraArray.Length -1)
{
activeCamera = 0;
}

ResetCameras();

}

void ResetCameras()
{
	for(int i = 0; i < cameraArray.Length; i++)
	{
	cameraArray[i].SetActive(false);
	}
	
// In the photo studio, the skybox follows the active camera object's name, and any name other than
// Street or Pier gets the country skybox.
if(Application.loadedLevelName == "PhotoStudio" && tagToCycle == "MainCamera" ) //photo studio settings only
{
	if(cameraArray[activeCamera].gameObject.name == "Street")
	{
		RenderSettings.skybox = CitySkybox;
	}
	else  if(cameraArray[activeCamera].gameObject.name == "Pier")
	{
		RenderSettings.skybox = DesertSkybox;
	}
	else
	{
		RenderSettings.skybox = CountrySkybox;
	}
}

cameraArray[activeCamera].SetActive(true);
}
}
