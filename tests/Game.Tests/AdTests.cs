using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZALDATO;
using Xunit;

public class AdTests : GameTest
{
	const string NoAd = "No ad is available right now. Please try again later.";

	// First play: the help screen holds the stage still while the ad rules run.
	static CampaignSceneController Play()
	{
		StartGame();
		SceneManager.LoadScene("MainPlay");
		Engine.Run(0.5f);
		return UnityEngine.Object.FindObjectOfType<CampaignSceneController>();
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
		// Level index 5 with one play shows an ad and two plays do not. A Special stage shows one
		// at level 0 with three plays.
		Check(1, 0, LevelType.Normal, false);
		Check(1, 5, LevelType.Normal, true);
		Check(2, 5, LevelType.Normal, false);
		Check(3, 0, LevelType.Special, true);
		Check(1, 5, LevelType.Normal, false, true);
	}

	[Fact]
	public void RescueWithNoAdHoldsTheCountdownUntilTheErrorIsDismissed()
	{
		var c = Play();
		int passed = 0, revived = 0;
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		c.rescuePanel.Show(() => passed++, () => revived++);
		Assert.True(Host.Tap("Rescue/WatchAdButton"));
		Assert.Contains(NoAd, Host.Texts());
		// Seven seconds with the error up still leave the pass callback unrun, and after Close
		// another seven run the countdown out.
		Engine.Run(7);
		Assert.Equal(0, passed);
		Assert.True(Host.Tap("Panel/CloseButton"));
		Engine.Run(7);
		Assert.Equal(1, passed);
		Assert.Equal(0, revived);
		Assert.Null(Host.Find("Rescue"));
		Assert.Empty(Engine.Errors);
	}
}
