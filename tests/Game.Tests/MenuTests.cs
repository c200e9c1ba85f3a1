using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static int Tab() => System.Array.FindIndex(Host.Find("ItemShop").GetComponent<AllItemShopController>().tabButtons, t => t.isSelected);

	[Fact]
	public void MenuButtonsOpenTheirScreens()
	{
		PlayerPrefsManager.quickViewScreen = QuickViewScreen.EnergyShop; // asked for before the menu loaded
		StartGame();
		Assert.Equal(2, Tab());
		Assert.Equal("Falcon(Clone)", Host.Find("Menu/PlayerPlane").transform.GetChild(0).name);
		Host.Tap("ItemShop/CloseButton");
		foreach (var (button, screen, tab) in new[] { ("GoldButton", "ItemShop", 0), ("DiamondButton", "ItemShop", 1),
			("PlaneShopButton", "PlaneShop", -1), ("RankButton", "Rank", -1), ("CampaignButton", "Map", -1) })
		{
			Assert.True(Host.Tap(button));
			Assert.NotNull(Host.Find(screen));
			if (tab >= 0) Assert.Equal(tab, Tab());
			Assert.True(Host.Tap(screen + "/CloseButton"));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BackKeyClosesThePopupThenAsksToQuit()
	{
		StartGame();
		Host.Tap("CampaignButton");
		Host.Tap("Level2/LevelNormal(Clone)");
		Assert.True(Steps.Has("Stage locked"));
		Steps.Back();
		Assert.False(Steps.Has("Stage locked"));
		Assert.False(Steps.Has("Are you sure you want to quit?"));
		Steps.Back();
		Assert.True(Steps.Has("Are you sure you want to quit?"));
		Steps.Back();
		Assert.False(Steps.Has("Are you sure you want to quit?"));
	}
}
