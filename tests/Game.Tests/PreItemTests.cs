using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PreItemTests : GameTest
{
	static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	static string Label(string path) => Host.Find(path).GetComponent<MyButton>().mainText.text;
	static bool Selected(string item) => Host.Find("Level/" + item).GetComponent<GameItem>().isSelected;

	// The stage panel of stage 1, from the menu's map.
	static void OpenStage()
	{
		StartGame();
		Assert.True(Host.Tap("CampaignButton"));
		Assert.True(Host.Tap("Level1/LevelNormal(Clone)"));
	}

	[Fact]
	public void ChosenBoostsArePaidWhenTheStageStarts()
	{
		OpenStage();
		Assert.True(Host.Tap("Level/SkillPreItem"));
		Assert.True(Host.Tap("Level/HealthPreItem"));
		Assert.True(Host.Tap("Level/DamangePreItem"));
		Assert.Equal("900", Label("Level/PreItemPrice"));
		Assert.True(Host.Tap("Level/DamangePreItem"));
		Assert.Equal(("700", true, false), (Label("Level/PreItemPrice"), Selected("HealthPreItem"), Selected("DamangePreItem")));
		Assert.Equal((1f, 0.2f, 0f), (PlayerPrefsManager.appliedPreItemSkill, PlayerPrefsManager.appliedPreItemHealth, PlayerPrefsManager.appliedPreItemAmmo));
		Assert.True(Host.Tap("Level/PlayButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay", 10));
		Assert.Equal((1050, 19), (Gold, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy)));
		Assert.Empty(Engine.Errors);
	}

	// Gold is asked before energy: short of gold, nothing is taken and the stage does not start.
	[Fact]
	public void BoostsBeyondTheGoldRefuseTheStart()
	{
		OpenStage();
		PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, 1000, -1);
		foreach (var item in new[] { "SkillPreItem", "HealthPreItem", "DamangePreItem", "SupportPreItem" }) Host.Tap("Level/" + item);
		Assert.Equal(Color.red, Host.Find("Level/PreItemPrice").GetComponent<MyButton>().mainText.color);
		Assert.True(Host.Tap("Level/PlayButton"));
		Assert.Contains("Not enough gold", Host.Texts());
		Engine.Run(2);
		Assert.Equal(("Menu", 750, 20), (Host.Scene, Gold, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy)));
	}

	[Fact]
	public void APackIsBoughtIntoTheStockWhichSelectsTheBoost()
	{
		OpenStage();
		Assert.True(Host.Tap("Level/PreItemShopButton"));
		Assert.Equal(("200", "1,000", "2,000"), (Label("Pack1/BuyButton"), Label("Pack5/BuyButton"), Label("Pack10/BuyButton")));
		Assert.Equal(GameData.PreItems[1].Description(), Host.Find("PreItemShop/description").GetComponent<Text>().text);
		Assert.True(Host.Tap("Pack5/BuyButton"));
		Assert.Equal((750, 5), (Gold, PlayerPrefsManager.playerPreItemAmmo));
		Assert.Equal("5", Host.Find("DamangeItem/StockButton/Count").GetComponent<Text>().text);
		Assert.Null(Host.Find("DamangeItem/BuyButton"));
		Assert.True(Host.Tap("HealthItem/BuyButton"));
		Assert.Equal(GameData.PreItems[2].Description(), Host.Find("PreItemShop/description").GetComponent<Text>().text);
		Assert.True(Host.Tap("Pack10/BuyButton"));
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
}
