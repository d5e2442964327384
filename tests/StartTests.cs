/*
 * Boots the game from its first scene to the main menu and checks first-start setup, offline
 * start-up and the main menu buttons. The first test boots twice on one save folder. This shows
 * that the cash grant, the welcome prompt and the consent screens appear only on the first start,
 * and that cash spent in between is kept. Marking the online service unreachable before Boot makes
 * the game start signed out.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartGivesCashWelcomeAndIdOnlyOnce()
	{
		string dir = TestHost.Fresh();
		gameManagerSingleton gm = TestHost.StartGame(dir);

		Assert.Equal(5201314, gameManagerSingleton.currency);
		// The grant is written to storage as well as held in memory.
		Assert.Equal(5201314, GamePlayerPrefs.GetInt("Currency", 0));
		Assert.True(gm.SingleConfirmScreen.enabled);
		Assert.StartsWith("Welcome!", gm.SingleConfirmScreenTxt.text);
		Assert.True(gm.playfabLoggedIn);
		Assert.Equal("ID: " + gm.playfabPlayerId, TestHost.Text("PlayFab ID").text);
		Assert.Equal(gm.gameVersion, TestHost.Text("Bundle ID").text);
		Assert.Equal("$1.99", gm.fortyKCostText.text);
		Assert.Equal("$4.99", gm.doubleCashCostText.text);
		Assert.True(gm.GdprCanvas.enabled);

		gm.GdprShowMoreInfo();
		Assert.True(gm.GdprCanvas2.enabled);
		// Accepting consent closes both consent canvases.
		gm.UpdateGDPR(true);
		Assert.False(gm.GdprCanvas.enabled || gm.GdprCanvas2.enabled);
		// 5201314 - 1314 = 5200000, which is checked after the restart.
		gm.CurrencyTake(1314);
		Assert.Empty(Host.Errors);

		gm = TestHost.StartGame(dir);
		Assert.Equal(5200000, gameManagerSingleton.currency);
		Assert.False(gm.SingleConfirmScreen.enabled);
		Assert.False(gm.GdprCanvas.enabled);
	}

	[Fact]
	public void OfflineStartStillReachesTheMenu()
	{
		TestHost.Fresh();
		PlayFab.PlayFabClientAPI.Reachable = false;
		// Boot starts the game on the folder Fresh just made, with no further reset after
		// Reachable is cleared.
		gameManagerSingleton gm = TestHost.Boot();
		Assert.False(gm.playfabLoggedIn);
		Assert.Equal("OFFLINE. Sync unavailable", TestHost.Text("PlayFab ID").text);
		Assert.Equal("OffLine", TestHost.Text("dailyRewardTimer").text);
		gm.CurrencyGive(10);
		// A change made while signed out sets the UnsavedPlayfabChanges flag in storage.
		Assert.Equal(1, GamePlayerPrefs.GetInt("UnsavedPlayfabChanges", 0));
	}

	[Fact]
	public void MainMenuQuitPromptAndSceneButtons()
	{
		gameManagerSingleton gm = TestHost.StartGame();
		var menu = GameObject.Find("StartMenu").GetComponent<menuscript>();

		TestHost.Press("StartMenu", "ExitPress");
		Assert.True(menu.quitMenu.enabled);
		TestHost.Press("StartMenu", "NoPress");
		Assert.False(menu.quitMenu.enabled);

		TestHost.Press("StartMenu", "Options");
		Assert.True(gm.optionsScreen.enabled);
		gm.OptionsScreenDisable();
		TestHost.Press("StartMenu", "Credits");
		Assert.True(gm.creditsScreen.enabled);
		gm.CreditsScreenDisable();

		TestHost.Press("StartMenu", "DayRun");
		// BeginFade is called here only to read the fade's length. The scene stays MainMenu until
		// just before the fade ends and is ShowRoom just after.
		float fade = GameObject.Find("FPSandFadeContainer").GetComponent<fadeScript>().BeginFade(1);
		Host.Run(fade - 0.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("ShowRoom", Application.loadedLevelName);

		TestHost.Load("MainMenu");
		TestHost.Press("StartMenu", "CustomizeAvatar");
		Host.Run(fade + 0.1f);
		Assert.Equal("AvatarConfiguration", Application.loadedLevelName);

		TestHost.Load("MainMenu");
		TestHost.Press("StartMenu", "ExitGame");
		// ExitGame asks the host to quit.
		Assert.True(Host.Quit);
	}
}
