/*
 * Builds the menu scene under one controller object that stays inactive until every field is set.
 * It creates the top bar, the buttons that jump to screens, and a set of hidden screens, each
 * wired to its controller's handlers through persistent listeners. The map's marker spots are laid
 * out from the level counts in DataManager. The screens are then listed for the back key and the
 * root is activated, so Awake runs on filled fields. Last, the kept tutorial is pointed at this
 * menu's controls by reflection.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Menu()
	{
		var data = DataManager.Instance;
		MainCamera();
		// Controller returns an inactive root, so no component added below it gets Awake until the
		// root is activated near the end.
		var menu = Controller<MenuSceneController>("Menu");
		var root = menu.transform;
		menu.playerPlane = Ui.Node("PlayerPlane", root).transform;

		var top = Ui.Add<TopPanel>("TopPanel", root);
		// Go registers QuickGoToScreen with the screen's enum value as its int argument and
		// returns the same button, so the result can go straight into the panel's field.
		top.goldButton = Go(Ui.MyButton("GoldButton", top.transform), menu, QuickViewScreen.GoldShop);
		top.diamondButton = Go(Ui.MyButton("DiamondButton", top.transform), menu, QuickViewScreen.DiamondShop);
		Go(Ui.Button("EnergyButton", top.transform), menu, QuickViewScreen.EnergyShop);
		Fill(top);

		var campaignButton = Go(Ui.Button("CampaignButton", root), menu, QuickViewScreen.Map);
		var planeShopButton = Go(Ui.Button("PlaneShopButton", root), menu, QuickViewScreen.PlaneShop);
		Fill(planeShopButton.gameObject.AddComponent<UpgradeCheck>());
		Go(Ui.Button("RankButton", root), menu, QuickViewScreen.Rank);
		Ui.Button("RateButton", root, menu.Rate);

		// Item shop and pre-item shop.
		var itemShop = menu.allItemShopController = ItemShop(root, menu);
		menu.allItemShopCanvas = itemShop.GetComponent<UIController>();
		var map = Ui.Add<MapSceneController>("MapController", root);
		var preShop = map.preItemShopPanel = PreItemShop(root);

		// Map: markers are built by MapSceneController.Awake on the positions below; MapView refreshes it when shown.
		var mapCanvas = menu.mapCanvas = Screen("Map", root);
		On(mapCanvas, null, map.OnUnview);
		map.sceneController = menu;
		map.scrollRect = Ui.Add<ScrollRect>("Scroll", mapCanvas.transform);
		map.scrollRect.horizontal = true;
		var content = map.contentRect = map.scrollRect.content = Ui.Rect("Content", map.scrollRect.transform);
		int n = data.gameLevels.Length, m = data.specialLevels.Length;
		// Width grows by 180 per level from 400 and never drops under 720: 10 levels give 400 +
		// 1800 = 2200, while 1 level would give 580 and is raised to 720.
		content.sizeDelta = new Vector2(Math.Max(720, 400 + 180 * n), 1280);
		// Spots makes count empty rects named name1, name2, and so on under the content, stepping
		// step along x from 200 and alternating between y and -y, so the spots zigzag.
		RectTransform[] Spots(string name, int count, float y, float step)
		{
			var r = new RectTransform[count];
			for (int i = 0; i < count; i++) r[i] = Ui.Rect(name + (i + 1), content, 200 + step * i, i % 2 == 0 ? y : -y);
			return r;
		}
		// Level i sits at x = 200 + 180i, so Level1 is at (200, 150) and Level2 at (380, -150).
		// The last of n levels lands at 20 + 180n, which leaves at least 380 before the content's
		// right edge.
		map.levelPositions = Spots("Level", n, 150, 180);
		map.specialPositions = Spots("Special", m, 450, 540);
		// The three gift spots are spread by a third of the width: with width 2200 the step is
		// about 733, giving x of 200, 933 and 1667 at y 300, -300 and 300.
		map.giftPositions = Spots("Gift", 3, 300, content.sizeDelta.x / 3);
		map.lineContainer = Ui.Node("Lines", content);
		map.linePrefab = Prefab("Line", g => { g.AddComponent<RectTransform>().sizeDelta = new Vector2(0, 8); return g.AddComponent<RawImage>(); });
		map.planeThumb = Ui.Rect("PlaneThumb", content);
		map.unlockAreaDict = new UnlockArea();
		// One hidden area node per group of five levels, keyed by the group's first level index:
		// 12 levels give keys 0, 5 and 10, named Area1, Area2 and Area3.
		for (int i = 0; i < n; i += 5) map.unlockAreaDict[i] = Ui.Node("Area" + (i / 5 + 1), content, false);
		map.levelNormalPrefab = LevelMarker("LevelNormal");
		map.levelBossPrefab = LevelMarker("LevelBoss");
		map.levelSpecialPrefab = LevelMarker("LevelSpecial");
		map.giftPrefab = Prefab("WinGift", g =>
		{
			var w = g.AddComponent<WinGiftController>();
			w.animator = g.AddComponent<Animator>();
			g.AddComponent<Button>().onClick.AddPersistentListener(w.ReceiveGift);
			return w;
		}).gameObject;
		map.feedbackCanvas = Screen("Feedback", root);
		map.starTotal = Ui.Text("StarTotal", mapCanvas.transform);
		Ui.Add<MapView>("View", mapCanvas.transform).sceneController = map;
		var preShopCanvas = preShop.GetComponent<UIController>();
		var levelPanel = map.levelPanel = LevelCanvas(root, menu, preShopCanvas, map.OpenPreItemShop);
		map.levelCanvas = levelPanel.GetComponent<UIController>();

		// Plane shop.
		var planeShop = menu.planeShopCanvas = Screen("PlaneShop", root);
		var shop = planeShop.gameObject.AddComponent<ShopSceneController>();
		On(planeShop, shop.OnView, shop.OnUnview);
		var st = planeShop.transform;
		shop.sceneController = menu;
		shop.upgradeItems = new GameObject[4];
		for (int i = 0; i < 3; i++) shop.upgradeItems[i] = Ui.Node("UpgradeItem" + (i + 1), st, false);
		shop.buyButton = Ui.MyButton("BuyButton", st, shop.UnlockItem);
		shop.selectButton = Ui.Button("SelectButton", st, shop.SelectItem);
		shop.upgradeButton = Ui.MyButton("UpgradeButton", st, shop.UpgradePlane);
		shop.upgradeItems[3] = shop.upgradeButton.gameObject; // hidden with the next level's stats
		// Tap adds a second listener after shop.TryOut, so the same tap also loads the TryOut
		// scene through the menu controller.
		shop.tryoutButton = Tap(Ui.Button("TryOutButton", st, shop.TryOut), () => menu.LoadScene("TryOut"));
		shop.skillPriceButton = Ui.MyButton("SkillPriceButton", st, shop.UnlockSkill);
		shop.skillUnavailable = Ui.MyButton("SkillUnavailable", st);
		shop.itemPrefab = Prefab("PlaneItem", g => Ui.Item<GameItem>(g));
		shop.itemContainer = Ui.Node("Items", st);
		// The shop's preview plane stops firing while the item shop covers it.
		menu.allItemShopCanvas.onShow.AddPersistentListener<bool>(shop.OnVisionChange, true);
		menu.allItemShopCanvas.onHide.AddPersistentListener<bool>(shop.OnVisionChange, false);
		Fill(shop);

		// Rank, achievements, daily quests.
		var rankCanvas = menu.rankCanvas = Screen("Rank", root);
		var rank = rankCanvas.gameObject.AddComponent<RankSceneController>();
		On(rankCanvas, rank.OnView, rank.OnUnview);
		rank.rankItemPrefab = Prefab("RankItem", g => Fill(g.AddComponent<RankItem>()));
		rank.borderItemPrefab = Prefab("RankBorder", g => g.transform).gameObject;
		Ui.Button("LeaderboardButton", rankCanvas.transform, menu.ShowLeaderBoardDefaultUI);
		Fill(rank);

		var achCanvas = Screen("Achievements", root);
		var ach = achCanvas.gameObject.AddComponent<AchievementsSceneController>();
		On(achCanvas, ach.UpdateView, ach.OnUnview);
		ach.itemContainer = Ui.Node("Items", achCanvas.transform);
		// A row of the achievement and daily quest lists: its reward slots and a get button.
		T Row<T>(string name) where T : Component => Prefab(name, g =>
		{
			var i = g.AddComponent<T>();
			Ui.Set(i, "rewards", Rewards(g.transform));
			Ui.Set(i, "getButton", Ui.Button("GetButton", g.transform));
			return Fill(i);
		});
		ach.itemPrefab = Row<AchievementItem>("AchievementItem");
		Ui.Button("AchievementsButton", root, achCanvas.Show);

		var questCanvas = Screen("DailyQuests", root);
		var quests = questCanvas.gameObject.AddComponent<DailyQuestsSceneController>();
		On(questCanvas, quests.UpdateView, quests.OnUnview);
		quests.itemContainer = Ui.Node("Items", questCanvas.transform);
		quests.itemPrefab = Row<DailyQuestItem>("DailyQuestItem");
		Ui.Button("DailyQuestsButton", root, questCanvas.Show);

		// Daily gift, online gift, invite, settings.
		var giftCanvas = Screen("DailyGift", root);
		var gift = giftCanvas.gameObject.AddComponent<DailyGiftPanel>();
		gift.itemContainer = Ui.Node("Items", giftCanvas.transform).transform;
		gift.itemPrefab = Prefab("DailyGiftItem", g =>
		{
			g.AddComponent<Canvas>();
			var i = Ui.Item<DailyGiftItem>(g);
			i.indexText = Ui.Text("Day", g.transform);
			return i;
		});
		gift.collectButton = Ui.Button("CollectButton", giftCanvas.transform);
		var giftButton = Ui.Button("DailyGiftButton", root, giftCanvas.Show);
		Fill(giftButton.gameObject.AddComponent<DailyGiftController>());

		var onlineCanvas = Screen("OnlineGift", root);
		var online = onlineCanvas.gameObject.AddComponent<OnlineGiftPanel>();
		On(onlineCanvas, online.OnView, online.OnUnview);
		online.itemContainer = Ui.Node("Items", onlineCanvas.transform).transform;
		online.itemPrefab = Prefab("OnlineGiftItem", g =>
		{
			var i = g.AddComponent<OnlineGiftItem>();
			i.rewardButton = Ui.MyButton("RewardButton", g.transform);
			i.getButton = Ui.Button("GetButton", g.transform);
			return Fill(i);
		});
		Fill(Ui.Button("OnlineGiftButton", root, onlineCanvas.Show).gameObject.AddComponent<OnlineGiftController>());

		var inviteCanvas = Screen("Invite", root);
		var invite = inviteCanvas.gameObject.AddComponent<InviteFBPanel>();
		var it = inviteCanvas.transform;
		invite.collectButton = Ui.Button("CollectButton", it, invite.ReceiveInviteReward);
		invite.loginButton = Ui.MyButton("LoginButton", it, invite.LoginFB);
		invite.inviteButton = Ui.Button("InviteButton", it, invite.InviteFBFriends);
		// Both invite arrays are sized by the invite gift count, so index i of rewardItems and
		// countText belong to the same gift. For example, 3 gifts give Reward1 to Reward3 and
		// Count1 to Count3.
		int k = data.inviteGifts.Length;
		invite.rewardItems = new GameItem[k];
		invite.countText = new Text[k];
		for (int i = 0; i < k; i++)
		{
			invite.rewardItems[i] = Ui.Item<GameItem>("Reward" + (i + 1), it);
			invite.countText[i] = Ui.Text("Count" + (i + 1), it);
		}
		Ui.Button("InviteButton", root, inviteCanvas.Show);

		var settingsCanvas = Screen("Settings", root);
		var settings = settingsCanvas.gameObject.AddComponent<SettingsPopup>();
		settings.musicButton = Switch("MusicToggle", settingsCanvas.transform, settings.ToggleMusic);
		settings.soundButton = Switch("SoundToggle", settingsCanvas.transform, settings.ToggleSound);
		Ui.Button("ShareButton", settingsCanvas.transform, settings.ShareFB);
		Ui.Button("InviteFriendsButton", settingsCanvas.transform, menu.InviteFacebookFriends);
		Ui.Button("SettingsButton", root, settingsCanvas.Show);

		var walk = Ui.Add<Walkthrough>("Walkthrough", root);
		walk.arrow = Ui.Node("Arrow", walk.transform, false).transform;
		walk.dailyGiftCanvas = giftCanvas;
		walk.dailyGiftPanel = gift;
		walk.menuController = menu;
		walk.levelPanel = levelPanel;

		// The screens the back key closes, those drawn over others first.
		foreach (Component s in new Component[] { itemShop, preShop, planeShop, levelPanel, map.feedbackCanvas, mapCanvas, achCanvas,
			questCanvas, giftCanvas, onlineCanvas, inviteCanvas, rankCanvas, settingsCanvas })
			menu.popups.Add(s.gameObject);
		// Components under the root get their Awake only now, with every field above in place;
		// activating earlier would let them run on empty fields.
		menu.gameObject.SetActive(true);

		// The kept tutorial (made with the first menu) points at this menu's controls and hears their taps.
		if (!TutController._tutorial) Tutorial();
		// tut is the static instance, made just now by Tutorial() or kept from an earlier menu
		// load.
		var tut = TutController._tutorial;
		// Link gives the control a Canvas if it has none. It then stores the control's transform
		// or GameObject in the TutController field named by field. When handler is given, it adds
		// a tap listener bound to the TutController method of that name. A field or method name
		// that TutController lacks makes the reflection calls throw, so the strings must match its
		// members exactly.
		void Link(Component c, string field, string handler = null)
		{
			if (!c.GetComponent<Canvas>()) c.gameObject.AddComponent<Canvas>();
			var f = typeof(TutController).GetField(field);
			f.SetValue(tut, f.FieldType == typeof(Transform) ? c.transform : (object)c.gameObject);
			if (handler != null) Tap(c.GetComponent<Button>(), (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), tut, handler));
		}
		Link(giftButton, "btn_DaiGif", "Btn_DailyGift");
		Link(gift.collectButton, "btn_CollectDailyGift", "Btn_Collect_DailyGift");
		// GetComponentInChildren takes the first Button it finds, which is the close button
		// because Screen adds it before any other child.
		Link(giftCanvas.GetComponentInChildren<Button>(), "btn_CloseDailyGift", "Btn_CloseDailyGift");
		Link(gift.itemContainer, "trs_parentDailyGiftItem_1");
		Link(campaignButton, "btn_Campaign", "Btn_Campaign");
		Link(map.planeThumb, "obj_PlaneThumb");
		// The marker is the first child of the first level spot. With zero levels levelPositions
		// is empty and indexing it would throw, so the link is skipped.
		if (n > 0) Link(map.levelPositions[0].GetChild(0), "obj_Level_1", "Btn_Level_1");
		Link(levelPanel.easyButton, "btn_Easy", "Btn_Easy");
		Link(levelPanel.description, "obj_PanelMission");
		Link(levelPanel.supportPreItem, "obj_Item_Support", "Btn_Item_Support");
		Link(levelPanel.healthPreItem, "obj_Item_Health", "Btn_Item_Health");
		Link(levelPanel.ammoPreItem, "obj_Item_Ammo", "Btn_Item_Ammo");
		Link(levelPanel.skillPreItem, "obj_Item_Skill", "Btn_Item_Skill");
		Link(levelPanel.playButton, "btn_Play_Game", "Btn_Play_Game");
		Link(mapCanvas.GetComponentInChildren<Button>(), "btn_BackMap", "Btn_BackMap");
		Link(planeShopButton, "obj_Upgrade", "Btn_TapToUpgrade");
		Link(shop.upgradeButton, "btn_Upgrade", "Btn_Upgrade");
	}

	/// <summary>
	/// Builds a map marker prefab, cached by name. It has an Image and Button with a Level
	/// component, three hidden star children and a hidden lock, and Fill handles its other empty
	/// fields. The three marker prefabs differ only in name.
	/// </summary>
	static Level LevelMarker(string name) => Prefab(name, g =>
	{
		g.AddComponent<RectTransform>();
		g.AddComponent<Image>();
		var l = g.AddComponent<Level>();
		l.button = g.AddComponent<Button>();
		l.stars = new GameObject[3];
		for (int i = 0; i < 3; i++) l.stars[i] = Ui.Node("Star" + (i + 1), g.transform, false);
		l.lockObject = Ui.Node("Lock", g.transform, false);
		return Fill(l);
	});

	/// <summary>
	/// Builds a settings switch: a Button carrying a UIToggle with a shown On child and a hidden
	/// Off child. The toggle's bool value change is wired to onChange.
	/// </summary>
	static UIToggle Switch(string name, Transform parent, UnityAction<bool> onChange)
	{
		var b = Ui.Button(name, parent);
		var t = b.gameObject.AddComponent<UIToggle>();
		t.button = b;
		t.onObject = Ui.Node("On", b.transform);
		t.offObject = Ui.Node("Off", b.transform, false);
		t.onValueChanged.AddPersistentListener(onChange);
		return t;
	}
}
