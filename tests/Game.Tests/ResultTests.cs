/*
 * Drives whole battles to their result screens through the BattleTest helpers and checks what each
 * outcome shows, pays, saves and logs. Wins check the score, stars, gold and max level. A first
 * pass also checks quest, achievement and leaderboard counters and analytics, and a replay checks
 * that nothing new is granted and that the rating prompt appears. Losses check the gold paid, the
 * X2 ad reward with and without fill, and rescue by diamonds or by an ad. Expected gold starts
 * from the 1750 that a fresh start gives.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultTests : BattleTest
{
	/// <summary>
	/// Reads the saved gold balance fresh on each use, so asserts see every payout.
	/// </summary>
	static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	/// <summary>
	/// Reads a quest or achievement counter saved under the enum member's name, or 0 when it was
	/// never set.
	/// </summary>
	static int Count(Enum counter) => PlayerPrefsManager.GetIntValue(counter.ToString(), 0);
	/// <summary>
	/// Reads whether a star toggle on the result screen is on.
	/// </summary>
	static bool On(string star) => Host.Find(star).GetComponent<Toggle>().isOn;
	/// <summary>
	/// True when an analytics event of that name was logged during the test.
	/// </summary>
	static bool Logged(string name) => FirebaseAnalytics.LoggedEvents.Any(e => e.Name == name);

	[Fact]
	public void WonStageShowsItsResultsPaysAndOffersTheNext()
	{
		var gc = Battle();
		Assert.True(Ends("Win"));
		int gold = gc.playerController.goldCollected;
		var texts = Host.Texts();
		Assert.Contains("210", texts);
		Assert.Contains("7/7", texts);
		Assert.Contains(gold.ToString(), texts);
		Assert.Contains("100", texts);
		// 1750 starting gold, plus the 100 shown on the screen, plus the gold picked up in flight.
		Assert.Equal(1750 + 100 + gold, Gold);
		Assert.True(!On("Star1") && On("Star2") && !On("Star3"));
		Assert.Equal(1, PlayerPrefsManager.playerMaxLevel);
		ZALDATO.ZALDATOScripts.THIS.ShowVideoReward(); // another screen's ad pays nothing here
		// Half a second lets any reward callback land before the balance is checked again.
		Engine.Run(0.5f);
		Assert.Equal(1750 + 100 + gold, Gold);
		Assert.True(Host.Tap("X2GoldButton"));
		// Doubling adds the collected gold once more, for 1750 + 100 + 2 × gold, after which the
		// win screen's gold button is no longer interactable.
		Assert.Equal(1750 + 100 + 2 * gold, Gold);
		Assert.False(Host.Find("Win/GoldButton").GetComponent<Button>().interactable);
		Assert.True(Host.Tap("NextButton"));
		Assert.Contains("STAGE 2", Host.Texts());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstPassCountsForQuestsAchievementsLeaderboardAndAnalytics()
	{
		// Runs before the battle and saves stars for the stages at index 1 and 2, as
		// Steps.Progress does; the counters expected below include them.
		var gc = Battle(saved: () =>
		{
			PlayerPrefsManager.UpdatePlayerLevelData(0, 2, 1, LevelType.Normal);
			PlayerPrefsManager.UpdatePlayerLevelData(0, 3, 2, LevelType.Normal);
		});
		Assert.True(Ends("Win"));
		Assert.Equal(1, Count(DailyQuestCounter.DailyPassedEasyStage));
		Assert.Equal(6, Count(AchievementCounter.CollectedStar));
		Assert.Equal(1, Count(AchievementCounter.AllMap));
		Assert.Equal(1, Count(AchievementCounter.GotLevel));
		Assert.Equal(gc.playerController.goldCollected, Count(AchievementCounter.CollectedGold));
		Assert.Equal(1f, Host.Find("NewHighscore").GetComponent<Image>().color.a);
		long best = 0;
		// The callback has run by the time best is read; 210 is the same score the first win
		// shows.
		Social.LoadScores("campaign", s => best = s.Single().value);
		Assert.Equal(210, best);
		var pass = FirebaseAnalytics.LoggedEvents.Single(e => e.Name == FirebaseAnalytics.EventLevelUp);
		Assert.Equal(1L, pass.Parameters.Single(p => p.Name == "level").Value);
		Assert.True(Logged("pass_stage_1"));
		// playCount stays 0 after a normal stage, while the special stage below reaches 1.
		Assert.Equal(0, PlayerPrefsManager.playCount);
	}

	[Fact]
	public void ReplayOfAClearedDifficultyGivesNoGiftAndMayAskForARating()
	{
		// Saves 9999 for stage index 0 before the battle, and the NewHighscore image then stays
		// hidden (alpha 0).
		var gc = Battle(saved: () =>
		{
			PlayerPrefsManager.UpdatePlayerLevelData(9999, 1, 0, LevelType.Normal);
			PlayerPrefsManager.playerMaxLevel = 1;
			PlayerPrefsManager.ratePoint = 0;
		});
		Assert.True(Ends("Win"));
		Assert.False(Shown("FirstPassGift"));
		Assert.Equal(0f, Host.Find("NewHighscore").GetComponent<Image>().color.a);
		// No 100 here: only the collected gold is added to the 1750.
		Assert.Equal(1750 + gc.playerController.goldCollected, Gold);
		Assert.Equal(1, PlayerPrefsManager.playerMaxLevel);
		Assert.False(Logged(FirebaseAnalytics.EventLevelUp));
		Assert.Contains("Rate us", Host.Texts());
		Assert.True(Host.Tap("CustomButton"));
		Assert.Contains("details?id=", Application.lastOpenedURL);
		Assert.Equal(-1, PlayerPrefsManager.ratePoint);
		Assert.True(Host.Tap("ReplayButton"));
		Assert.Contains("STAGE 1", Host.Texts());
	}

	// A special stage shows the interstitial on an odd play count; one that fails to load still leads to the result.
	[Fact]
	public void SpecialStageWinCountsForItsQuestAfterTheInterstitial()
	{
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		// The star goes to playerSpecialLevelDataList, and playerMaxLevel stays 0.
		Battle(0, 2, LevelType.Special);
		Assert.True(Ends("Win"));
		Assert.Equal(1, PlayerPrefsManager.playCount);
		Assert.Equal(1, Count(DailyQuestCounter.DailyPassedSpecialStage));
		Assert.Equal(3, PlayerPrefsManager.playerSpecialLevelDataList[0].star);
		Assert.Equal(0, PlayerPrefsManager.playerMaxLevel);
		Assert.True(Logged("pass_stage_special"));
	}

	[Fact]
	public void LostStagePaysItsGoldDoublesItByAdAndGoesBackToTheMap()
	{
		// With fire off, the single Kill(1) is the 1/7 the loss screen shows.
		var gc = Battle(fire: false);
		Kill(1);
		// Waits up to 10 seconds for the kill's gold to be picked up, so that gold can be recorded
		// before the death.
		Assert.True(Engine.RunUntil(() => gc.playerController.goldCollected > 0, 10));
		int gold = gc.playerController.goldCollected;
		Die();
		Assert.True(Ends("Lose", 10));
		Assert.Contains("1/7", Host.Texts());
		Assert.Contains("0%", Host.Texts());
		Assert.Equal(1750 + gold, Gold);
		Assert.Equal(1, PlayerPrefsManager.loseContinuous);
		Assert.True(Logged("lose_stage"));
		// With no fill, the X2 tap shows an info popup and leaves the button usable; clearing the
		// variable lets the second tap pay.
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		Assert.True(Host.Tap("X2GoldButton"));
		Assert.True(Shown("InfoPopup(Clone)/Panel"));
		Assert.True(Host.Find("Lose/X2GoldButton").GetComponent<Button>().interactable);
		Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
		Assert.True(Host.Tap("X2GoldButton"));
		Assert.Equal(1750 + 2 * gold, Gold);
		Assert.True(Host.Tap("Lose/HomeButton", 3));
		Assert.Equal("Menu", Host.Scene);
		Assert.True(Shown("Map"));
	}

	// Two rescues a stage, by diamonds or by an ad; the third loss ends it.
	[Fact]
	public void LostPlaneIsRescuedByDiamondsThenByAdThenTheStageIsLost()
	{
		Battle();
		PlayerPrefsManager.AddMoney(GameCurrencyType.Diamond, 3);
		Die();
		// The game pauses, with timeScale at 0, while the rescue offer is up.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Tap("PayButton"));
		// 3 diamonds were added and 1 is left after paying.
		Assert.Equal(1, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Diamond));
		Assert.False(Gc.gameEnded);
		Assert.True(Plane.shieldSpawner.shield.activeSelf);
		// The revived plane is the pooled one: its death is heard once (the finished game let go of it).
		var killed = (Delegate)typeof(Airplane).GetField("onKilled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Plane);
		// The invocation list holds each subscriber of the private delegate; exactly one means the
		// revive did not subscribe again.
		Assert.Single(killed.GetInvocationList());
		var counted = (Delegate)typeof(Player).GetField("onUpdateBulletCount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Plane);
		Assert.Single(counted.GetInvocationList());
		Die();
		Assert.True(Host.Tap("WatchAdButton"));
		Assert.False(Gc.gameEnded);
		// Turns off the rescue shield so the max-damage hit can kill the plane.
		Plane.shieldSpawner.Deactive();
		Plane.Hit(float.MaxValue);
		Assert.True(Ends("Lose", 3));
		// All three deaths count, rescued or not.
		Assert.Equal(3, PlayerPrefsManager.playerLevelDataList[0].diffLoseCounts[0]);
		Assert.Empty(Engine.Errors);
	}
}
