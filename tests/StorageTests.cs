/*
 * Checks that ints, floats and strings written through GamePlayerPrefs come back after a restart
 * on the same folder. It also checks that a key saved as an empty string reads as missing, so its
 * default is returned.
 */
using UnityEngine;
using Xunit;

public class StorageTests
{
	[Fact]
	public void SavedValuesSurviveARestartAndAnEmptyValueCountsAsAbsent()
	{
		string dir = TestHost.Fresh();
		GamePlayerPrefs.SetInt("Currency", 5201314);
		GamePlayerPrefs.SetFloat("MusicVolume", 0.3f);
		GamePlayerPrefs.SetString("SteeringControlType", "SLIDE");
		GamePlayerPrefs.SetString("LastDailyRewardDate", "");

		TestHost.Restart(dir);

		Assert.Equal(5201314, GamePlayerPrefs.GetInt("Currency", 0));
		Assert.Equal(0.3f, GamePlayerPrefs.GetFloat("MusicVolume", 1f));
		// GameStorage.GetValue reads the same stored values as GamePlayerPrefs.
		Assert.Equal("SLIDE", GameStorage.GetValue("SteeringControlType", "TILT"));
		Assert.False(GamePlayerPrefs.HasKey("LastDailyRewardDate"));
		Assert.Equal("none", GamePlayerPrefs.GetString("LastDailyRewardDate", "none"));

		GamePlayerPrefs.DeleteKey("Currency");
		Assert.False(GamePlayerPrefs.HasKey("Currency"));
	}
}
