using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	[Fact]
	public void RestartContinuesWhereThePlayerLeft()
	{
		StartGame();
		double firstRun = PlayerPrefsManager.firstRun;
		Host.Tap("DailyGiftButton");
		Host.Tap("DailyGift/CollectButton");
		Host.Tap("GiftPopup(Clone)/Panel/GetButton"); // day 1: 100 gold
		Host.Tap("DailyGift/CloseButton");
		Host.Tap("CampaignButton");
		Host.Tap("Level1/LevelNormal(Clone)");
		Host.Tap("Level/DamangePreItem");
		Host.Tap("Level/PlayButton");
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay", 5));
		Steps.Restart();
		Assert.Equal(firstRun, PlayerPrefsManager.firstRun); // not a fresh install again
		Assert.True(Steps.Has("1.6K") && Steps.Has("19/20")); // the top panel's gold and energy
		Assert.Equal(0.2f, PlayerPrefsManager.appliedPreItemAmmo);
		Assert.Equal(PlaneSpec.PlayerPlaneState.Available, PlayerPrefsManager.playerPlaneDataList[0].state);
		Assert.Equal(1, PlayerPrefsManager.receivedLoginReward);
		Assert.Equal(6, TutController.check_Step_tutorial); // the taps above walked the tutorial to the easy button
		Assert.Empty(Engine.Errors);
	}
}
