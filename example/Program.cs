using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

// The example session: a player's taps from the first launch through a stage, the shops, the gift and
// social screens and the back key; each step prints what the screen shows. Rules live in src/; the save
// (GAME_SAVE_DIR, default ./save) makes a second run continue from the first.
public static class Program
{
	static int failed;

	public static int Main()
	{
		Step("First launch: splash, then the menu", () => Host.Start());
		Step("Daily gift (the tutorial points at it): open, collect", () => { Host.Tap("DailyGiftButton"); Say(Host.Tap("DailyGift/CollectButton") ? "collected" : "nothing to collect today"); });
		Step("Daily gift: take the gifts, close", () => { Gifts(); Host.Tap("DailyGift/CloseButton"); });
		Step("Campaign map", () => Host.Tap("CampaignButton"));
		Step("Newest stage on the map", () => Marker("Level" + Math.Min(PlayerPrefsManager.playerMaxLevel + 1, DataManager.Instance.gameLevels.Length)));
		Step("Difficulty easy, the four pre-items the tutorial shows", () =>
		{
			Host.Tap("Level/Easy");
			foreach (var p in Boosts) Host.Tap("Level/" + p);
		});
		Step("Pre-item shop: buy the 1-pack of damage", () => { Host.Tap("Level/PreItemShopButton"); Host.Tap("PreItemShop/Pack1/BuyButton"); });
		Step("Pre-item shop: close", () => Host.Tap("PreItemShop/CloseButton"));
		Play(true);
		Battle();
		Step("Result: double the gold with an ad", () => Say(Host.Tap("X2GoldButton", 1) ? "ad watched" : "no x2 button"));
		Step("Next stage from the result (after the last one: replay it)", () =>
		{
			if (Host.Tap("NextButton")) return;
			Say("no next stage: replay");
			Host.Tap("ReplayButton");
		});
		Play(false);
		Battle();
		Step("Home: back to the map", () => { Host.Tap("HomeButton"); Engine.RunUntil(() => Host.Scene == "Menu", 10); Engine.Run(1); });
		Step("Special stage, normal difficulty asked", () => { Dismiss(); Marker("Special1"); Host.Tap("Level/Normal"); if (Host.Find("Level/diffInfo")) Say("normal is locked: the difficulty note shows"); });
		Play(false);
		Battle();
		Step("Home, close the map", () => { Host.Tap("HomeButton"); Engine.RunUntil(() => Host.Scene == "Menu", 10); Engine.Run(1); Dismiss(); Host.Tap("Map/CloseButton"); });
		Step("Plane shop", () => Host.Tap("PlaneShopButton"));
		Step("Plane shop: view the second plane", () => Plane(1));
		Step("Plane shop: buy it", () => { Say(Host.Tap("PlaneShop/BuyButton") ? "buy pressed" : "no buy button (owned)"); });
		Step("Plane shop: select it", () => { Dismiss(); Say(Host.Tap("PlaneShop/SelectButton") ? "selected" : "no select button (not owned or in use)"); });
		Step("Plane shop: view the first plane, upgrade it", () => { Plane(0); Say(Host.Tap("PlaneShop/UpgradeButton") ? "upgrade pressed" : "no upgrade button"); });
		Step("Plane shop: unlock its skill", () => { Dismiss(); Say(Host.Tap("PlaneShop/SkillPriceButton") ? "skill pressed" : "skill not on sale (level too low or owned)"); });
		Step("Plane shop: try out the third plane", () =>
		{
			Dismiss();
			Plane(2);
			if (!Host.Tap("PlaneShop/TryOutButton")) { Say("no try-out button (owned)"); return; }
			Say(Engine.RunUntil(() => Host.Scene == "TryOut", 10) ? "flying the try-out" : "try-out not loaded");
			if (Engine.RunUntil(() => Host.Scene == "Menu", 120)) Say("try-out over, back in the shop");
			else { failed++; Say("try-out did not end"); }
			Engine.Run(1);
		});
		Step("Plane shop: close", () => Host.Tap("PlaneShop/CloseButton"));
		Step("Item shop (gold tab): buy a gold pack", () => { Host.Tap("TopPanel/GoldButton"); Say(Host.Tap("gold_pack_1") ? "tapped gold_pack_1" : "no gold pack"); });
		Step("Item shop: diamond and energy tabs, close", () => { Host.Tap("ItemShop/DiamondTab"); Host.Tap("ItemShop/EnergyTab"); Host.Tap("ItemShop/CloseButton"); });
		Screen("Achievements", "AchievementsButton");
		Screen("DailyQuests", "DailyQuestsButton");
		Screen("OnlineGift", "OnlineGiftButton");
		Screen("Invite", "Menu/InviteButton", "LoginButton");
		Step("Invite: pick a friend in the invite dialog, collect", () =>
		{
			Dismiss();
			FB.PickedFriends.Add("friend-1");
			Host.Tap("Invite/InviteButton");
			Say(Host.Tap("Invite/CollectButton") ? "collected" : "nothing to collect");
		});
		Screen("Rank", "RankButton", null);
		Step("Settings: open, switch music and sound", () =>
		{
			Close();
			Host.Tap("SettingsButton");
			open = "Settings";
			Host.Tap("Settings/MusicToggle");
			Host.Tap("Settings/SoundToggle");
			Say("music " + (PlayerPrefsManager.disableMusic ? "off" : "on") + ", sound " + (PlayerPrefsManager.disableSound ? "off" : "on"));
		});
		Step("Close settings, back key on the menu", () => { Close(); Back(); });
		Step("Back key again", () => Back());

		foreach (var e in Engine.Errors) Console.WriteLine("error: " + e);
		Console.WriteLine(failed + Engine.Errors.Count == 0 ? "Session complete." : "Session failed.");
		return failed + Engine.Errors.Count == 0 ? 0 : 1;
	}

