/*
 * Tests buying from the item shop through the store double. IAPButtonStoreManager.TestPays decides
 * whether the store pays. The first purchase on a tab shows a popup whose Get button pays the same
 * amount again, and that tab's badge is removed. Tabs select their page and scroll the content to
 * it, and each pack is checked for the goods it gives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ItemShopTests : GameTest
{
	static int Money(GameCurrencyType t) => PlayerPrefsManager.GetMoneyWithType(t);
	/// <summary>
	/// The three medal kinds are summed because a pack may give any mix of them.
	/// </summary>
	static int Medals => Money(GameCurrencyType.PurpleMedal) + Money(GameCurrencyType.OrangeMedal) + Money(GameCurrencyType.RedMedal);
	static AllItemShopController Shop => Object.FindObjectOfType<AllItemShopController>();

	// A store purchase, then the GET of the gift popup it may show.
	static void Buy(string id)
	{
		Assert.True(Host.Tap(id));
		Host.Tap("GiftPopup(Clone)/Panel/GetButton");
	}

	[Fact]
	public void GoldPackIsPaidOnlyByTheStoreAndTheFirstIsDoubled()
	{
		StartGame();
		Assert.True(Host.Tap("GoldButton"));
		Assert.True(Shop.tabButtons[0].isSelected);
		// With TestPays unset, the tap is handled but nothing is paid, so gold stays at 1750.
		Assert.True(Host.Tap("gold_pack_1"));
		Assert.Equal(1750, Money(GameCurrencyType.Gold));
		Assert.Null(Host.Find("GiftPopup(Clone)"));
		IAPButton.IAPButtonStoreManager.TestPays = true;
		Assert.True(Host.Tap("gold_pack_1"));
		// 1750 + 10000 from the pack; the popup's Get adds the doubling, 21750, and a later
		// purchase pays only 10000, giving 31750.
		Assert.Equal(11750, Money(GameCurrencyType.Gold));
		Assert.Contains("You got double value for first-time purchase!", Host.Texts());
		Assert.False(Host.Find("GoldTab/FirstTimeBadge"));
		Assert.True(Host.Find("DiamondTab/FirstTimeBadge"));
		Assert.True(Host.Tap("GiftPopup(Clone)/Panel/GetButton"));
		Assert.Equal(21750, Money(GameCurrencyType.Gold));
		Assert.True(Host.Tap("gold_pack_1"));
		Assert.Equal(31750, Money(GameCurrencyType.Gold));
		Assert.Null(Host.Find("GiftPopup(Clone)"));
		// The label keeps one decimal: 31750 is shown as 31.7K.
		Assert.Equal("31.7K", Host.Find("GoldButton").GetComponent<MyButton>().mainText.text);
		Assert.Empty(Engine.Errors);
	}

	// The top panel's buttons open the shop on their tab; a tab snaps the content to its page.
	[Fact]
	public void TabsSelectAndSnap()
	{
		StartGame();
		// Pages are 720 wide: tab 0 sits at 0, tab 1 at -720 and tab 2 at -1440.
		float X() => Host.Find("ItemShop/Scroll/Content").GetComponent<RectTransform>().anchoredPosition.x;
		Host.Tap("DiamondButton");
		Assert.Equal((true, false, -720f), (Shop.tabButtons[1].isSelected, Shop.tabButtons[0].isSelected, X()));
		Host.Tap("ItemShop/CloseButton");
		Host.Tap("EnergyButton");
		Assert.Equal((true, false, -1440f), (Shop.tabButtons[2].isSelected, Shop.tabButtons[1].isSelected, X()));
		Assert.True(Host.Tap("GoldTab"));
		Assert.Equal((true, false, 0f), (Shop.tabButtons[0].isSelected, Shop.tabButtons[2].isSelected, X()));
		// The selected tab is moved to the last child, and later siblings are drawn on top.
		Assert.Equal("GoldTab", Shop.transform.GetChild(Shop.transform.childCount - 1).name);
	}

	[Fact]
	public void EachPackGivesItsGoods()
	{
		StartGame();
		IAPButton.IAPButtonStoreManager.TestPays = true;
		Host.Tap("GoldButton");
		Buy("diamond_pack_2");
		Buy("energy_pack_1");
		// 20 energy at the start plus 20 from the pack gives 40.
		Assert.Equal((220, 40), (Money(GameCurrencyType.Diamond), Money(GameCurrencyType.Energy)));
		Buy("medal_pack_1");
		Assert.Equal(1, Medals);
		Buy("medal_pack_5");
		Assert.Equal(6, Medals);
		Buy("medal_pack_coin");
		Assert.Equal((9, 21750), (Medals, Money(GameCurrencyType.Gold)));
		Buy("plane_pack");
		// The plane pack makes plane 2 available and adds gold.
		Assert.Equal((PlaneSpec.PlayerPlaneState.Available, 71750), (PlayerPrefsManager.playerPlaneDataList[2].state, Money(GameCurrencyType.Gold)));
		Buy("starter_pack");
		Assert.Equal((81750, 60), (Money(GameCurrencyType.Gold), Money(GameCurrencyType.Energy)));
		Assert.False(PlayerPrefsManager.noAd);
		Buy("no_ads_pack");
		Assert.True(PlayerPrefsManager.noAd);
		Assert.Empty(Engine.Errors);
	}
}
