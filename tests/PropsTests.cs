using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropsTests
{
	static GameObject RideBike() { return GameObject.Find("motoSpawner").transform.GetChild(0).gameObject; }

	[Fact]
	public void MirrorsFollowTheOptionAndTheFittedParts()
	{
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = TestHost.StartGame(dir);
		gm.SingleConfirmDisable();
		TestHost.Load("ShowRoom");
		Transform stock = RideBike().transform.Find("Parts/Mirrors/Stock Mirrors");
		Assert.Same(gm.mirrorBlankMat, stock.GetComponent<MeshRenderer>().material);

		RideTests.RideAgain("CountryThreeFR");
		stock = RideBike().transform.Find("Parts/Mirrors/Stock Mirrors");
		var mirror = stock.GetComponent<MirrorScript>();
		Assert.Same(gm.mirrorRenderTextureMat, stock.GetComponent<MeshRenderer>().material);
		Vector3 mount = mirror.handlebarMirrorPos.localPosition;
		Assert.Equal(mirror.originalMirrorPos.x + mount.x, stock.localPosition.x, 3);
		Assert.Equal(mirror.originalMirrorPos.y - mount.z, stock.localPosition.y, 3);
		Assert.Null(RideBike().transform.Find("Parts/Mirrors/No Mirrors"));

		gm.OptionsScreenEnable();
		gm.mirrorToggle.isOn = false;
		gm.OptionsScreenDisable();
		RideTests.RideAgain("CountryThreeFR");
		Assert.Same(gm.mirrorBlankMat, RideBike().transform.Find("Parts/Mirrors/Stock Mirrors").GetComponent<MeshRenderer>().material);

		var car = Host.Objects().First(o => o.activeSelf && o.GetComponent<carControlScript>() != null);
		Assert.Equal("CarMirrorFlipContainer", car.transform.GetChild(0).GetChild(4).tag);
		Assert.Equal(3.8f, car.transform.GetChild(0).GetChild(4).GetComponent<BoxCollider>().size.x, 3);
	}

	[Fact]
	public void RideAndMenuCamerasMoveFromTheirInputs()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		Transform menuCamera = GameObject.Find("MenuCamera").transform;
		Host.Tilt(0.3f);
		Host.Run(1f);
		Assert.True(Quaternion.Angle(Quaternion.identity, menuCamera.localRotation) > 5f);
		// A sideways tilt rolls the rider's head, and only rolls it
		Quaternion head = GameObject.Find("MenuRider").transform.rotation;
		Assert.True(head.eulerAngles.z > 1f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, head.eulerAngles.z), head) < 0.1f);
		Host.Tilt(0f);

		TestHost.Load("ShowRoom");
		Transform spot = GameObject.Find("Spotlight").transform;
		Vector3 toBike = GameObject.Find("motoSpawner").transform.position - spot.position;
		toBike.y = 0;
		Assert.True(Vector3.Angle(spot.forward, toBike) < 1f);
		Assert.Equal(new Vector3(0, 1.5f, -5), GameObject.Find("ShowRoomCamera").transform.position);
		Screen.SetResolution(1024, 768, true);
		TestHost.Load("ShowRoom");
		Assert.Equal(new Vector3(0, 2, -7), GameObject.Find("ShowRoomCamera").transform.position);
		Screen.SetResolution(1920, 1080, true);

		RideTests.RideAgain("CanyonTwoWayFR");
		Transform riderHead = GameObject.Find("MotorcycleControlPrefab").transform.Find("WheeliePivot/Body/CameraRig/Head");
		Assert.Equal(200f, riderHead.GetChild(0).GetComponent<Camera>().layerCullDistances[8]);
		// Looking aside turns the head and keeps it looking down the road as it started
		Quaternion start = riderHead.localRotation;
		TestHost.Press("Game GUI", "LookLeft");
		Host.Run(1f);
		Assert.InRange(riderHead.localEulerAngles.y, 300f, 340f);
		Assert.InRange(riderHead.localEulerAngles.x, start.eulerAngles.x - 1f, start.eulerAngles.x + 1f);
		TestHost.Press("Game GUI", "LookAhead");
		Host.Run(2f);
		Assert.True(Quaternion.Angle(start, riderHead.localRotation) < 2f);

		TestHost.Load("Serres");
		Transform demo = GameObject.Find("DemoCamera").transform;
		float z = demo.position.z;
		Vector3 lens = demo.GetChild(0).localPosition;
		Transform rider = GameObject.Find("DemoRider").transform;
		// The camera pans ahead and hovers up and down about its height
		var pan = demo.GetComponent<CameraPanScript>();
		pan.hoverY = true;
		pan.panSpeedY = 0.2f;
		float y = demo.position.y;
		Host.Tilt(0.5f);
		Host.Run(1f);
		Assert.True(demo.position.z > z);
		Assert.InRange(demo.position.y, y - 0.5f, y + 0.5f);
		Assert.NotEqual(lens, demo.GetChild(0).localPosition);
		Assert.True(rider.position.x > 0f && rider.position.z > 0f);
		Assert.False(GameObject.Find("DisableContainer") != null);
		TestHost.RunUntil(() => Application.loadedLevelName == "ShowRoom", 90f);
	}

	[Fact]
	public void TheRideShowsItsPropsAsTheirScriptsSetThem()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		gm.SingleConfirmDisable();
		Assert.Equal(3, gm.Npcs.Count);
		Assert.Equal(2, gm.ParkedCars.Count);
		GameObject npc = gm.Npcs.Peek();
		Assert.False(npc.activeSelf);
		TestHost.Load("ShowRoom");
		Assert.True(npc != null);
		Transform arrow = GameObject.Find("Arrow").transform;
		float x = arrow.localPosition.x;
		Host.Run(0.3f);
		Assert.NotEqual(x, arrow.localPosition.x);
		gm.OpenTrackSelection();
		Image lockImage = GameObject.Find("DesertPadlock").GetComponent<Image>();
		Sprite frame = lockImage.sprite;
		Host.Run(0.25f);
		Assert.NotSame(frame, lockImage.sprite);

		TestHost.Press("TrackSelection", "StartTrack", "Country");
		TestHost.RunUntil(() => Application.loadedLevelName == "CountryPlains");
		Host.Run(0.5f);
		Assert.True(gm.hasRiver);
		float blend = gm.riverBlendOne;
		Host.Run(0.5f);
		Assert.True(gm.riverBlendOne > blend);
		Assert.NotEqual(0f, GameObject.Find("River").GetComponent<MeshFilter>().mesh.vertices[5].y);
		Assert.Same(gm.carMaterials[0], GameObject.Find("GasStation").GetComponent<MeshRenderer>().sharedMaterials[1]);
		var driver = Host.Objects().First(o => o.activeInHierarchy && o.GetComponent<carDriverAnim>() != null).GetComponent<SkinnedMeshRenderer>();
		Assert.True(driver.GetBlendShapeWeight(0) > 0f);

		TestHost.Press("Game GUI", "AcceleratorPress");
		var bike = GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>();
		TestHost.RunUntil(() => bike.transform.position.z > 65f);
		Assert.InRange(GameObject.Find("TachometerFill").GetComponent<Image>().fillAmount, bike.currentRevs / bike.maxRevs - 0.2f, bike.currentRevs / bike.maxRevs + 0.2f);
		Assert.Equal(bike.transform.position, GameObject.Find("BikeTrigger").transform.position);
		Assert.True(bike.GetComponent<Rigidbody>().velocity.y > 0f);
		Assert.True(GameObject.Find("Wagon0").transform.GetChild(0).GetComponent<MeshRenderer>().enabled);

		npc.SetActive(true);
		npc.transform.position = bike.transform.position + new Vector3(200, 0, 0);
		var pedestrian = npc.GetComponentInChildren<stupidUmanLOD>();
		Host.Run(0.5f);
		Assert.False(pedestrian.visible);
		npc.transform.position = bike.transform.position + new Vector3(5, 0, 0);
		Host.Run(0.5f);
		Assert.True(pedestrian.visible);
		pedestrian.Killed();
		Assert.False(npc.GetComponentInChildren<Rigidbody>().isKinematic);
		// Near the bike the ragdoll stays: the animator is not turned back on
		Host.Run(0.5f);
		Assert.False(pedestrian.GetComponent<Animator>().enabled);
		Assert.Empty(Host.Errors);
	}
}