	static readonly string[] Boosts = { "SupportPreItem", "HealthPreItem", "DamangePreItem", "SkillPreItem" };

	static readonly System.Collections.Generic.List<string> said = new System.Collections.Generic.List<string>();

	// Runs a step, then prints the screen and what the step saw happen.
	static void Step(string name, Action act)
	{
		try { act(); }
		catch (Exception e) { failed++; Say("host failed: " + e); }
		Host.Print(name);
		foreach (var s in said) Console.WriteLine("  > " + s);
		said.Clear();
	}

	static void Say(string s) => said.Add(s);

	// Closes the open message popups with their close button.
	static void Dismiss()
	{
		for (int i = 0; i < 5 && Host.Find("InfoPopup(Clone)/Panel/CloseButton"); i++) Host.Tap("InfoPopup(Clone)/Panel/CloseButton");
	}

	// Takes the gifts of the open gift popups.
	static void Gifts()
	{
		for (int i = 0; i < 5 && Host.Find("GiftPopup(Clone)/Panel/GetButton"); i++) Host.Tap("GiftPopup(Clone)/Panel/GetButton");
	}

	// Taps, one after the other, the buttons of that name under the screen that are on offer (not on a row
	// marked done), taking the gift popup each opens; rows may be rebuilt after a tap, so each is looked up anew.
	static int TapAll(string screen, string button)
	{
		int n = 0;
		for (; n < 10; n++)
		{
			var s = Host.Find(screen);
			var b = s ? s.GetComponentsInChildren<Button>().FirstOrDefault(x => x.name == button && x.interactable && !Done(x)) : null;
			if (!b || !b.Press()) break;
			Engine.Run(0.5f);
			Gifts();
		}
		return n;
	}

	static bool Done(Component c)
	{
		foreach (Transform t in c.transform.parent) if (t.name == "doneButton" && t.gameObject.activeSelf) return true;
		return false;
	}

	static void Marker(string spot)
	{
		var s = Host.Find(spot);
		if (s && s.transform.childCount > 0) Host.Tap(spot + "/" + s.transform.GetChild(0).name);
	}

	static void Plane(int i)
	{
		var shop = Host.Find("PlaneShop");
		var list = shop ? shop.GetComponent<ShopSceneController>().itemContainer.transform : null;
		if (!list || list.childCount <= i || !list.GetChild(i).GetComponent<Button>().Press()) Say("the plane list is not on screen");
		Engine.Run(0.5f);
	}

	static bool playing;

	// Play on the stage panel. When the game refuses (gold or energy short), the player reads the message and
	// closes it; with pre-items chosen, drops them and plays again.
	static void Play(bool boosts) => Step("Play", () =>
	{
		for (int i = 0; i < 2; i++)
		{
			Host.Tap("Level/PlayButton");
			if (playing = Loaded()) return;
			var note = Host.Find("InfoPopup(Clone)/Panel/Description");
			Say("refused: " + (note ? note.GetComponent<Text>().text : "the stage did not load"));
			Dismiss();
			if (!boosts || i > 0) return;
			foreach (var p in Boosts) if (Host.Find("Level/" + p + "/Selected")) Host.Tap("Level/" + p);
			Say("pre-items dropped");
		}
	});

	// A fresh stage is up (the last result popup is gone) and shows its help screen or mission.
	static bool Loaded()
	{
		if (!Engine.RunUntil(() => Host.Scene == "MainPlay" && Host.Find("Hud") && !Host.Find("Win") && !Host.Find("Lose"), 10)) return false;
		Engine.RunUntil(() => Host.Find("Tutorial") || Host.Find("Mission"), 10);
		return true;
	}

	static void Battle()
	{
		if (!playing) { Step("Battle", () => Say("no battle: the stage did not start")); return; }
		if (Host.Find("Tutorial")) Step("First play: the help screen, OK", () => Host.Tap("Tutorial/OkButton"));
		Step("Battle: pause", () => { Engine.Run(5); Host.Tap("PauseButton"); });
		Step("Battle: resume", () => Host.Tap("Pause/ResumeButton"));
		Step("Battle to its end", () =>
		{
			for (int i = 0; i < 4; i++)
			{
				bool up = Engine.RunUntil(() => Host.Find("Win") || Host.Find("Lose") || Host.Find("Rescue"), 240);
				if (!up) { failed++; Say("no result after 240 s"); return; }
				if (!Host.Find("Rescue")) return;
				Say("shot down: watch an ad to fly on");
				Host.Tap("Rescue/WatchAdButton", 1);
			}
		});
	}

	static string open;

	// Opens a menu screen (closing the one left open) and takes the rewards it offers.
	static void Screen(string screen, string button, string what = "GetButton") => Step(screen + (what != null ? ": open, take what it offers" : ": open"), () =>
	{
		Close();
		Host.Tap(button, 1);
		open = screen;
		if (what != null) Say(TapAll(screen, what) + " taken");
	});

	static void Close()
	{
		if (open != null) Host.Tap(open + "/CloseButton");
		open = null;
	}

	static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.5f);
	}
}
