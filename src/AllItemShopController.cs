/*
 * Turns in-app purchase results into in-game rewards, and runs a horizontally paged shop with
 * selectable tab buttons. Each purchase handler takes a Unity IAP Product and looks up or
 * hard-codes the reward. It credits the reward through PlayerPrefsManager, shows a gift popup
 * where relevant and reports the sale to GameAnalytics. Gold, diamond and energy amounts come from
 * inspector-edited dictionaries keyed by product id. The first purchase of each of those three
 * currencies also raises a one-time gift popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

/// <summary>
/// Serializable string-to-int map, so the pack size for each product id can be edited in the
/// inspector.
/// </summary>
[System.Serializable]
public class ProductDictionary : SerializableDictionaryBase<string, int>
{

}

public class AllItemShopController : MonoBehaviour {
	// Read when used: the engine gives no screen size to a component's constructor.
	private float screenWidth { get { return (float)Screen.width / (float)Screen.height * 1280; } }
	public GameItem[] tabButtons;
	public ScrollRect scrollRect;
	public RectTransform contentRect;

	/// <summary>
	/// Maps a product id to the amount credited; an id absent here makes the matching Buy method do
	/// nothing.
	/// </summary>
	public ProductDictionary diamondPacks = new ProductDictionary();
	public ProductDictionary energyPacks = new ProductDictionary();
	public ProductDictionary goldPacks = new ProductDictionary();

	/// <summary>
	/// Index of the selected tab; it starts at 0, so tab 0 is the one deselected on the first call.
	/// </summary>
	int currentIndex = 0;

	[EnumAction(typeof(AllItemTab))]
	public void UpdateTabButton(int index) {
		// The tab being left goes back to sibling slot 3 - index, so leaving tab 1 puts it at slot
		// 2. The chosen tab is then moved last, and UGUI draws the last sibling on top of the
		// others.
		tabButtons [currentIndex].isSelected = false;
		tabButtons [currentIndex].transform.SetSiblingIndex (3 - currentIndex);
		currentIndex = index;
		tabButtons [currentIndex].isSelected = true;
		tabButtons [currentIndex].transform.SetAsLastSibling ();
	}

	[EnumAction(typeof(AllItemTab))]
	public void SelectTab(int index) {
		UpdateTabButton (index);
		SnapToTab (index);
	}

	public void SnapToTab(int index) {
		// Forces the layout to be current before the content position is set.
		Canvas.ForceUpdateCanvases ();
		// One page per screen width, shifted left: with a width of 720, tab 2 gives x = -1440. The
		// y position is kept.
		float snapX = -(screenWidth * index);
		contentRect.anchoredPosition = new Vector2 (snapX, contentRect.anchoredPosition.y);
	}

	/// <summary>
	/// A null product, or an id missing from goldPacks, returns without crediting or logging
	/// anything.
	/// </summary>
	public void BuyGoldPack(Product product) {
		if (product == null) {
			return;
		}
		if (!goldPacks.ContainsKey (product.definition.id)) {
			return;
		}
		PlayerPrefsManager.AddMoney (GameCurrencyType.Gold, goldPacks [product.definition.id], 1);
		// The flag is set before the popup, so only the first gold purchase shows it; the popup
		// carries a MoneyGift of the pack's own amount.
		if (!PlayerPrefsManager.hasBuyGold) {
			PlayerPrefsManager.hasBuyGold = true;
			ShowFirstGift (GameCurrencyType.Gold, goldPacks [product.definition.id]);
		}
		GameAnalytics.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
	}


	/// <summary>
	/// Same flow as BuyGoldPack, using diamondPacks and the diamond first-purchase flag.
	/// </summary>
	public void BuyDiamondPack(Product product) {
		if (product == null) {
			return;
		}
		if (!diamondPacks.ContainsKey (product.definition.id)) {
			return;
		}
		PlayerPrefsManager.AddMoney (GameCurrencyType.Diamond, diamondPacks [product.definition.id], 1);
		if (!PlayerPrefsManager.hasBuyDiamond) {
			PlayerPrefsManager.hasBuyDiamond = true;
			ShowFirstGift (GameCurrencyType.Diamond, diamondPacks [product.definition.id]);
		}
		GameAnalytics.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
	}

	/// <summary>
	/// Same flow as BuyGoldPack, using energyPacks and the energy first-purchase flag.
	/// </summary>
	public void BuyEnergyPack(Product product) {
		if (product == null) {
			return;
		}
		if (!energyPacks.ContainsKey (product.definition.id)) {
			return;
		}
		PlayerPrefsManager.AddMoney (GameCurrencyType.Energy, energyPacks [product.definition.id], 1);
		if (!PlayerPrefsManager.hasBuyEnergy) {
			PlayerPrefsManager.hasBuyEnergy = true;
			ShowFirstGift (GameCurrencyType.Energy, energyPacks [product.definition.id]);
		}
		GameAnalytics.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
	}

	/// <summary>
	/// Wraps one currency amount in a MoneyGift and shows it in a new popup instantiated from
	/// DataManager's prefab.
	/// </summary>
	void ShowFirstGift(GameCurrencyType type, int value) {
		MoneyGift gift = new MoneyGift ();
		gift.reward = new GameCurrency (type, value);
		GiftPopup giftPopup = Instantiate (DataManager.Instance.giftPopupPrefab);
		giftPopup.Show (new Giftable[] {
			gift
		}, "Big SALE", "You got double value for first-time purchase!");
	}

	/// <summary>
	/// Sets the player plane entry at index 2 to Available, keeping its current level and unlocked
	/// skill, and adds 50000 gold; the product is used only for logging.
	/// </summary>
	public void BuyPlanePack(Product product) {
		PlaneSpec planeData = PlayerPrefsManager.playerPlaneDataList [2];
		PlayerPrefsManager.UpdatePlayerPlane (2, planeData.currentLevel,
			PlaneSpec.PlayerPlaneState.Available, planeData.unlockSkill);
		PlayerPrefsManager.AddMoney (GameCurrencyType.Gold, 50000, 1);
		GameAnalytics.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
	}

	public void BuyMedalPack1(Product product) {
		MoneyGift gift = new MoneyGift ();
		// Integer Random.Range excludes its upper bound, so the cast gives currency type 3, 4 or 5
		// with equal chance, one unit of it.
		gift.reward = new GameCurrency ((GameCurrencyType)UnityEngine.Random.Range(3, 6), 1);
		GiftPopup giftPopup = Instantiate (DataManager.Instance.giftPopupPrefab);
		giftPopup.Show (new Giftable[] {
			gift
		}, "", "You've got a medal");
	}

	/// <summary>
	/// Splits exactly five medals at random across purple, orange and red, and shows one gift for
	/// each colour with a non-zero count.
	/// </summary>
	public void BuyMedalPack5(Product product) {
		List<Giftable> gifts = new List<Giftable> ();
		int count = 5;

		// Each colour draws 0 to count inclusive from what remains. Purple 2 leaves 3, then orange
		// 1 leaves 2, so red gets 2. Red takes the rest, so the total is always 5.
		int purpleCount = UnityEngine.Random.Range (0, count + 1);
		count -= purpleCount;
		if (purpleCount > 0) {
			MoneyGift purple = new MoneyGift ();
			purple.reward = new GameCurrency (GameCurrencyType.PurpleMedal, purpleCount);
			gifts.Add (purple);
		}
		if (count > 0) {
			int orangeGiftCount = UnityEngine.Random.Range (0, count + 1);
			count -= orangeGiftCount;
			if (orangeGiftCount > 0) {
				MoneyGift orange = new MoneyGift ();
				orange.reward = new GameCurrency (GameCurrencyType.OrangeMedal, orangeGiftCount);
				gifts.Add (orange);
			}
			if (count > 0) {
				MoneyGift red = new MoneyGift ();
				red.reward = new GameCurrency (GameCurrencyType.RedMedal, count);
				gifts.Add (red);
			}
		}
		GiftPopup giftPopup = Instantiate (DataManager.Instance.giftPopupPrefab);
		giftPopup.Show (gifts.ToArray(), "", "You've got 5 medals");

		GameAnalytics.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
	}

	/// <summary>
	/// Fixed bundle of one medal of each colour plus 20000 gold, credited directly with no popup.
	/// </summary>
	public void BuyMedalPackCoin(Product product) {
		PlayerPrefsManager.AddMoney (GameCurrencyType.PurpleMedal, 1, 1);
		PlayerPrefsManager.AddMoney (GameCurrencyType.OrangeMedal, 1, 1);
		PlayerPrefsManager.AddMoney (GameCurrencyType.RedMedal, 1, 1);
		PlayerPrefsManager.AddMoney (GameCurrencyType.Gold, 20000, 1);

		GameAnalytics.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
	}

	public void BuyFail(Product product, PurchaseFailureReason fail) {
		// Only a duplicate transaction gets a message; every other failure reason returns with no
		// UI.
		if (fail == PurchaseFailureReason.DuplicateTransaction) {
			InfoPopup infoPopup = Instantiate (DataManager.Instance.infoPopupPrefab);
			infoPopup.Show (string.Empty, "You have purchased this product or this one is not available.",
				null, "GET");
		}
		
	}
}
