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

	[Fact]
	public void ListsKeepTheirEntriesAndBestResults()
	{
		StartGame();
		PlayerPrefsManager.playerMaxLevel = 1;
		Assert.True(PlayerPrefsManager.UpdatePlayerLevelData(500, 2, 1, LevelType.Normal));
		Assert.False(PlayerPrefsManager.UpdatePlayerLevelData(300, 3, 1, LevelType.Normal)); // more stars, lower score
		PlayerPrefsManager.IncreasePlayerLevelLoseCount(1, 2, LevelType.Normal);
		PlayerPrefsManager.IncreasePlayerLevelLoseCount(1, 2, LevelType.Normal);
		PlayerPrefsManager.UpdatePlayerLevelData(100, 1, 0, LevelType.Special);
		PlayerPrefsManager.UpdatePlayerPlane(2, 3, PlaneSpec.PlayerPlaneState.Available, true);
		PlayerPrefsManager.receivedOnlineReward = new[] { 1, 0, 1 };
		PlayerPrefsManager.inviteFriends = new[] { "ann", "bob" };
		PlayerPrefsManager.todayQuests = new[] { 3, 1, 4 };
		Steps.Restart();
		var level = PlayerPrefsManager.playerLevelDataList[1];
		Assert.Equal((3, 500, 2), (level.star, level.score, level.diffLoseCounts[2]));
		Assert.Equal(3, PlayerPrefsManager.playerLevelDataList.Count);
		Assert.Equal(600, PlayerPrefsManager.PlayerTotalScore());
		var plane = PlayerPrefsManager.playerPlaneDataList[2];
		Assert.Equal((3, PlaneSpec.PlayerPlaneState.Available, true), (plane.currentLevel, plane.state, plane.unlockSkill));
		Assert.Equal(new[] { 1, 0, 1 }, PlayerPrefsManager.receivedOnlineReward);
		Assert.Equal(new[] { "ann", "bob" }, PlayerPrefsManager.inviteFriends);
		Assert.Equal(new[] { 3, 1, 4 }, PlayerPrefsManager.todayQuests);
		Host.Tap("CampaignButton");
		Assert.Equal(3, Host.Find("Level2/LevelNormal(Clone)").GetComponent<Level>().stars.Count(s => s.activeSelf));
		Assert.True(Steps.Has("3/9"));
	}
}
