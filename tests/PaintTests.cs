using UnityEngine;
using Xunit;

public class PaintTests
{
	// Screen points on the picker (1920 x 1080) over the texture's bottom-left and top-right colours
	static readonly Vector2 firstColor = new Vector2(128.8f, 608f), lastColor = new Vector2(528.8f, 208f);

	static Color Cube(int i) { return GameObject.Find("motoSpawner").transform.GetChild(0).GetChild(2).GetChild(i).GetComponent<Renderer>().sharedMaterial.color; }

	static void Pick(Vector2 at) { Host.Click(at); Host.Frame(); Host.Frame(); }

	static gameManagerSingleton ToPaintShop(string dir = null)
	{
		gameManagerSingleton gm = TestHost.StartGame(dir);
		gm.SingleConfirmDisable();
		TestHost.Load("ShowRoom");
		TestHost.Press("ShowRoomMenu", "Paintshop");
		TestHost.RunUntil(() => Application.loadedLevelName == "PaintShop");
		Host.Run(0.1f);
		return gm;
	}

	[Fact]
	public void APaintJobIsPricedPerChangedPartPaidAndShownInTheShowroom()
	{
		gameManagerSingleton gm = ToPaintShop();
		var picker = GameObject.Find("colorpickercontainer").GetComponent<colorpicker2>();
		Assert.Equal("Cost: 0", TestHost.Text("paintjobPriceText").text);
		Pick(firstColor);
		Assert.Equal(Scenes.PickerColors[0], Cube(0));
		picker.ChoosePart("Frame");
		gm.Confirmed();
		Pick(lastColor);
		Assert.Equal(Scenes.PickerColors[3], Cube(3));
		Assert.Equal("Cost: 800", TestHost.Text("paintjobPriceText").text);
		Assert.Equal(picker.presetSelectedColor, picker.resetButtonText.color);

		TestHost.Press("motoSpawner", "CallConfirmPaint");
		Assert.Equal("Do you want to apply the current paintjob for 800 Cash?", gm.confirmText.text);
		gm.Confirmed();
		Assert.Equal(5201314 - 800, gameManagerSingleton.currency);
		Assert.Equal(Scenes.PickerColors[0].r, GamePlayerPrefs.GetFloat("Scrambler(Clone)MainColorR", 0f));
		TestHost.RunUntil(() => Application.loadedLevelName == "ShowRoom");
		Host.Frame();
		Assert.Equal(Scenes.PickerColors[0], Cube(0));
		Assert.Equal(Scenes.PickerColors[3], Cube(3));
	}

	[Fact]
	public void ShortCashAsksForTheDifferenceAndCancelRestoresTheColours()
	{
		gameManagerSingleton gm = ToPaintShop();
		gm.CurrencyTake(gameManagerSingleton.currency - 100);
		Color stock = Cube(0);
		Pick(firstColor);
		TestHost.Press("motoSpawner", "CallConfirmPaint");
		gm.Confirmed();
		Assert.Equal(100, gameManagerSingleton.currency);
		Assert.StartsWith("You need an extra 200 Cash", gm.confirmText.text);
		Assert.True(gm.confirmScreen.enabled);
		Assert.Equal("PaintShop", Application.loadedLevelName);

		TestHost.Press("motoSpawner", "CallResetColors");
		gm.Confirmed();
		Assert.Equal(stock, Cube(0));
		Pick(firstColor);
		TestHost.Press("motoSpawner", "Cancel");
		Assert.Equal(stock, Cube(0));
		Assert.False(GamePlayerPrefs.GetFloat("Scrambler(Clone)MainColorR", 0f) == Scenes.PickerColors[0].r);
	}

	[Fact]
	public void NoChangeCostsNothing()
	{
		gameManagerSingleton gm = ToPaintShop();
		TestHost.Press("motoSpawner", "CallConfirmPaint");
		Assert.False(gm.confirmScreen.enabled);
		TestHost.RunUntil(() => Application.loadedLevelName == "ShowRoom");
		Assert.Equal(5201314, gameManagerSingleton.currency);
	}

	[Fact]
	public void APresetColourIsSavedAndLoadedBack()
	{
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = ToPaintShop(dir);
		var picker = GameObject.Find("colorpickercontainer").GetComponent<colorpicker2>();
		Pick(firstColor);
		picker.SelectPreset(2);
		picker.SavePreset();
		gm.Confirmed();
		Assert.Equal(Scenes.PickerColors[0], gm.presetMotorcycleColor[2]);
		Assert.Equal(Scenes.PickerColors[0], picker.presetSlots[2].color);

		Pick(lastColor);
		picker.LoadPreset();
		gm.Confirmed();
		Assert.Equal(Scenes.PickerColors[0], Cube(0));

		gm = TestHost.StartGame(dir);
		Assert.Equal(Scenes.PickerColors[0], gm.presetMotorcycleColor[2]);
	}
}
