using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstLaunchGivesStartingGoldAndFirstPlaneThenLoadsMenu()
	{
		StartGame();
		Assert.Equal("Menu", Host.Scene);
		Assert.Equal(1750, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold));
		Assert.Equal(PlaneSpec.PlayerPlaneState.Available, PlayerPrefsManager.playerPlaneDataList[0].state);
		Assert.NotEqual(-1, PlayerPrefsManager.firstRun);
		Assert.Empty(Engine.Errors);
	}
}
