/*
 * Tests the stage panel opened from the campaign map. Saved stars decide which difficulties can be
 * chosen and which mission is shown. The tests cover pre-items and their summed price, browsing
 * planes with a locked one leading to the shop, and the gold and energy charged or refused when
 * play is pressed.
 */
using UnityEngine;
using Xunit;

public class LevelPanelTests : GameTest
{
	/// <summary>
	/// Looks the panel up again on each access; the Level panel must exist.
	/// </summary>
	static LevelPanel Panel => Host.Find("Level").GetComponent<LevelPanel>();
	static int Gold => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
	static int Energy => PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy);
	/// <summary>
	/// A stage's mission at index i, where the index is the difficulty.
	/// </summary>
	static string Mission(int level, int i) => DataManager.Instance.gameLevels[level].missions[i].Description();
	static string Price => Panel.preItemPriceButton.mainText.text;

	/// <summary>
	/// Opens the map only if it is not already shown, so tests can reopen a marker after closing
	/// the panel.
	/// </summary>
	static void Open(string marker)
	{
		if (!Host.Find("Map")) Host.Tap("CampaignButton");
		Assert.True(Host.Tap(marker));
	}

	[Fact]
	public void PlayChargesPreItemsAndEnergy()
	{
		StartGame();
		Open("Level1/LevelNormal(Clone)");
		var p = Panel;
		Assert.True(Steps.Has("STAGE 1"));
		Assert.Equal(Mission(0, 0), p.description.text);
		Assert.True(p.easyButton.isSelected && p.normalButton.isUnavailable && p.hardButton.isUnavailable);
		Assert.Equal(("800", "FALCON"), (p.planeHPText.text, p.planeNameText.text));
		Assert.False(p.prevPlaneButton.activeSelf);
		Assert.True(Host.Tap("Level/DamangePreItem"));
		Assert.True(Host.Tap("Level/SkillPreItem"));
		// Damage and skill together cost 700; dropping skill leaves 200, the damage pre-item
		// alone.
		Assert.Equal(("700", "Active"), (Price, p.preItemType.text));
		Assert.True(Host.Tap("Level/SkillPreItem")); // a second tap drops it
		Assert.Equal(("200", 0f), (Price, PlayerPrefsManager.appliedPreItemSkill));
		Assert.True(Host.Tap("Level/PlayButton"));
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay", 5));
		// 1750 - 200 for the damage pre-item, and one energy point for the stage.
		Assert.Equal(1550, Gold);
		Assert.Equal(19, Energy);
		Assert.Equal(0.2f, PlayerPrefsManager.appliedPreItemAmmo);
		Assert.Equal(LevelType.Normal, PlayerPrefsManager.selectedLevelType);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StarsChooseMissionAndDifficulty()
	{
		// The saved progress gives stage 1 three stars and stage 2 one, as the asserts show.
		Steps.Progress(1, 3, 1);
		Open("Level1/LevelNormal(Clone)");
		var p = Panel;
		Assert.True(p.hardButton.isSelected && p.star3.isOn);
		Assert.Equal(2, PlayerPrefsManager.selectedLevelDifficulty); // 3 stars still mean the hard mission
		Assert.Equal(Mission(0, 2), p.description.text);
		Host.Tap("Level/CloseButton");
		Open("Level2/LevelNormal(Clone)");
		Assert.True(p.normalButton.isSelected && p.star1.isOn && !p.star2.isOn);
		Assert.Equal(Mission(1, 1), p.description.text);
		Assert.True(Host.Tap("Level/Hard")); // not earned yet
		Assert.True(p.diffInfo.activeSelf && p.normalButton.isSelected);
		Assert.Equal(1, PlayerPrefsManager.selectedLevelDifficulty);
		Host.Tap("Level/Easy");
		Assert.True(p.easyButton.isSelected && !p.normalButton.isSelected);
		Assert.Equal(0, PlayerPrefsManager.selectedLevelDifficulty);
		Assert.Equal(Mission(1, 0), p.description.text);
	}

	[Fact]
	public void PlanesBrowseAndLockedOneLeadsToShop()
	{
		StartGame();
		PlayerPrefsManager.UpdatePlayerPlane(1, 0, PlaneSpec.PlayerPlaneState.Available, false); // Hornet bought
		Open("Level1/LevelNormal(Clone)");
		var p = Panel;
		Host.Tap("Level/NextPlane");
		Host.Tap("Level/NextPlane");
		Assert.Equal("1000", p.planeHPText.text);
		Assert.True(p.lockImage.activeSelf && p.shopButton.gameObject.activeSelf && !p.playButton.gameObject.activeSelf);
		// Drawn while hidden, the locked plane still offers the shop alone.
		p.gameObject.SetActive(false);
		// Redraws while inactive, to check the buttons still come out right.
		p.ViewPlane();
		Assert.True(p.shopButton.gameObject.activeSelf && !p.playButton.gameObject.activeSelf);
		p.gameObject.SetActive(true);
		// The locked plane is the last one, so there is no next button.
		Assert.False(p.nextPlaneButton.activeSelf);
		Assert.True(Host.Tap("Level/ShopButton"));
		// The shop opens on the locked plane that was being viewed.
		Assert.Equal(2, PlayerPrefsManager.viewedPlane);
		Assert.NotNull(Host.Find("PlaneShop"));
		Host.Tap("PlaneShop/CloseButton");
		Host.Tap("Level/PrevPlane");
		Assert.Equal("900", p.planeHPText.text);
		var menuPlane = Host.Find("Menu/PlayerPlane").transform;
		Assert.True(Host.Tap("Level/PlayButton", 0));
		Assert.Equal(1, PlayerPrefsManager.selectedAirplane);
		Assert.Equal("Hornet(Clone)", menuPlane.GetChild(menuPlane.childCount - 1).name); // the menu shows it
	}

	[Fact]
	public void PreItemsBeyondTheGoldShowRedAndResetWithEachStage()
	{
		StartGame();
		Open("Level1/LevelNormal(Clone)");
		var p = Panel;
		Host.Tap("Level/SkillPreItem");
		Assert.NotEqual(Color.red, p.preItemPriceButton.mainText.color);
		PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, 1350, -1);
		Host.Tap("Level/HealthPreItem");
		Assert.Equal("700", Price);
		// 1750 - 1350 leaves 400 gold, short of the 700 price, so the price turns red.
		Assert.Equal(Color.red, p.preItemPriceButton.mainText.color); // 400 gold is short
		Host.Tap("Level/CloseButton");
		Open("Level1/LevelNormal(Clone)");
		// Reopening the stage clears the pre-items chosen before.
		Assert.Equal("0", Price);
		Assert.False(p.skillPreItem.isSelected);
		Assert.Equal(0, PlayerPrefsManager.appliedPreItemSkill + PlayerPrefsManager.appliedPreItemHealth);
	}

	[Fact]
	public void PlayRefusesAndOffersTheShop()
	{
		StartGame();
		Open("Level1/LevelNormal(Clone)");
		AllItemShopController Shop() => Host.Find("ItemShop").GetComponent<AllItemShopController>();
		// Leaves 100 gold, short of the 200 damage pre-item.
		PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, 1650, -1);
		Host.Tap("Level/DamangePreItem");
		Host.Tap("Level/PlayButton");
		Assert.True(Steps.Has("Do you want to get more gold?"));
		Assert.True(Host.Tap("CustomButton"));
		Assert.True(Shop().tabButtons[0].isSelected);
		Host.Tap("ItemShop/CloseButton");
		PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, 400);
		// Gold is back to 500 but energy is now 0, so play is refused for energy instead.
		PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, 20, -1);
		Host.Tap("Level/PlayButton", 2);
		Assert.True(Steps.Has("Do you want to get more energy?"));
		Host.Tap("CustomButton");
		Assert.True(Shop().tabButtons[2].isSelected);
		// Nothing is charged when play is refused.
		Assert.Equal(500, Gold); // gold passed but nothing is taken when energy fails
		Assert.Equal("Menu", Host.Scene);
	}

	[Fact]
	public void SpecialStageCostsSpecialEnergy()
	{
		Steps.Progress(1);
		Open("Special1/LevelSpecial(Clone)");
		Assert.True(Host.Tap("Level/PlayButton"));
		// A special stage takes energyCostSpecial from the 20 points.
		Assert.Equal(20 - DataManager.Instance.energyCostSpecial, Energy);
	}
}
