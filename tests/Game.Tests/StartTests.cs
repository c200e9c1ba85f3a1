using System;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstLaunchGivesStartingGoldAndFirstPlaneThenLoadsMenu()
	{
		PlayerPrefs.SetInt("moneyGold", 99); // left by an old install: a fresh start wipes it
		PlayerPrefs.SetInt("playerMaxLevel", 2);
		StartGame();
		Assert.Equal("Menu", Host.Scene);
		Assert.Equal(1750, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold));
		Assert.Equal(0, PlayerPrefsManager.playerMaxLevel);
		Assert.Equal(PlaneSpec.PlayerPlaneState.Available, PlayerPrefsManager.playerPlaneDataList[0].state);
		Assert.InRange(DateTime.UtcNow.ToJavaTimeStamp() - PlayerPrefsManager.firstRun, 0, 60000);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RetentionLogsEachPassedMilestoneOnce()
	{
		PlayerPrefsManager.firstRun = DateTime.UtcNow.AddDays(-15).ToJavaTimeStamp();
		StartGame();
		Assert.Equal(3, PlayerPrefsManager.retentionIndex); // days 1, 7 and 14 passed, 30 not yet
		Assert.Equal(0, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold)); // not a fresh install
		Steps.Restart();
		Assert.Equal(3, PlayerPrefsManager.retentionIndex);
	}

	[Fact]
	public void UpdatePromptHoldsMenuUntilClosed()
	{
		// A blank message gets the generic text and is never forced.
		Environment.SetEnvironmentVariable("ADS_UPDATE_MESSAGE", " ");
		Environment.SetEnvironmentVariable("ADS_FORCE_UPDATE", "1");
		Assert.False(Host.Start());
		Assert.Equal("Splash", Host.Scene);
		Assert.Contains("A new version has been released. We recommend you update to it.", Host.Texts());
		Assert.True(Host.Tap("InfoPopup(Clone)/Panel/CloseButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "Menu", 5));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ForcedUpdateCannotBeClosed()
	{
		Environment.SetEnvironmentVariable("ADS_UPDATE_MESSAGE", "{\"en\":\"Please update\",\"fr\":\"Mettez à jour\"}");
		Environment.SetEnvironmentVariable("ADS_FORCE_UPDATE", "1");
		Assert.False(Host.Start());
		Assert.Contains("Please update", Host.Texts());
		Assert.Null(Host.Find("InfoPopup(Clone)/Panel/CloseButton"));
		Assert.True(Host.Tap("CustomButton", 3));
		Assert.Contains("com.example.spaceshooter", Application.lastOpenedURL);
		Assert.NotNull(Host.Find("CustomButton"));
		Assert.Equal("Splash", Host.Scene);
	}
}

// Shared by the menu, map, level panel, tutorial and progress tests.
static class Steps
{
	// Quits and starts again over the same saved PlayerPrefs.
	public static void Restart()
	{
		Engine.Reset();
		PlayerPrefsManager.quickViewScreen = QuickViewScreen.None;
		Assert.True(Host.Start());
	}

	// A first launch, then saved progress as finished stages leave it (Restart builds the map from it).
	public static void Progress(int maxLevel, params int[] stars)
	{
		Assert.True(Host.Start());
		PlayerPrefsManager.playerMaxLevel = maxLevel;
		for (int i = 0; i < stars.Length; i++) PlayerPrefsManager.UpdatePlayerLevelData(100, stars[i], i, LevelType.Normal);
	}

	public static bool Has(string text) => Array.IndexOf(Host.Texts(), text) >= 0;

	// Closes the popup on top with the back key.
	public static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.5f);
	}
}
