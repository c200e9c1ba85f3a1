using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZALDATO;
using Xunit;

public class AdTests : GameTest
{
	const string NoAd = "No ad is available right now. Please try again later.";
	static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	static int Wished => FirebaseAnalytics.LoggedEvents.Count(e => e.Name == "add_to_wishlist");

	// First play: the help screen holds the stage still while the ad rules run.
	static CampaignSceneController Play()
	{
		StartGame();
		SceneManager.LoadScene("MainPlay");
		Engine.Run(0.5f);
		return UnityEngine.Object.FindObjectOfType<CampaignSceneController>();
	}

	// A stage won earlier leaves a gift on the map; it pays only through a rewarded video.
	static void OpenWinGift()
	{
		StartGame();
		PlayerPrefsManager.winCount = 1;
		Host.Tap("CampaignButton");
		Assert.True(Host.Tap("WinGift(Clone)", 2));
		Assert.Contains("Free gift", Host.Texts());
		Assert.True(Host.Tap("CustomButton"));
	}

	[Fact]
	public void WinGiftOnTheMapPaysAfterTheVideo()
	{
		OpenWinGift();
		Assert.Contains("You got a gift", Host.Texts());
		int total = Gold + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Diamond) + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy);
		Assert.True(Host.Tap("GetButton"));
		int after = Gold + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Diamond) + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy);
		Assert.Contains(after - total, new[] { 300, 5 });
		Assert.Null(Host.Find("WinGift(Clone)"));
		Assert.Equal(1, Wished);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WinGiftWithNoAdShowsTheErrorAndPaysNothing()
	{
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		OpenWinGift();
		Assert.Contains(NoAd, Host.Texts());
		Assert.DoesNotContain("You got a gift", Host.Texts());
		Assert.Equal(0, Wished);
	}

	[Fact]
	public void InterstitialOnOddPlaysFromSixthOrSpecialStageUnlessNoAd()
	{
		var c = Play();
		Assert.Equal(1, PlayerPrefsManager.playCount);
		int shown = 0;
		ZALDATOScripts.THIS.OnZALDATOAdsClose += t => shown += t == ZALDATOScripts.AD_TYPE.INTERSTITIAL ? 1 : 0;
		void Check(int plays, int level, LevelType type, bool ad, bool noAd = false)
		{
			PlayerPrefsManager.playCount = plays;
			PlayerPrefsManager.selectedLevel = level;
			PlayerPrefsManager.selectedLevelType = type;
			PlayerPrefsManager.noAd = noAd;
			shown = 0;
			c.ShowIntersialAd();
			Engine.Run(0.2f);
			Assert.Equal(ad ? 1 : 0, shown);
			// Without an ad the count starts again (no-ad players keep theirs).
			Assert.Equal(ad || noAd ? plays : 0, PlayerPrefsManager.playCount);
		}
		Check(1, 0, LevelType.Normal, false);
		Check(1, 5, LevelType.Normal, true);
		Check(2, 5, LevelType.Normal, false);
		Check(3, 0, LevelType.Special, true);
		Check(1, 5, LevelType.Normal, false, true);
	}

	[Fact]
	public void LoseVideoDoublesGoldOnceAndNoAdLetsTheButtonRetry()
	{
		var c = Play();
		var lose = c.losePanel.GetComponent<LosePopup>();
		int gold = Gold;
		lose.UpdateView(100, 1, 3, 0, 40);
		c.losePanel.Show();
		Assert.Equal(gold + 40, Gold);
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		Assert.True(Host.Tap("Lose/X2GoldButton"));
		Assert.Contains(NoAd, Host.Texts());
		Assert.Equal(gold + 40, Gold);
		Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
		Assert.True(Host.Tap("Lose/X2GoldButton"));
		Assert.Equal(gold + 80, Gold);
		Assert.False(Host.Tap("Lose/X2GoldButton"));
		Assert.False(Host.Tap("Lose/GoldButton"));
		Assert.Equal(1, Wished);
	}

	[Fact]
	public void RescueVideoRevivesAndNoAdHoldsTheCountdownUntilDismissed()
	{
		var c = Play();
		int passed = 0, revived = 0;
		c.rescuePanel.Show(() => passed++, () => revived++);
		Assert.True(Host.Tap("Rescue/WatchAdButton"));
		Assert.Equal(1, revived);
		Assert.Null(Host.Find("Rescue"));
		Assert.Equal(1, Wished);

		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		c.rescuePanel.Show(() => passed++, () => revived++);
		Assert.True(Host.Tap("Rescue/WatchAdButton"));
		Assert.Contains(NoAd, Host.Texts());
		Engine.Run(7);
		Assert.Equal(0, passed);
		Assert.True(Host.Tap("Panel/CloseButton"));
		Engine.Run(7);
		Assert.Equal(1, passed);
		Assert.Equal(1, revived);
		Assert.Empty(Engine.Errors);
	}
}
