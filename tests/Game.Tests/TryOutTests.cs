using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TryOutTests : BattleTest
{
	static void TryOut()
	{
		StartGame();
		Assert.True(Host.Tap("PlaneShopButton"));
		// Only a plane not yet bought can be tried: the second one.
		Assert.True(Object.FindObjectOfType<ShopSceneController>().itemContainer.transform.GetChild(1).GetComponent<Button>().Press());
		Assert.True(Host.Tap("TryOutButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "TryOut" && Gc.spawners != null, 10));
	}

	[Fact]
	public void ShopTryOutFliesTheViewedPlaneAtItsTopLevelThenReturnsToTheShop()
	{
		TryOut();
		Assert.Equal(DataManager.Instance.playerPlanes[1].levels[3].healthPoint, Plane.maxHealthPoint);
		Assert.True(Engine.RunUntil(() => Host.Scene == "Menu", 30));
		Assert.True(Shown("PlaneShop"));
		Assert.Contains("HORNET(CLONE)", Host.Texts());
		Assert.Equal(0, PlayerPrefsManager.playerLevelDataList[0].star);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PausingATryOutAsksToQuitThenReturnsToTheShop()
	{
		TryOut();
		Assert.True(Host.Tap("PauseButton"));
		Assert.Contains("Are you sure you want to quit?", Host.Texts());
		Assert.True(Host.Tap("CustomButton", 3));
		Assert.Equal("Menu", Host.Scene);
		Assert.True(Shown("PlaneShop"));
	}
}
