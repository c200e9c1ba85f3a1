/*
 * Tests the plane shop: upgrades priced level by level, buying a plane once gold is topped up from
 * the item shop, selecting it, and unlocking the skill for diamonds. Each refusal opens an info
 * popup whose custom button leads to the item shop tab for the missing currency. The helpers read
 * the shop by path, and View opens the shop if needed, presses plane i's row and runs half a
 * second so the panel has updated.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PlaneShopTests : GameTest
{
	static int Money(GameCurrencyType t) => PlayerPrefsManager.GetMoneyWithType(t);
	static int Gold => Money(GameCurrencyType.Gold);
	static PlaneSpec Plane(int i) => PlayerPrefsManager.playerPlaneDataList[i];
	/// <summary>
	/// True when the path exists under the shop.
	/// </summary>
	static bool Shown(string name) => Host.Find("PlaneShop/" + name);
	static string Text(string name) => Host.Find("PlaneShop/" + name).GetComponent<Text>().text;
	static bool Tab(int i) => Object.FindObjectOfType<AllItemShopController>().tabButtons[i].isSelected;

	// Opens the plane shop and taps plane i's row.
	static void View(int i)
	{
		if (!Shown("Items")) Assert.True(Host.Tap("PlaneShopButton"));
		// Rows are the children of Items, in the same order as playerPlaneDataList.
		Assert.True(Host.Find("PlaneShop/Items").transform.GetChild(i).GetComponent<Button>().Press());
		Engine.Run(0.5f);
	}

	[Fact]
	public void UpgradeThenBuyAPlaneWithShopGoldAndSelectIt()
	{
		StartGame();
		Assert.True(Host.Tap("PlaneShopButton"));
		Assert.Equal(("LV. 1", true, false), (Text("levelText"), Shown("selectedImage"), Shown("SelectButton")));
		Assert.True(Host.Tap("UpgradeButton"));
		// currentLevel is counted from 0, so level index 1 shows as "LV. 2"; the upgrade leaves
		// 1250 gold.
		Assert.Equal((1250, 1, "LV. 2"), (Gold, Plane(0).currentLevel, Text("levelText")));
		View(1);
		Assert.Equal(("HORNET", "?"), (Text("nameText"), Text("upgradeHealthText")));
		// A plane not owned offers buy and try-out but no upgrade.
		Assert.Equal((true, true, false), (Shown("BuyButton"), Shown("TryOutButton"), Shown("UpgradeButton")));
		Assert.True(Host.Tap("BuyButton"));
		// Without enough gold the purchase is refused, and the popup's button opens the item shop
		// on tab 0.
		Assert.Equal(PlaneSpec.PlayerPlaneState.Locked, Plane(1).state);
		Assert.True(Host.Tap("InfoPopup(Clone)/Panel/CustomButton"));
		Assert.True(Tab(0));
		// TestPays makes the gold pack purchase succeed.
		IAPButton.IAPButtonStoreManager.TestPays = true;
		Assert.True(Host.Tap("gold_pack_1"));
		Host.Tap("GiftPopup(Clone)/Panel/GetButton");
		Host.Tap("ItemShop/CloseButton");
		Assert.True(Host.Tap("BuyButton"));
		Assert.Equal((19250, PlaneSpec.PlayerPlaneState.Available), (Gold, Plane(1).state));
		Assert.True(Host.Tap("SelectButton"));
		Assert.Equal(1, PlayerPrefsManager.selectedAirplane);
		Assert.True(Shown("selectedImage"));
		Assert.NotNull(Host.Find("PlayerPlane/Hornet(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	// The next level's price is asked each time; a refusal keeps the level; the last level ends upgrades and counts for the achievement.
	[Fact]
	public void UpgradesStopAtTheMaxLevel()
	{
		StartGame();
		View(0);
		Host.Tap("UpgradeButton");
		Host.Tap("UpgradeButton");
		// 1250 before the second upgrade and 250 after it put that upgrade at 1000 gold.
		Assert.Equal((250, 2), (Gold, Plane(0).currentLevel));
		Assert.True(Host.Tap("UpgradeButton"));
		Assert.Equal((250, 2), (Gold, Plane(0).currentLevel));
		Assert.NotNull(Host.Find("InfoPopup(Clone)"));
		// 250 plus 1250 is exactly the next price, leaving 0 after the upgrade.
		PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, 1250);
		Host.Tap("InfoPopup(Clone)/Panel/CloseButton");
		Assert.True(Host.Tap("UpgradeButton"));
		Assert.Equal((0, 3), (Gold, Plane(0).currentLevel));
		// At level index 3 the shop shows MAX and hides the upgrade button.
		Assert.Equal(("LV. MAX", "MAX", false), (Text("levelText"), Text("upgradeMainGunText"), Shown("UpgradeButton")));
		Assert.Equal(1, PlayerPrefsManager.GetIntValue(AchievementCounter.MaxUpgrade.ToString(), 0));
		Assert.Empty(Engine.Errors);
	}

	// The skill opens at the plane's skill level; it is paid in diamonds, and a refusal offers the diamond shop.
	[Fact]
	public void SkillUnlocksAtItsLevelForDiamonds()
	{
		StartGame();
		View(0);
		// Below level 2 only the "Available at Lv2" notice shows, not the price.
		Assert.Equal((true, false), (Shown("SkillUnavailable"), Shown("SkillPriceButton")));
		Assert.Equal("Available\nat Lv2", Host.Find("SkillUnavailable").GetComponent<MyButton>().mainText.text);
		Host.Tap("UpgradeButton");
		Assert.Equal((false, true), (Shown("SkillUnavailable"), Shown("SkillPriceButton")));
		Assert.True(Host.Tap("SkillPriceButton"));
		Assert.False(Plane(0).unlockSkill);
		Assert.True(Host.Tap("InfoPopup(Clone)/Panel/CustomButton"));
		// Refused for lack of diamonds, the popup leads to tab 1.
		Assert.True(Tab(1));
		Host.Tap("ItemShop/CloseButton");
		PlayerPrefsManager.AddMoney(GameCurrencyType.Diamond, 25);
		Assert.True(Host.Tap("SkillPriceButton"));
		// After 25 diamonds were added, unlocking leaves 5 and hides the price button.
		Assert.Equal((true, 5, false), (Plane(0).unlockSkill, Money(GameCurrencyType.Diamond), Shown("SkillPriceButton")));
		Assert.Empty(Engine.Errors);
	}
}
