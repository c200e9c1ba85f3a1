/*
 * Builds in code the DataManager asset, every prefab the play scenes use, and the extra data the
 * static properties publish. Build works in dependency order. Shared pickups and pop text come
 * first, then bullets, then planes and enemies that hold those bullets, then waves that hold the
 * enemies, then stages that hold the waves, and last the gifts, achievements, quests, pre-items
 * and art tables. Small helpers each make one kind of object: Node makes game objects, So makes
 * ScriptableObjects, and typed builders fill their fields. The static properties are set only
 * inside Build, so they stay null until it has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using DG.Tweening;

// The game's data asset and gameplay prefabs, built in code as the editor's assets would hold them.
// Art is blank (empty sprites and clips). World units are those of the portrait camera (orthographic
// size 5: x about -2.8..2.8, y -5..5). Layer 2, which the beams' rays skip, holds the player's side,
// the bullets and the pickups, so a beam stops only at an enemy.
public static class GameData
{
	/// <summary>
	/// Foe passes no layer, so enemies keep the default layer 0; that is what leaves them as the
	/// only thing a beam stops at.
	/// </summary>
	const int Ignore = 2;

	// Prefabs the play scenes take from here (GameController, Player, PowerUp, MainPlaySceneController).
	public static PooledObject GoldBuff { get; private set; }
	public static PooledObject PopText { get; private set; }
	// An inactive prefab: the play scene instantiates it for GameController.warnBoss.
	public static GameObject WarnBoss { get; private set; }
	/// <summary>
	/// As built, the weights are health 3, shield 3, upgrade 2 and super 1, a total of 9.
	/// </summary>
	public static WeightedPowerUp[] PowerUps { get; private set; }
	public static PooledObject[] PrepareObjects { get; private set; }
	public static DailyQuest[] Quests { get; private set; }
	/// <summary>
	/// Quests below holds six entries, twice this count.
	/// </summary>
	public const int QuestsPerDay = 3;
	// Support, Damange, Health, Skill: the LevelPanel toggles, PreItemControllers and the pre-item shop.
	public static PreItem[] PreItems { get; private set; }
	public static LevelData TryOutLevel { get; private set; }

	/// <summary>
	/// Each call creates a fresh set of prefabs and assets and reassigns every static property.
	/// </summary>
	public static DataManager Build()
	{
		// Shared prefabs first: planes and pickups refer to them.
		var pop = Node("PopText", null);
		// The positive speed moves it along its up, while the pickups get negative speeds.
		pop.AddComponent<MoveForward>().speed = 1;
		pop.AddComponent<SelfDestroy>().duration = 0.8f;
		PopText = pop.AddComponent<PooledObject>();
		Node("Text", pop.transform).AddComponent<TextMesh>();

		// Layer is set object by object, so the child Coin repeats Ignore. Left at the default 0,
		// the coin's collider would stop beams.
		var gold = Node("Gold", null, tag: "Item", layer: Ignore);
		gold.AddComponent<MoveForward>().speed = -1;
		GoldBuff = gold.AddComponent<PooledObject>();
		var coin = Node("Coin", gold.transform, layer: Ignore);
		coin.AddComponent<SpriteRenderer>();
		// The trigger circle, 0.25 units across its radius, sits on the child, not on the pooled
		// root.
		Circle(coin, 0.25f);
		coin.AddComponent<global::GoldBuff>().displayName = "";

		// Node calls SetActive last, so the banner is built fully and stays inactive until
		// something enables its copy.
		WarnBoss = Node("WarnBoss", null, active: false);
		Node("Text", WarnBoss.transform).AddComponent<TextMesh>().text = "WARNING";

		PowerUps = new[] {
			Weighted(Pickup<HealthBuff>("HealthBuff", "HEALTH"), 3), Weighted(Pickup<ShieldActivate>("ShieldItem", "SHIELD"), 3),
			Weighted(Pickup<UpgradeGun>("UpgradeGun", "UPGRADE"), 2), Weighted(Pickup<UpgradeSuper>("UpgradeSuper", "SUPER"), 1) };
		PrepareObjects = new[] { GoldBuff, PopText };

		// Bullets: speed in units per second along the bullet's up.
		var shot = Shot("PlayerShot", "PlayerBullet", 12);
		// Speed 0 makes Shot skip MoveForward, so the FindTarget added next, with its own speed of
		// 7, is the only speed the missile gets.
		var missile = Shot("Missile", "PlayerBullet", 0);
		var seek = missile.gameObject.AddComponent<FindTarget>();
		seek.targetTag = "Enemy";
		seek.speed = 7;
		// The player's beam has passThrough false and the enemy's has true; both otherwise share
		// Laser's width 0.4 and duration 1.5.
		var beam = Laser("PlayerLaser", false);
		var enemyShot = Shot("EnemyShot", "EnemyBullet", 4);
		// Only this enemy bullet gets the Hitable tag and canHit true.
		var bossShot = Shot("BossShot", "EnemyBulletHitable", 3.5f, true);
		var enemyBeam = Laser("EnemyLaser", true);

		var dm = So<DataManager>("DataManager");
		// Craft arguments are unlock price, its currency, base hp and base attack. Ship's fourth
		// argument is the heavy gun's fire range start: 0.3 for Falcon, 0.7 for Hornet and 2.2 for
		// Titan's beam. Only Hornet passes true, so it alone gets the homing-missile skill.
		dm.playerPlanes = new[] {
			Craft(Ship("Falcon", shot, shot, 0.3f, false, shot, missile), 0, GameCurrencyType.Gold, 800, 10),
			Craft(Ship("Hornet", shot, missile, 0.7f, true, shot, missile), 2000, GameCurrencyType.Gold, 900, 11),
			Craft(Ship("Titan", shot, beam, 2.2f, false, shot, missile), 50, GameCurrencyType.Diamond, 1000, 12) };

		// Enemies: hp and damage grow by (1 + delta) per level step (spawners and EnemyAirplane.Start).
		var fighter = Foe<EnemyAirplane>("Fighter", 30, 8, 0.8f);
		// Gun arguments are x, y, angle, shot count, spread in degrees, fire speed min and max,
		// and active. Angle 180 turns the gun to point down the screen.
		fighter.bulletSpawners = new[] { Gun<BulletSpawner>(fighter.transform, "Gun", enemyShot, AirplaneType.Enemy, 0, -0.5f, 180, 1, 0, 1.5f, 2.5f, true) };
		var gunship = Foe<EnemyAirplane>("Gunship", 45, 8, 1f);
		// Three shots fanned 20 degrees apart, with a faster fire range than the Fighter's.
		gunship.bulletSpawners = new[] { Gun<BulletSpawner>(gunship.transform, "Gun", enemyShot, AirplaneType.Enemy, 0, -0.5f, 180, 3, 20, 0.8f, 1.2f, true) };
		var turret = Foe<EnemyAirplane>("Turret", 40, 8, 0.8f);
		// The random spawner adds a bullet speed range of 3 to 5 to the usual gun settings.
		var tg = Gun<BulletSpawnerRandom>(turret.transform, "Gun", enemyShot, AirplaneType.Enemy, 0, -0.4f, 180, 1, 0, 1f, 1.5f, true);
		tg.bulletMinSpeed = 3;
		tg.bulletMaxSpeed = 5;
		turret.bulletSpawners = new BulletSpawner[] { tg };
		var boss = Foe<Boss>("Mothership", 300, 3, 1.6f);
		boss.skill = boss.gameObject.AddComponent<AirplaneSkillMitosis>();
		// The boss's second gun fires the enemy beam and carries a delay of 3. Both guns sit 0.9
		// below the boss's centre.
		var bl = Gun<BulletSpawner>(boss.transform, "Laser", enemyBeam, AirplaneType.Boss, 0, -0.9f, 180, 1, 0, 5f, 7f, true);
		bl.delay = 3;
		boss.bulletSpawners = new[] { Gun<BulletSpawner>(boss.transform, "Gun", bossShot, AirplaneType.Boss, 0, -0.9f, 180, 3, 15, 1.2f, 1.8f, true), bl };

		// Waves fly their DOTweenPath (waypoints, seconds); offsets shift each enemy's copy of the path.
		var dive = Wave<EnemySpawner>("DiveWave", fighter, 3, 0.8f, 6, P(0, 5.5f, 0, 2, 0.8f, 1.5f, 3.5f, 1.5f), V(-0.3f, 0), V(0, 0), V(0.3f, 0));
		// No offsets are passed, so positionOffsets is an empty array rather than null.
		var mirror = Wave<MirrorEnemySpawner>("MirrorWave", fighter, 2, 1, 6, P(0.6f, 5.5f, 0.6f, 2.5f, 0.3f, 2, 3.5f, 2.5f));
		mirror.mirrorType = TweenPathFlip.FlipHorizontal;
		mirror.tweenPath.pathType = PathType.CatmullRom;
		var rest = Wave<RestEnemySpawner>("RestWave", gunship, 2, 1.5f, 6, P(0, 5.5f, 0, 3, -1.5f, 3, -3.5f, 3));
		rest.restPoints = new[] { 2 }; // waypoint 0 is the start, 1 the first point (the same spot), 2 is (0, 3)
		rest.restTime = 2;
		// Path (0,5.5), (0,1), (-3.5,-1) runs down past the screen's middle. The scrolling ground
		// strip is its own prefab root.
		var ground = Wave<GroundEnemySpawner>("GroundWave", turret, 2, 1.5f, 7, P(0, 5.5f, 0, 1, -3.5f, -1));
		var strip = Node("Ground", null).AddComponent<ParallelGround>();
		strip.speed = 0.5f;
		strip.length = 20;
		ground.groundPrefab = strip;
		// The path (0,3), (-1.2,2.6), (1.2,2.6), (0,3) ends where it starts. DOTween reads loops
		// -1 as endless, and Yoyo plays the path back and forth.
		var bossWave = Wave<BossSpawner>("BossWave", boss, 1, 0, 4, P(0, 3, -1.2f, 2.6f, 1.2f, 2.6f, 0, 3));
		bossWave.transform.position = new Vector3(0, 6.5f, 0); // the boss flies in from here
		bossWave.tweenPath.loops = -1;
		bossWave.tweenPath.loopType = LoopType.Yoyo;
		// Stage3 lists this one asset three times, so all three of its missions are the same boss
		// kill.
		var target = So<TargetMission>("KillBoss");
		target.targetSpawner = bossWave;

		// A time mission loops its spawners: some spawner after the first needs a delay, else the loop never waits.
		var env = So<LevelEnviroment>("Sky");
		// Stage arguments are stars required, missions, gift base, then (spawner, delay) pairs.
		// Gift 100 gives Stage1 win gifts of 100 gold, 200 gold and 5 diamonds.
		dm.gameLevels = new[] {
			Stage<LevelData>("Stage1", env, 0, new[] { Kill(3), Percent(0.5f), Survive(0.5f) }, 100, (dive, 0), (mirror, 2)),
			Stage<LevelData>("Stage2", env, 1, new[] { Hold(15), Kill(3), Percent(0.75f) }, 150, (rest, 0), (ground, 3)),
			Stage<LevelData>("Stage3", env, 2, new Mission[] { target, target, target }, 200, (dive, 0)) };
		var special = Stage<SpecialLevelData>("Special1", env, 0, new[] { Hold(20), Survive(0.5f), Kill(4) }, 300, (dive, 0), (mirror, 3));
		special.unlockLevel = 1;
		dm.specialLevels = new[] { special };
		// It is kept out of gameLevels and specialLevels and is reached only through TryOutLevel.
		// Gift 0 gives it 0 and 0 gold plus the fixed 5 diamonds.
		TryOutLevel = Stage<LevelData>("TryOut", env, 0, new[] { Kill(1), Kill(1), Kill(1) }, 0, (dive, 0));

		dm.dailyGifts = new Giftable[] {
			Money("Day1", GameCurrencyType.Gold, 100), Money("Day2", GameCurrencyType.Gold, 200), Money("Day3", GameCurrencyType.Energy, 5),
			Money("Day4", GameCurrencyType.Gold, 300), Money("Day5", GameCurrencyType.Diamond, 5), Money("Day6", GameCurrencyType.Gold, 500),
			Money("Day7", GameCurrencyType.Diamond, 10) };
		// milisec values 60000, 300000 and 900000 are 1, 5 and 15 minutes. The asset names become
		// Online60000 and so on.
		dm.onlineGifts = new[] { Online(60000, GameCurrencyType.Gold, 100), Online(300000, GameCurrencyType.Gold, 200), Online(900000, GameCurrencyType.Diamond, 5) };
		dm.inviteGifts = new[] { Invite(1, GameCurrencyType.Gold, 200), Invite(3, GameCurrencyType.Diamond, 5), Invite(5, GameCurrencyType.Diamond, 10) };
		dm.loginFBGift = new GameCurrency(GameCurrencyType.Diamond, 10);
		// The first group holds a single gift; the second's weights total 10 (5, 3, 2).
		dm.winGifts = new[] {
			new WeightedWinGiftGroup { gifts = new[] { Win(GameCurrencyType.Gold, 200, 1) } },
			new WeightedWinGiftGroup { gifts = new[] { Win(GameCurrencyType.Gold, 300, 5), Win(GameCurrencyType.Diamond, 5, 3), Win(GameCurrencyType.Energy, 5, 2) } } };

		// Chain KilledTotal with 10, 50, 200 gives three achievements titled "KilledTotal 10" and
		// so on, rewarded 100, 200 and 300 gold.
		dm.achievements = new[] {
			Chain(AchievementCounter.KilledTotal, 10, 50, 200), Chain(AchievementCounter.CollectedGold, 100, 1000),
			Chain(AchievementCounter.CollectedStar, 3, 9), Chain(AchievementCounter.GotLevel, 1, 3), Chain(AchievementCounter.MaxUpgrade, 1) };
		Quests = new[] {
			Quest(DailyQuestCounter.DailyKilledEnemy, 10, 100), Quest(DailyQuestCounter.DailyKilledBoss, 1, 200),
			Quest(DailyQuestCounter.DailyCollectedGold, 50, 100), Quest(DailyQuestCounter.DailyMaxCombo, 5, 100),
			Quest(DailyQuestCounter.DailyPassedEasyStage, 1, 100), Quest(DailyQuestCounter.DailyPassedNormalStage, 1, 200) };
		PreItems = new[] { Pre(PreItemType.Support, 1, 300), Pre(PreItemType.Damange, 0.2f, 200), Pre(PreItemType.Health, 0.2f, 200), Pre(PreItemType.Skill, 1, 500) };

		dm.currencySprites = new CurrencySprite();
		// Enum.GetValues walks every member, so each currency type gets a blank sprite named after
		// it; pre-items and sounds below follow suit.
		foreach (GameCurrencyType t in Enum.GetValues(typeof(GameCurrencyType))) dm.currencySprites[t] = Art(t.ToString());
		dm.preitemSprites = new PreItemSprite();
		foreach (PreItemType t in Enum.GetValues(typeof(PreItemType))) dm.preitemSprites[t] = Art(t.ToString());
		dm.defaultSounds = new DefaultSound();
		foreach (SoundType t in Enum.GetValues(typeof(SoundType))) dm.defaultSounds[t] = new AudioClip { name = t.ToString() };

		dm.infoPopupPrefab = Popups.Info();
		dm.giftPopupPrefab = Popups.Gift();
		return dm;
	}

	// A prefab root (parent null) or a child of one.
	static GameObject Node(string name, Transform parent, float x = 0, float y = 0, string tag = null, int layer = 0, bool active = true)
	{
		// Unity's bool conversion treats a null parent as false, so roots come from Engine.Prefab
		// while children are plain new objects. SetParent with false keeps the local values, and
		// the localPosition set next is relative to the parent.
		var g = parent ? new GameObject(name) : Engine.Prefab(name);
		if (parent) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, 0);
		if (tag != null) g.tag = tag;
		// Layer is always written, so omitting it puts the object on 0, not on its parent's layer.
		g.layer = layer;
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Both collider helpers make triggers, so overlaps are reported without physical pushing.
	/// </summary>
	static void Box(GameObject g, float w, float h)
	{
		var c = g.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.isTrigger = true;
	}

	static void Circle(GameObject g, float r)
	{
		var c = g.AddComponent<CircleCollider2D>();
		c.radius = r;
		c.isTrigger = true;
	}

	static T So<T>(string name) where T : ScriptableObject
	{
		var o = ScriptableObject.CreateInstance<T>();
		o.name = name;
		return o;
	}

	static Sprite Art(string name) => new Sprite { name = name };
	static Vector3 V(float x, float y) => new Vector3(x, y, 0);

	/// <summary>
	/// Integer division drops a trailing odd value; P(0, 5.5, 0, 2) gives (0,5.5) and (0,2).
	/// </summary>
	static Vector3[] P(params float[] xy)
	{
		var r = new Vector3[xy.Length / 2];
		for (int i = 0; i < r.Length; i++) r[i] = V(xy[2 * i], xy[2 * i + 1]);
		return r;
	}

	/// <summary>
	/// Every shot gets the same 0.2 by 0.4 trigger box and the Ignore layer.
	/// </summary>
	static Bullet Shot(string name, string tag, float speed, bool canHit = false)
	{
		var g = Node(name, null, tag: tag, layer: Ignore);
		Box(g, 0.2f, 0.4f);
		if (speed > 0) g.AddComponent<MoveForward>().speed = speed;
		var b = g.AddComponent<Bullet>();
		b.canHit = canHit;
		return b;
	}

	static LaserBullet Laser(string name, bool passThrough)
	{
		var g = Node(name, null, layer: Ignore);
		var l = g.AddComponent<LaserBullet>();
		l.lineRenderer = g.AddComponent<LineRenderer>();
		l.edgeCollider2D = g.AddComponent<EdgeCollider2D>();
		l.edgeCollider2D.isTrigger = true;
		l.passThrough = passThrough;
		l.width = 0.4f;
		l.duration = 1.5f;
		return l;
	}

	/// <summary>
	/// The gun is a child placed at local (x, y) and turned angle degrees about z. The player's
	/// guns use 0, so they point up.
	/// </summary>
	static T Gun<T>(Transform parent, string name, Bullet shot, AirplaneType type, float x, float y, float angle, int level, float spread, float min, float max, bool active) where T : BulletSpawner
	{
		var g = Node(name, parent, x, y, layer: Ignore, active: active);
		g.transform.localRotation = Quaternion.Euler(0, 0, angle);
		var s = g.AddComponent<T>();
		s.bulletPrefab = shot;
		s.airplaneType = type;
		s.bulletLevel = level;
		s.bulletDeltaEuler = spread;
		s.fireMinSpeed = min;
		s.fireMaxSpeed = max;
		return s;
	}

	// Four gun tiers (2, 3, 3 and 5 shots a volley); tiers 3 and 4 add the plane's heavy gun on both wings.
	// Its skill guns spray at random; the skill is an extra gun, or homing missiles.
	static Player Ship(string name, Bullet shot, Bullet heavy, float heavyRate, bool missiles, Bullet skillShot, Bullet missile)
	{
		var g = Node(name, null, tag: "Player", layer: Ignore);
		Box(g, 0.7f, 0.7f);
		var t = g.transform;
		g.AddComponent<AIController>().enabled = false;
		var p = g.AddComponent<Player>();
		p.animator = g.AddComponent<Animator>();
		var shield = Node("Shield", t, tag: "Shield", layer: Ignore, active: false);
		Circle(shield, 0.9f);
		p.shieldSpawner = g.AddComponent<ShieldSpawner>();
		p.shieldSpawner.shield = shield;
		// The 1.2 radius is well above a pickup's 0.3 collider.
		var hole = Node("ItemHole", t, tag: "PlayerItemHole", layer: Ignore);
		Circle(hole, 1.2f);
		p.itemHoles = new[] { hole };
		p.healthBuffEff = Node("HealthEffect", t, active: false);
		p.upgradeEff = Node("UpgradeEffect", t, active: false);
		p.popText = PopText;
		int[] shots = { 2, 3, 3, 5 };
		// The tiers are indexed 0 to 3.
		p.mainGunEachLevels = new BulletSpawnerEachLevel[shots.Length];
		for (int i = 0; i < shots.Length; i++)
		{
			// Every gun is built inactive, and the tiers share the same local spot of (0, 0.5).
			var guns = new List<BulletSpawner> { Gun<BulletSpawner>(t, "Gun" + i, shot, AirplaneType.Player, 0, 0.5f, 0, shots[i], 6, 0.15f, 0.2f, false) };
			// The condition fails at once for tiers 0 and 1. From tier 2 it runs for side -1 and
			// 1, adding a Heavy gun at x -0.35 and x 0.35. For example, tier 2 is Gun2 with 3
			// shots plus two Heavy2 guns firing in heavyRate to heavyRate + 0.1.
			for (int side = -1; i >= 2 && side <= 1; side += 2)
				guns.Add(Gun<BulletSpawner>(t, "Heavy" + i, heavy, AirplaneType.Player, 0.35f * side, 0.3f, 0, 1, 0, heavyRate, heavyRate + 0.1f, false));
			p.mainGunEachLevels[i] = new BulletSpawnerEachLevel { bulletSpawners = guns.ToArray() };
		}
		var spray = new BulletSpawner[2];
		for (int i = 0; i < 2; i++)
		{
			// The two spray guns sit at x -0.4 and 0.4, each with a speed of 8 to 12 and a damage
			// of 8.
			var s = Gun<BulletSpawnerRandom>(t, "Spray" + i, skillShot, AirplaneType.Player, i == 0 ? -0.4f : 0.4f, 0.2f, 0, 1, 0, 0.25f, 0.3f, false);
			s.bulletMinSpeed = 8;
			s.bulletMaxSpeed = 12;
			s.bulletDamage = 8;
			spray[i] = s;
		}
		p.skillBulletSpawners = spray;
		var skill = Node("Skill", t, 0, 0.8f, layer: Ignore);
		if (missiles)
		{
			var m = skill.AddComponent<MissleSpawner>();
			m.misslePrefab = missile;
			m.bulletDamage = 30; // nothing sets a skill's damage at run time: it is the prefab's
			m.interval = 0.5f;
			p.skill = m;
		}
		else
		{
			var e = skill.AddComponent<ExtraGunSpawner>();
			e.bulletPrefab = skillShot;
			e.bulletDamage = 20;
			e.interval = 0.2f;
			p.skill = e;
		}
		return p;
	}

	// levels[0].price buys the plane; each later price is that upgrade's.
	static PlayerPlane Craft(Player prefab, int price, GameCurrencyType currency, float hp, float attack)
	{
		var d = So<PlayerPlane>(prefab.name);
		d.planePrefab = prefab;
		d.thumb = Art(prefab.name);
		d.skillSprite = Art(prefab.name + "Skill");
		d.skillDescription = prefab.skill is MissleSpawner ? "Homing missiles" : "Extra gun";
		// The same value 1 is written to both the prefab and the data asset.
		d.skillActiveLevel = prefab.skillActiveLevel = 1;
		d.skillPrice = new GameCurrency(GameCurrencyType.Diamond, 20);
		int[] bullets = { 1, 2, 2, 3 };
		d.levels = new PlaneLevel[bullets.Length];
		for (int i = 0; i < bullets.Length; i++)
			d.levels[i] = new PlaneLevel {
				healthPoint = hp * (1 + 0.25f * i), attackPoint = attack * (1 + 0.3f * i), bulletCount = bullets[i], bonusPoint = 5 * i,
				price = i == 0 ? new GameCurrency(currency, price) : new GameCurrency(GameCurrencyType.Gold, 500 * i) };
		return d;
	}

	/// <summary>
	/// No layer and no MoveForward: enemies sit on layer 0 and move only as their spawner moves
	/// them.
	/// </summary>
	static T Foe<T>(string name, float hp, float damage, float size) where T : EnemyAirplane
	{
		var g = Node(name, null, tag: "Enemy");
		Box(g, size, size * 0.8f);
		var e = g.AddComponent<T>();
		e.maxHealthPoint = hp;
		e.bulletDamage = damage;
		e.healthPointDelta = 0.05f;
		e.damageDelta = 0.05f;
		return e;
	}

	/// <summary>
	/// The path eases linearly over the given seconds. enemiesDeltaTime holds the gap as its only
	/// entry.
	/// </summary>
	static T Wave<T>(string name, Airplane enemy, int total, float gap, float seconds, Vector3[] wps, params Vector3[] offsets) where T : EnemySpawner
	{
		var g = Node(name, null);
		var path = g.AddComponent<DOTweenPath>();
		path.wps = new List<Vector3>(wps);
		path.duration = seconds;
		path.easeType = Ease.Linear;
		var s = g.AddComponent<T>();
		s.tweenPath = path;
		s.enemyPrefab = enemy;
		s.enemyTotal = total;
		s.enemiesDeltaTime = new[] { gap };
		s.positionOffsets = offsets;
		return s;
	}

	static T Pickup<T>(string name, string label) where T : PowerUp
	{
		var g = Node(name, null, tag: "Item", layer: Ignore);
		g.AddComponent<SpriteRenderer>(); // leaving the screen returns it to the pool
		Circle(g, 0.3f);
		// Pickups drift down at 1.5, faster than the gold's 1.
		g.AddComponent<MoveForward>().speed = -1.5f;
		var p = g.AddComponent<T>();
		p.displayName = label;
		p.popText = PopText;
		return p;
	}

	static WeightedPowerUp Weighted(PowerUp p, int weight) => new WeightedPowerUp { powerUpPrefab = p, weight = weight };

	/// <summary>
	/// Gifts come out as gift gold, double that in gold, and 5 diamonds. Array.ConvertAll keeps the
	/// pairs' order.
	/// </summary>
	static T Stage<T>(string name, LevelEnviroment env, int stars, Mission[] missions, int gift, params (EnemySpawner spawner, float delay)[] waves) where T : LevelData
	{
		var l = So<T>(name);
		l.levelEnviroment = env;
		l.starRequired = stars;
		l.missions = missions;
		l.winGifts = new[] { new GameCurrency(GameCurrencyType.Gold, gift), new GameCurrency(GameCurrencyType.Gold, gift * 2), new GameCurrency(GameCurrencyType.Diamond, 5) };
		l.spawners = Array.ConvertAll(waves, w => new OrderedEnemySpawner { spawner = w.spawner, delay = w.delay });
		return l;
	}

	/// <summary>
	/// Each call makes a new asset, so the Kill(3) in Stage1 and the one in Stage2 are separate
	/// objects with the same name.
	/// </summary>
	static Mission Kill(int n) => Mission<KilledMission>("Kill" + n, m => m.killedTotal = n);
	static Mission Percent(float p) => Mission<PercentKilledMission>("Percent" + p, m => m.percentKilled = p);
	static Mission Survive(float p) => Mission<SurvivalMission>("Survive" + p, m => m.percentHP = p);
	static Mission Hold(float s) => Mission<TimeMission>("Hold" + s, m => m.time = s);

	/// <summary>
	/// The setter runs on the new asset before it is returned, so each mission leaves fully
	/// configured.
	/// </summary>
	static Mission Mission<T>(string name, Action<T> set) where T : Mission
	{
		var m = So<T>(name);
		set(m);
		return m;
	}

	static MoneyGift Money(string name, GameCurrencyType type, int value)
	{
		var m = So<MoneyGift>(name);
		m.reward = new GameCurrency(type, value);
		return m;
	}

	static OnlineGift Online(double ms, GameCurrencyType type, int value)
	{
		var o = So<OnlineGift>("Online" + ms);
		o.milisec = ms;
		o.reward = new GameCurrency(type, value);
		return o;
	}

	static InviteGift Invite(int friends, GameCurrencyType type, int value)
	{
		var i = So<InviteGift>("Invite" + friends);
		i.inviteTotal = friends;
		i.reward = new GameCurrency(type, value);
		return i;
	}

	static WeightedWinGift Win(GameCurrencyType type, int value, int weight) => new WeightedWinGift { gift = new GameCurrency(type, value), weight = weight };

	// Titles key the rewarded flags, so each is unique; the chain's array is private (inspector-set).
	static AchievementGroup Chain(AchievementCounter type, params int[] values)
	{
		var list = new Achievement[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			var a = list[i] = So<Achievement>(type + " " + values[i]);
			a.title = a.name;
			a.type = type;
			a.activationRule = ActivationRule.GreaterOrEqual;
			a.activationValue = values[i];
			a.giftBox = new Giftable[] { Money(a.name + " gift", GameCurrencyType.Gold, 100 * (i + 1)) };
		}
		var g = So<AchievementGroup>(type.ToString());
		typeof(AchievementGroup).GetField("achievements", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g, list);
		return g;
	}

	// The asset name keys the quest's rewarded flag.
	static DailyQuest Quest(DailyQuestCounter type, int value, int gold)
	{
		// The asset name becomes, for example, QuestDailyKilledEnemy, and its gift asset appends "
		// gift".
		var q = So<DailyQuest>("Quest" + type);
		q.type = type;
		q.activationRule = ActivationRule.GreaterOrEqual;
		q.activationValue = value;
		q.title = q.description;
		q.giftBox = new Giftable[] { Money(q.name + " gift", GameCurrencyType.Gold, gold) };
		return q;
	}

	static PreItem Pre(PreItemType type, float value, int gold)
	{
		// The asset is named after the enum member, for example Support or Damange.
		var p = So<PreItem>(type.ToString());
		p.type = type;
		p.value = value;
		p.price = new GameCurrency(GameCurrencyType.Gold, gold);
		return p;
	}
}
