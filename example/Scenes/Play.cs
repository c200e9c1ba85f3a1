/*
 * Builds the two play scenes on one shared base. Play<T> makes the camera, the inactive scene
 * controller, the game and player controllers, the HUD, the top bar and the item shop. MainPlay
 * adds pause, mission, win, lose and rescue popups, the first-play help and the level panel, then
 * activates. TryOut only sets a fixed level before activating.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The campaign stage: the play field, HUD, pause, rescue, win and lose popups, and the stage panel for replay / next.
	public static void MainPlay()
	{
		var c = Play<CampaignSceneController>("MainPlay");
		var t = c.transform;
		// Pause, win, lose and rescue are made with no close button; pause is closed by its resume
		// button.
		var pause = Screen("Pause", t, false);
		var pp = c.pausePanel = pause.gameObject.AddComponent<PausePopup>();
		On(pause, null, pp.OnUnview);
		pp.musicToggle = Ui.Toggle("MusicToggle", pause.transform, pp.ToggleMusic);
		pp.soundToggle = Ui.Toggle("SoundToggle", pause.transform, pp.ToggleSound);
		Ui.Button("ResumeButton", pause.transform, pause.Hide);
		Fill(pp);

		var mission = c.missionText = Ui.Add<UIController>("Mission", t, false);
		Ui.Add<MissionText>("Text", mission.transform);

		var win = c.winPanel = Screen("Win", t, false);
		var wp = win.gameObject.AddComponent<WinPopup>();
		On(win, wp.OnView);
		var wt = win.transform;
		// Each end star is a Toggle whose value change drives an EndStar on the same object, which
		// gets its own Animator.
		Toggle Star(string name)
		{
			var s = Ui.Toggle(name, wt);
			var e = s.gameObject.AddComponent<EndStar>();
			e.animator = s.gameObject.AddComponent<Animator>();
			s.onValueChanged.AddPersistentListener(e.Show);
			return s;
		}
		wp.star1 = Star("Star1");
		wp.star2 = Star("Star2");
		wp.star3 = Star("Star3");
		wp.newHighscoreIndicator = Ui.Image("NewHighscore", wt).gameObject;
		wp.normalGoldButton = Ui.Button("GoldButton", wt, c.BackToMap);
		wp.x2GoldButton = Ui.Button("X2GoldButton", wt, wp.ViewAd);
		wp.firstPassButton = Ui.MyButton("FirstPassGift", wt);
		wp.nextButton = Ui.Button("NextButton", wt, c.Next);
		Ui.Button("ReplayButton", wt, c.Replay);
		Ui.Button("HomeButton", wt, c.BackToMap);
		Fill(wp);

		var lose = c.losePanel = Screen("Lose", t, false);
		var lp = lose.gameObject.AddComponent<LosePopup>();
		lp.normalGoldButton = Ui.Button("GoldButton", lose.transform, c.BackToMap);
		lp.x2GoldButton = Ui.Button("X2GoldButton", lose.transform, lp.ViewAd);
		Ui.Button("ReplayButton", lose.transform, c.Replay);
		Ui.Button("HomeButton", lose.transform, c.BackToMap);
		Fill(lp);

		var rescue = Screen("Rescue", t, false);
		var rp = c.rescuePanel = rescue.gameObject.AddComponent<RescuePopup>();
		rp.sceneController = c;
		// The rescue countdown slider has a maxValue of 5.
		rp.timeSlider = Ui.Slider("TimeSlider", rescue.transform, 5);
		Ui.Button("WatchAdButton", rescue.transform, rp.WatchAd);
		Ui.Button("PayButton", rescue.transform, rp.PayForLife);
		// The rescue countdown waits while the item shop covers it.
		c.allItemShopCanvas.onShow.AddPersistentListener<bool>(rp.OnVisionChange, true);
		c.allItemShopCanvas.onHide.AddPersistentListener<bool>(rp.OnVisionChange, false);

		// First play: the help screen; closing it starts the stage.
		c.tutorial = Ui.Node("Tutorial", t, false);
		// One tap runs two listeners: the first hides the help node, and the second, added by Tap,
		// starts the game.
		Tap(Ui.Button("OkButton", c.tutorial.transform, () => c.tutorial.SetActive(false)), c.StartGame);

		var preShop = c.preItemShopPanel = PreItemShop(t);
		c.levelPanel = LevelCanvas(t, c, preShop.GetComponent<UIController>(), c.OpenPreItemShop);
		c.levelCanvas = c.levelPanel.GetComponent<UIController>();
		// The back key closes these, over the item shop that Play lists.
		c.popups.AddRange(new[] { preShop.gameObject, c.levelCanvas.gameObject, pause.gameObject });
		// Fill runs after all the assignments above, so it only creates children for controller
		// fields still empty.
		Fill(c);
		c.gameObject.SetActive(true);
	}

	// The try-out of a shop plane on a fixed level; it ends back in the plane shop.
	public static void TryOut()
	{
		var c = Play<TryOutSceneController>("TryOut");
		// The level comes from GameData, and this scene gets none of MainPlay's popups or level
		// panel.
		c.levelData = GameData.TryOutLevel;
		c.gameObject.SetActive(true);
	}

	// What both play scenes hold: camera, game and player controllers, HUD and the item shop.
	static T Play<T>(string name) where T : MainPlaySceneController
	{
		MainCamera();
		var sc = Controller<T>(name);
		var t = sc.transform;
		sc.prepareObjects = GameData.PrepareObjects;
		sc.weightedPowerUps = GameData.PowerUps;
		var gc = sc.gameController = Ui.Add<GameController>("GameController", t);
		gc.goldBuff = GameData.GoldBuff;
		gc.popText = GameData.PopText;
		// The boss warning is a new instance of the GameData object, parented with
		// worldPositionStays false so its local transform is kept under the controller.
		gc.warnBoss = Object.Instantiate(GameData.WarnBoss);
		gc.warnBoss.transform.SetParent(t, false);
		Fill(gc);
		var pc = gc.playerController = Ui.Add<PlayerController>("PlayerController", t);
		// The player is placed at y -7, below its start position at y -3; the start position with
		// AI is 1.5 to the right of it.
		pc.transform.position = new Vector3(0, -7, 0);
		pc.gameController = gc;
		pc.startPosition = new Vector3(0, -3, 0);
		pc.startPositionWithAI = new Vector3(1.5f, -3, 0);
		var hud = Ui.Node("Hud", t).transform;
		var skill = pc.skillButton = Ui.Add<ProgressButton>("SkillButton", hud);
		skill.button = Tap(skill.gameObject.AddComponent<Button>(), pc.LauchSpecialSkill);
		skill.progressImage = Ui.Image("Progress", skill.transform);
		pc.healthSlider = Ui.Slider("HealthSlider", hud);
		Fill(pc);

		var score = sc.scoreDisplay = Ui.Add<DisplayScore>("Score", hud);
		Fill(score);
		// The top bar fades while the player flies under it.
		var bar = Ui.Add<ScreenImpediment>("TopBar", t);
		// Layer 5 is Unity's built-in UI layer.
		bar.gameObject.layer = 5;
		bar.transform.position = new Vector3(0, 4.5f, 0);
		var box = bar.gameObject.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		// A 6 by 1 trigger centred at y 4.5 covers y 4 to 5 and x -3 to 3.
		box.size = new Vector2(6, 1);
		// The score display moves under the bar, keeping its local position, so it sits inside the
		// bar's area.
		score.transform.SetParent(bar.transform, false);

		var praise = sc.praiseText = Ui.Add<UIController>("Praise", hud, false);
		Ui.Text("Text", praise.transform);
		sc.comboAnim = Ui.Add<Animator>("Combo", hud, false);
		sc.comboText = Ui.Text("ComboText", sc.comboAnim.transform);
		Fill(Ui.Add<SidePanel>("SidePanel", hud));
		Ui.Button("PauseButton", hud, sc.PauseGame);
		// No menu is passed, so the play scenes' item shop has no starter or no-ads packs.
		sc.allItemShopController = ItemShop(t);
		sc.allItemShopCanvas = sc.allItemShopController.GetComponent<UIController>();
		sc.popups.Add(sc.allItemShopCanvas.gameObject);
		return sc;
	}
}
