/*
 * Drives the avatar configurator, the photo studio camera rig and the screenshot component through
 * scenes reached from the main menu. Material returns the colour of the avatar's shared material
 * with a given name, so colour checks compare it with the palettes on the game manager. The first
 * test saves the avatar and restarts on the same folder to show the choices are loaded back. The
 * last two tests show that a shot freezes time only during a ride.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StudioTests
{
	/// <summary>
	/// First throws if the avatar's renderer has no material with that name.
	/// </summary>
	static Color Material(string name) { return GameObject.FindGameObjectWithTag("Avatar").GetComponent<SkinnedMeshRenderer>().sharedMaterials.First(m => m.name == name).color; }

	[Fact]
	public void TheAvatarCyclesItemsAndColoursAndComesBackAsSaved()
	{
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = TestHost.StartGame(dir);
		gm.SingleConfirmDisable();
		TestHost.Press("StartMenu", "CustomizeAvatar");
		TestHost.RunUntil(() => Application.loadedLevelName == "AvatarConfiguration", 3f);
		// One more frame lets the new scene start before its objects are read.
		Host.Frame();
		var configurator = GameObject.Find("AvatarConfigurator").GetComponent<AvatarConfigurator>();
		Assert.True(configurator.clothesPanel.activeSelf && configurator.bodyCamera.activeSelf);
		// The arm slider starts at its midpoint of 50.
		Assert.Equal(50f, configurator.armSlider.value);
		configurator.HeadPanelEnable();
		Assert.True(configurator.headPanel.activeSelf && configurator.headCamera.activeSelf && !configurator.bodyCamera.activeSelf);

		// Previous on the jacket from its start lands on jacketColor[3]; Next on the shirt lands
		// on shirtColor[1].
		configurator.Previous("jacket");
		Assert.Equal(gm.jacketColor[3], Material("jacket"));
		configurator.Next("shirt");
		Assert.Equal(gm.shirtColor[1], Material("mplouza"));
		Transform root = GameObject.Find("AvatarRoot").transform;
		configurator.Next("hairStyle");
		Assert.True(root.Find("Long Hair").gameObject.activeSelf);
		Assert.False(root.Find("Short Hair").gameObject.activeSelf);
		configurator.Previous("facialHair");
		Assert.True(root.Find("Moustache").gameObject.activeSelf && !root.Find("Beard").gameObject.activeSelf);
		configurator.legSlider.value = 80f;
		// ValueChanged(3) copies the leg slider into blend shape 3 of the avatar mesh.
		configurator.ValueChanged(3);
		Assert.Equal(80f, GameObject.FindGameObjectWithTag("Avatar").GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(3));

		// Saving returns to the main menu; the restart then reloads every choice from storage.
		configurator.SaveAvatar();
		TestHost.RunUntil(() => Application.loadedLevelName == "MainMenu", 3f);
		TestHost.StartGame(dir);
		TestHost.Load("AvatarConfiguration");
		Assert.Equal(gm.jacketColor[3], Material("jacket"));
		Assert.Equal(gm.shirtColor[1], Material("mplouza"));
		Assert.True(GameObject.Find("AvatarRoot").transform.Find("Long Hair").gameObject.activeSelf);
		Assert.Equal(80f, GameObject.Find("AvatarConfigurator").GetComponent<AvatarConfigurator>().legSlider.value);
	}

	[Fact]
	public void ThePhotoStudioOrbitsZoomsSwitchesCamerasAndTakesAShot()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		TestHost.Press("StartMenu", "PhotoStudio");
		TestHost.RunUntil(() => Application.loadedLevelName == "PhotoStudio", 3f);
		Host.Frame();
		Transform rig = GameObject.Find("CameraContainer").transform;
		var studio = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PhotoStudioCamera>();
		Assert.True(studio.settingsPanel.activeSelf);
		Vector3 before = rig.position;
		// A touch that begins and then moves 200 pixels to the right for 0.3 seconds drags the rig
		// around and hides the settings panel.
		Host.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(500, 500) });
		Host.Frame();
		Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(700, 500) });
		Host.Run(0.3f);
		// With no arguments, SetTouches clears the touches.
		Host.SetTouches();
		Assert.False(studio.settingsPanel.activeSelf);
		Assert.True((rig.position - before).magnitude > 0.5f);

		var orbit = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<cameraRotatescript>();
		// A zoom value of 5 gives a radius of 2.5. After 3 seconds the rig sits that far from the
		// target, checked to one decimal place.
		orbit.zoomSlider.value = 5f;
		Host.Run(3f);
		Assert.Equal(2.5f, orbit.radius);
		Assert.Equal(2.5f, (rig.position - orbit.target.transform.position).magnitude, 1);

		var switcher = GameObject.Find("CameraSwitcher").GetComponent<cameraSwitcher>();
		Assert.Same(switcher.CitySkybox, RenderSettings.skybox);
		// Switching to camera 1 also swaps the skybox from city to desert.
		switcher.CameraSwitch();
		Assert.True(switcher.cameraArray[1].activeSelf && !switcher.cameraArray[0].activeSelf);
		Assert.Same(switcher.DesertSkybox, RenderSettings.skybox);

		var shots = GameObject.Find("ScreenShots");
		shots.GetComponent<HiResScreenShots>().TakeHiResShot();
		Host.Frame();
		Assert.True(shots.GetComponent<AudioSource>().isPlaying);
		// The shot plays a sound and saves a file under persistentDataPath.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, shots.GetComponent<HiResScreenShots>().Screen_Shot_File_Name)));
		// Outside a ride, the shot leaves timeScale at 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AShotDuringARideFreezesTime()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		// This button starts a ride, so the shot is taken mid-ride and time is left frozen at 0.
		TestHost.Press("StartMenu", "CountryThreeFR");
		Host.Run(0.5f);
		var shots = GameObject.Find("ScreenShots").GetComponent<HiResScreenShots>();
		shots.TakeHiResShot();
		Host.Frame();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, shots.Screen_Shot_File_Name)));
	}
}
