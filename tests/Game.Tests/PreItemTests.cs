/*
 * Tests the pre-battle boosts on stage 1's panel. Buying a pack adds to the ammo stock, and
 * tapping the stock button applies a 0.2 boost and swaps in a select button that takes it back
 * off. A pack the player cannot afford is refused and its popup opens the item shop. In battle the
 * chosen boosts change the player plane's health and bullet damage.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PreItemTests : GameTest
{
	static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	/// <summary>
	/// Reads the main text of a MyButton at the given path.
	/// </summary>
	static string Label(string path) => Host.Find(path).GetComponent<MyButton>().mainText.text;

	// The stage panel of stage 1, from the menu's map.
	static void OpenStage()
	{
		StartGame();
		Assert.True(Host.Tap("CampaignButton"));
		Assert.True(Host.Tap("Level1/LevelNormal(Clone)"));
	}

	[Fact]
	public void APackIsBoughtIntoTheStockWhichSelectsTheBoost()
	{
		OpenStage();
		Assert.True(Host.Tap("Level/PreItemShopButton"));
		// Packs of 1, 5 and 10 are priced 200, 1,000 and 2,000.
		Assert.Equal(("200", "1,000", "2,000"), (Label("Pack1/BuyButton"), Label("Pack5/BuyButton"), Label("Pack10/BuyButton")));
		Assert.Equal(GameData.PreItems[1].Description(), Host.Find("PreItemShop/description").GetComponent<Text>().text);
		Assert.True(Host.Tap("Pack5/BuyButton"));
		Assert.Equal((750, 5), (Gold, PlayerPrefsManager.playerPreItemAmmo));
		// Once stock exists, the stock button with its count replaces the damage item's buy
		// button.
		Assert.Equal("5", Host.Find("DamangeItem/StockButton/Count").GetComponent<Text>().text);
		Assert.Null(Host.Find("DamangeItem/BuyButton"));
		Assert.True(Host.Tap("HealthItem/BuyButton"));
		Assert.Equal(GameData.PreItems[2].Description(), Host.Find("PreItemShop/description").GetComponent<Text>().text);
		Assert.True(Host.Tap("Pack10/BuyButton"));
		// With 750 gold the 10-pack is refused and the health stock stays at 0.
		Assert.Equal((750, 0), (Gold, PlayerPrefsManager.playerPreItemHealth));
		Assert.True(Host.Tap("InfoPopup(Clone)/Panel/CustomButton"));
		Assert.True(Host.Find("ItemShop"));
		Host.Tap("ItemShop/CloseButton");
		Assert.True(Host.Tap("DamangeItem/StockButton"));
		Assert.Equal((0.2f, true), (PlayerPrefsManager.appliedPreItemAmmo, (bool)Host.Find("DamangeItem/SelectButton")));
		Assert.True(Host.Tap("DamangeItem/SelectButton"));
		Assert.Equal((0f, true), (PlayerPrefsManager.appliedPreItemAmmo, (bool)Host.Find("DamangeItem/StockButton")));
		Assert.Empty(Engine.Errors);
	}

	// What the stage panel shows chosen is flown, a visit to the shop between; a boost from the stock uses one from it, a bought one leaves it.
	[Fact]
	public void ChosenBoostsAreFlownAndOnlyThoseFromTheStockSpendIt()
	{
		OpenStage();
		// Both stocks are set to 2 to show which one battle consumes.
		PlayerPrefsManager.playerPreItemAmmo = 2;
		PlayerPrefsManager.playerPreItemHealth = 2;
		Assert.True(Host.Tap("Level/HealthPreItem"));
		Assert.True(Host.Tap("DamangeItem/StockButton"));
		Assert.True(Host.Tap("Level/PreItemShopButton"));
		Assert.True(Host.Tap("PreItemShop/CloseButton"));
		Assert.True(Host.Tap("Level/PlayButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay" && Object.FindObjectOfType<Player>(), 10));
		var plane = Object.FindObjectOfType<Player>();
		// The plane flies with the boosted values 960 health and 12 bullet damage.
		Assert.Equal(960, plane.maxHealthPoint, 3);
		Assert.Equal(12, plane.bulletDamage, 3);
		// Ammo came from the stock and drops to 1, while the bought health boost leaves its stock
		// at 2.
		Assert.Equal((1550, 1, 2), (Gold, PlayerPrefsManager.playerPreItemAmmo, PlayerPrefsManager.playerPreItemHealth));
		Assert.Empty(Engine.Errors);
	}
}
