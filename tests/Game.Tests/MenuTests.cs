/*
 * Checks the main menu's buttons and the back key. One test asks for the energy shop before start
 * and expects the item shop already open on tab 2, then opens and closes the plane shop, the rank
 * and the map in turn. The other stacks four screens and expects each Back to close only the top
 * one, then a quit prompt that a further Back dismisses.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Index of the selected tab button, or -1 if none is selected.
	/// </summary>
	static int Tab() => System.Array.FindIndex(Host.Find("ItemShop").GetComponent<AllItemShopController>().tabButtons, t => t.isSelected);

	[Fact]
	public void MenuButtonsOpenTheirScreens()
	{
		PlayerPrefsManager.quickViewScreen = QuickViewScreen.EnergyShop; // asked for before the menu loaded
		StartGame();
		Assert.Equal(2, Tab());
		// A new player flies the Falcon, shown as the first child under the menu's plane.
		Assert.Equal("Falcon(Clone)", Host.Find("Menu/PlayerPlane").transform.GetChild(0).name);
		Host.Tap("ItemShop/CloseButton");
		foreach (var (button, screen) in new[] { ("PlaneShopButton", "PlaneShop"), ("RankButton", "Rank"), ("CampaignButton", "Map") })
		{
			Assert.True(Host.Tap(button));
			Assert.NotNull(Host.Find(screen));
			Assert.True(Host.Tap(screen + "/CloseButton"));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BackKeyClosesTheTopScreenThenAsksToQuit()
	{
		StartGame();
		Host.Tap("CampaignButton");
		Host.Tap("Level1/LevelNormal(Clone)");
		Host.Tap("Level/PreItemShopButton");
		// Tapping a locked stage here adds an info popup on top of the stack.
		Host.Tap("Level2/LevelNormal(Clone)");
		Assert.True(Steps.Has("Stage locked"));
		foreach (var screen in new[] { "InfoPopup(Clone)/Panel", "PreItemShop", "Level", "Map" })
		{
			Assert.NotNull(Host.Find(screen));
			Steps.Back();
			Assert.Null(Host.Find(screen));
			Assert.False(Steps.Has("Are you sure you want to quit?"));
		}
		Steps.Back();
		Assert.True(Steps.Has("Are you sure you want to quit?"));
		Steps.Back();
		Assert.False(Steps.Has("Are you sure you want to quit?"));
	}
}
