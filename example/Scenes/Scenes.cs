/*
 * Builds every scene from code when Unity loads a scene by name. Install hooks
 * SceneManager.sceneLoaded once and routes each known name to a builder. Controller and Kept make
 * inactive roots that are activated only after setup. Screen makes hidden popups with their close
 * button first, Prefab and Cached build template objects once per name, and Fill gives a component
 * children for its still-empty public view fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZALDATO;
using Object = UnityEngine.Object;

// The game's scenes, built in code when SceneManager raises sceneLoaded (what loading a Unity scene file does).
public static partial class Scenes
{
	/// <summary>
	/// Set by the first Install call. Later calls return early, so the handler is never added
	/// twice, which would build each scene twice.
	/// </summary>
	static bool installed;

	public static void Install()
	{
		if (installed) return;
		installed = true;
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			// A scene name outside these four builds nothing.
			switch (scene.name)
			{
				case "Splash": Splash(); break;
				case "Menu": Menu(); break;
				case "MainPlay": MainPlay(); break;
				case "TryOut": TryOut(); break;
			}
		};
	}

	// The objects the first scene keeps across scene loads, then the splash controller.
	public static void Splash()
	{
		Kept<GoogleAnalyticManager>(g => g.gameObject.AddComponent<GoogleAnalyticsV4>());
		Kept<Session>();
		Kept<LocalNotificationManager>();
		Kept<SoundManager>();
		Kept<ZALDATOScripts>();
		// The quest list and daily cap come from GameData and are set while the object is still
		// inactive.
		Kept<DailyQuestManager>(d => { d.quests = GameData.Quests; d.maxQuestEachDay = GameData.QuestsPerDay; });
		Kept<NetworkSync>();
		Controller<SplashSceneController>("Splash").gameObject.SetActive(true);
	}

	// The menu tutorial's overlay, kept across scene loads; each Menu hands it its own controls (the links at the end of Menu()).
	static void Tutorial()
	{
		Kept<TutController>(t =>
		{
			// Each public GameObject field of TutController gets a child under the tutorial
			// object, named after the field and carrying a Canvas.
			foreach (var f in typeof(TutController).GetFields())
				if (f.FieldType == typeof(GameObject)) f.SetValue(t, Ui.Add<Canvas>(f.Name, t.transform).gameObject);
			t.obj_shadowPanel.SetActive(false);
			t.obj_Tut_Eff = Cached("TutorialPointer", () =>
			{
				var p = Engine.Prefab("TutorialPointer");
				for (int i = 0; i < 3; i++) Ui.Node("Pointer" + i, p.transform);
				return p;
			});
		});
	}

	/// <summary>
	/// Makes an inactive object named after T and lets setup fill it. It then activates the object
	/// so Awake sees the setup; with no setup it is activated as it is.
	/// </summary>
	static T Kept<T>(Action<T> setup = null) where T : Component
	{
		var c = Ui.Panel<T>(typeof(T).Name);
		setup?.Invoke(c);
		c.gameObject.SetActive(true);
		return c;
	}

	/// <summary>
	/// Keyed by name only, so two Cached calls with the same name but different T would make the
	/// second one's cast fail.
	/// </summary>
	static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

	// UI prefabs are made once per engine life (assets die on Engine.Reset, then they are made again).
	static T Cached<T>(string name, Func<T> make) where T : Object
	{
		// The second test is Unity's object check: an entry whose object has been destroyed counts
		// as absent, so make runs again and its result replaces the entry.
		if (cache.TryGetValue(name, out var o) && o) return (T)o;
		T made = make();
		cache[name] = made;
		return made;
	}

	/// <summary>
	/// build receives the GameObject from Engine.Prefab for the name. Its return value, not that
	/// GameObject, is what gets cached.
	/// </summary>
	static T Prefab<T>(string name, Func<GameObject, T> build) where T : Object => Cached(name, () => build(Engine.Prefab(name)));

	static T Controller<T>(string name) where T : SceneController
	{
		var sc = Ui.Panel<T>(name);
		sc.loadingPopupPrefab = Cached("LoadingPopup", Popups.Loading);
		// Each controller gets its own popups list; the scene builders append the screens the back
		// key closes.
		sc.popups = new List<GameObject>();
		sc.gameObject.AddComponent<Canvas>();
		sc.gameObject.AddComponent<SceneObject>().sceneName = name;
		return sc;
	}

	static void MainCamera()
	{
		// The camera has no parent and sits at z -10.
		var c = Ui.Add<Camera>("Main Camera", null);
		c.gameObject.tag = "MainCamera";
		c.transform.position = new Vector3(0, 0, -10);
	}

	// A screen or popup of the scene: hidden, with its close button first among its buttons.
	static UIController Screen(string name, Transform parent, bool close = true)
	{
		var s = Ui.Add<UIController>(name, parent, false);
		s.gameObject.AddComponent<Canvas>();
		s.gameObject.AddComponent<SceneObject>().sceneName = name;
		// Added before any other child, so the close button is the first Button under the screen;
		// Menu relies on this when it looks up buttons.
		if (close) Ui.Button("CloseButton", s.transform, s.Hide);
		return s;
	}

	static void On(UIController s, UnityAction show, UnityAction hide = null)
	{
		if (show != null) s.onShow.AddPersistentListener(show);
		if (hide != null) s.onHide.AddPersistentListener(hide);
	}

	static T Go<T>(T b, SceneController sc, QuickViewScreen screen) where T : Button
	{
		// The screen's enum value is passed as the fixed int argument of QuickGoToScreen.
		b.onClick.AddPersistentListener<int>(sc.QuickGoToScreen, (int)screen);
		return b;
	}

	static Button Tap(Button b, UnityAction a)
	{
		b.onClick.AddPersistentListener(a);
		return b;
	}

	// Fills the still-empty public view fields (texts, images, sliders, toggles, containers, hidden objects)
	// with child objects named after them.
	static T Fill<T>(T c) where T : Component
	{
		foreach (var f in c.GetType().GetFields())
		{
			// Static and readonly fields are skipped, and so is any field already holding a live
			// Unity object. A field holding a destroyed object counts as empty and is filled
			// again.
			if (f.IsStatic || f.IsInitOnly || (f.GetValue(c) is Object o && o)) continue;
			Type t = f.FieldType;
			Transform p = c.transform;
			// The field's exact type picks the child: a Text field named title gets a Text child
			// named title, and GameObject fields get an inactive child. Fields of any other type
			// stay as they are.
			object v = t == typeof(Text) ? Ui.Text(f.Name, p)
				: t == typeof(Image) ? Ui.Image(f.Name, p)
				: t == typeof(Slider) ? Ui.Slider(f.Name, p)
				: t == typeof(Toggle) ? Ui.Toggle(f.Name, p)
				: t == typeof(Transform) ? Ui.Node(f.Name, p).transform
				: t == typeof(GameObject) ? Ui.Node(f.Name, p, false)
				: null;
			if (v != null) f.SetValue(c, v);
		}
		return c;
	}

	static MyButton[] Rewards(Transform t) => new[] { Ui.MyButton("Reward1", t), Ui.MyButton("Reward2", t), Ui.MyButton("Reward3", t) };

	/// <summary>
	/// Array.Find yields null when GameData.PreItems has no item of that type.
	/// </summary>
	static PreItem Pre(PreItemType type) => Array.Find(GameData.PreItems, i => i.type == type);

	// The stage panel (menu map and end of a stage): difficulty, plane, pre-items, play.
	static LevelPanel LevelCanvas(Transform parent, SceneController sc, UIController preShop, UnityAction<PreItem> openShop)
	{
		var canvas = Screen("Level", parent);
		var p = canvas.gameObject.AddComponent<LevelPanel>();
		var t = canvas.transform;
		p.sceneController = sc;
		GameItem Diff(string name, int d)
		{
			var i = Ui.Item<GameItem>(name, t);
			i.GetComponent<Button>().onClick.AddPersistentListener<int>(p.SelectDiff, d);
			return i;
		}
		// Difficulty is passed as 0, 1 and 2, from easy to hard.
		p.easyButton = Diff("Easy", 0);
		p.normalButton = Diff("Normal", 1);
		p.hardButton = Diff("Hard", 2);
		GameItem Boost(PreItemType type)
		{
			var i = Ui.Item<GameItem>(type + "PreItem", t);
			i.GetComponent<Button>().onClick.AddPersistentListener<PreItem>(p.TogglePreItem, Pre(type));
			return i;
		}
		p.supportPreItem = Boost(PreItemType.Support);
		p.ammoPreItem = Boost(PreItemType.Damange);
		p.healthPreItem = Boost(PreItemType.Health);
		p.skillPreItem = Boost(PreItemType.Skill);
		p.playButton = Ui.Button("PlayButton", t, p.Play);
		p.shopButton = Ui.Button("ShopButton", t, p.GoToShop);
		p.nextPlaneButton = Ui.Button("NextPlane", t, p.NextPlane).gameObject;
		p.prevPlaneButton = Ui.Button("PrevPlane", t, p.PrevPlane).gameObject;
		p.preItemPriceButton = Ui.MyButton("PreItemPrice", t);
		p.walkthroughButtons = new Button[0];
		// The button first shows the pre-item shop, then opens it on the Damange item.
		Tap(Ui.Button("PreItemShopButton", t, preShop.Show), () => openShop(Pre(PreItemType.Damange)));
		// A row per stocked item: its stock applies the boost for this stage, its buy opens the shop on its packs.
		foreach (var type in new[] { PreItemType.Damange, PreItemType.Health, PreItemType.Skill })
		{
			var c = Ui.Add<PreItemController>(type + "Item", t);
			c.item = Pre(type);
			c.itemImage = Ui.Image("Image", c.transform);
			c.buyButton = Tap(Ui.Button("BuyButton", c.transform, preShop.Show), () => openShop(c.item));
			c.stockButton = Ui.Button("StockButton", c.transform);
			Ui.Text("Count", c.stockButton.transform);
			// The stock button passes true to both SelectItem and UpdateButton, while the select
			// button passes false to both.
			c.stockButton.onClick.AddPersistentListener<bool>(c.SelectItem, true);
			c.stockButton.onClick.AddPersistentListener<bool>(c.UpdateButton, true);
			c.selectButton = Ui.Button("SelectButton", c.transform);
			c.selectButton.onClick.AddPersistentListener<bool>(c.SelectItem, false);
			c.selectButton.onClick.AddPersistentListener<bool>(c.UpdateButton, false);
		}
		return Fill(p);
	}

	// The pre-item shop: the packs of the item in view.
	static PreItemShopPanel PreItemShop(Transform parent)
	{
		var s = Screen("PreItemShop", parent);
		var p = s.gameObject.AddComponent<PreItemShopPanel>();
		p.packs = new PreItemPack[3];
		// Pack i holds quantities[i], so the packs are Pack1, Pack5 and Pack10 with quantities 1,
		// 5 and 10.
		int[] quantities = { 1, 5, 10 };
		for (int i = 0; i < 3; i++)
		{
			var pack = p.packs[i] = Ui.Add<PreItemPack>("Pack" + quantities[i], s.transform);
			pack.quantity = quantities[i];
			pack.image = Ui.Image("Image", pack.transform);
			pack.buyButton = Ui.MyButton("BuyButton", pack.transform, pack.BuyItem);
		}
		return Fill(p);
	}

	// The gold / diamond / energy shop with its store buttons (menu adds the starter and no-ad packs).
	static AllItemShopController ItemShop(Transform parent, MenuSceneController menu = null)
	{
		var s = Screen("ItemShop", parent);
		var c = s.gameObject.AddComponent<AllItemShopController>();
		c.scrollRect = Ui.Add<ScrollRect>("Scroll", s.transform);
		var content = c.contentRect = c.scrollRect.content = Ui.Rect("Content", c.scrollRect.transform);
		c.scrollRect.horizontal = true;
		c.tabButtons = new GameItem[3];
		for (int i = 0; i < 3; i++)
		{
			// Tab i is named from AllItemTab value i, and its badge uses GameCurrencyType value i,
			// so both enums are read by the same index.
			var tab = c.tabButtons[i] = Ui.Item<GameItem>((AllItemTab)i + "Tab", s.transform);
			tab.GetComponent<Button>().onClick.AddPersistentListener<int>(c.SelectTab, i);
			Ui.Add<InAppFirstTimeCheck>("FirstTimeBadge", tab.transform).type = (GameCurrencyType)i;
		}
		// Iap puts a button under the scroll content with an IAPButton for the product id. A click
		// calls Buy, and purchase completion and failure go to the given handlers.
		void Iap(string id, UnityAction<Product> done, UnityAction<Product, PurchaseFailureReason> fail)
		{
			var b = Ui.Button(id, content);
			var iap = b.gameObject.AddComponent<IAPButton>();
			iap.productId = id;
			b.onClick.AddPersistentListener(iap.Buy);
			iap.onPurchaseComplete.AddPersistentListener(done);
			iap.onPurchaseFailed.AddPersistentListener(fail);
		}
		void Packs(ProductDictionary d, UnityAction<Product> buy, string kind, params int[] amounts)
		{
			for (int i = 0; i < amounts.Length; i++)
			{
				// Product ids run kind_pack_1 upward, and each maps to its amount in the
				// dictionary; for example, diamond_pack_2 maps to 110.
				string id = kind + "_pack_" + (i + 1);
				d[id] = amounts[i];
				Iap(id, buy, c.BuyFail);
			}
		}
		Packs(c.goldPacks, c.BuyGoldPack, "gold", 10000, 55000, 120000);
		Packs(c.diamondPacks, c.BuyDiamondPack, "diamond", 20, 110, 240);
		Packs(c.energyPacks, c.BuyEnergyPack, "energy", 10, 30, 60);
		Iap("plane_pack", c.BuyPlanePack, c.BuyFail);
		Iap("medal_pack_1", c.BuyMedalPack1, c.BuyFail);
		Iap("medal_pack_5", c.BuyMedalPack5, c.BuyFail);
		Iap("medal_pack_coin", c.BuyMedalPackCoin, c.BuyFail);
		// menu defaults to null, so the check fails in the play scenes.
		if (menu)
		{
			Iap("starter_pack", menu.BuyStarterPack, menu.BuyFail);
			Iap("no_ads_pack", menu.BuyNoAdPack, menu.BuyFail);
		}
		return c;
	}
}
