using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TryOutTests : BattleTest
{
	// Only a plane not yet bought can be tried: the second one, at its top level; quitting from the pause returns to the shop on it.
	[Fact]
	public void ShopTryOutFliesTheViewedPlaneAtItsTopLevelThenReturnsToTheShop()
	{
		StartGame();
		Assert.True(Host.Tap("PlaneShopButton"));
		Assert.True(Object.FindObjectOfType<ShopSceneController>().itemContainer.transform.GetChild(1).GetComponent<Button>().Press());
		Assert.True(Host.Tap("TryOutButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "TryOut" && Gc.spawners != null, 10));
		Assert.Equal(DataManager.Instance.playerPlanes[1].levels[3].healthPoint, Plane.maxHealthPoint);
		Assert.True(Host.Tap("PauseButton"));
		Assert.Contains("Are you sure you want to quit?", Host.Texts());
		Assert.True(Host.Tap("CustomButton", 3));
		Assert.Equal("Menu", Host.Scene);
		Assert.True(Shown("PlaneShop"));
		Assert.Contains("HORNET", Host.Texts());
		Assert.Equal(PlaneSpec.PlayerPlaneState.Locked, PlayerPrefsManager.playerPlaneDataList[1].state);
		Assert.Equal(0, PlayerPrefsManager.playerLevelDataList[0].star);
		Assert.Empty(Engine.Errors);
	}
}
