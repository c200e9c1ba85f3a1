using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Shared by the battle, result, pause and try-out tests.
public abstract class BattleTest : GameTest
{
	protected static GameController Gc => Object.FindObjectOfType<GameController>();
	protected static Player Plane => Gc.playerController.player;
	protected static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");

	// The shortcut into a stage: the choice the level panel saves, then the game's own scene load; returns as the waves start.
	protected static GameController Battle(int level = 0, int diff = 0, LevelType type = LevelType.Normal, bool fire = true, System.Action saved = null)
	{
		StartGame();
		saved?.Invoke();
		PlayerPrefsManager.viewHelpMainPlay = true;
		PlayerPrefsManager.selectedLevel = level;
		PlayerPrefsManager.selectedLevelDifficulty = diff;
		PlayerPrefsManager.selectedLevelType = type;
		Object.FindObjectOfType<SceneController>().LoadScene("MainPlay");
		Assert.True(Engine.RunUntil(() => Host.Scene == "MainPlay" && Gc.spawners != null, 20));
		if (!fire) Hold();
		return Gc;
	}

	// The plane stops shooting and its shots in flight are gone.
	protected static void Hold()
	{
		Plane.CeaseFire();
		foreach (var b in Object.FindObjectsOfType<Bullet>()) b.ReturnToPool();
	}

	// Kills the next n enemies as they come; a power-up they drop is taken away (an extra gun would fire again).
	protected static void Kill(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Assert.True(Engine.RunUntil(() => Enemies.Length > 0, 10));
			Enemies[0].GetComponent<Airplane>().Hit(float.MaxValue);
			foreach (var p in Object.FindObjectsOfType<PowerUp>().Where(p => !(p is GoldBuff))) p.ReturnToPool();
		}
	}

	// The plane is shot down and offered a rescue.
	protected static void Die()
	{
		Plane.shieldSpawner.Deactive();
		Plane.Hit(float.MaxValue);
		Assert.True(Engine.RunUntil(() => Shown("Rescue"), 10));
	}

	protected static bool Shown(string panel) => Host.Find(panel) != null;
	protected static bool Ends(string panel, float max = 40) => Engine.RunUntil(() => Shown(panel), max);
}

public class BattleTests : BattleTest
{
	[Fact]
	public void StageChosenOnTheMapIsFoughtToTheWin()
	{
		StartGame();
		Assert.True(Host.Tap("CampaignButton"));
		Assert.True(Host.Tap("Level1/LevelNormal(Clone)"));
		Assert.True(Host.Tap("PlayButton"));
		Assert.True(Engine.RunUntil(() => Shown("Tutorial"), 10));
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Tap("OkButton"));
		Assert.True(Ends("Win"));
		Assert.Equal(7, Gc.enemyTotal);
		Assert.Equal(7, Gc.killedCount);
		Assert.Equal(7 * 30, Gc.score);
		Assert.Equal(7, Gc.playerController.goldCollected); // a coin each, paid once
		Assert.Equal(1, PlayerPrefsManager.playerLevelDataList[0].star);
		Assert.Equal(19, PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy));
		Assert.Empty(Engine.Errors);
	}

	// Stage 1: a dive wave at once, a mirrored wave 2 s later; enemies left alive fly their paths out and the kill mission is lost.
	[Fact]
	public void WavesComeInOrderAlongTheirPathsAndLeave()
	{
		var gc = Battle(fire: false);
		float start = Time.time;
		Assert.Equal("DiveWave(Clone)", Object.FindObjectOfType<EnemySpawner>().name);
		var first = Enemies.Single().transform;
		Assert.Equal(-0.3f, first.position.x, 2);
		Assert.True(Engine.RunUntil(() => Host.Find("MirrorWave(Clone)"), 5));
		Assert.InRange(Time.time - start, 1.9f, 2.2f);
		Engine.Frame();
		var xs = Enemies.Where(e => e.transform.position.y > 5).Select(e => e.transform.position.x).OrderBy(x => x).ToArray();
		Assert.Equal(new[] { -0.6f, 0.6f }, xs.Select(x => (float)System.Math.Round(x, 1)));
		Assert.True(Engine.RunUntil(() => first.position.x > 3, 5));
		Assert.Equal(1.5f, first.position.y, 1);
		Assert.True(Ends("Lose"));
		Assert.Equal(0, gc.killedCount);
		Assert.Equal(7, gc.enemyTotal);
		Assert.Empty(Object.FindObjectsOfType<EnemySpawner>());
	}

	// An empty wave slot is skipped: the stage still ends once the other waves are gone.
	[Fact]
	public void EmptyWaveSlotIsNotAwaited()
	{
		var gc = Battle(fire: false, saved: () =>
		{
			var stage = DataManager.Instance.gameLevels[0];
			stage.spawners = stage.spawners.Append(new OrderedEnemySpawner()).ToArray();
		});
		Assert.True(Ends("Lose"));
		Assert.Equal(7, gc.enemyTotal);
	}

	// Stage 2 (hold 15 s): gunships rest at their waypoint and fire, turrets ride the scrolling ground, the waves loop till the clock ends the stage.
	[Fact]
	public void TimeMissionLoopsRestingAndGroundWavesUntilTheClockEnds()
	{
		var gc = Battle(1, fire: false);
		float start = Time.time;
		var gunship = Enemies.Single();
		Assert.True(Engine.RunUntil(() => gunship.transform.position.y < 3.01f, 5));
		Engine.Run(0.2f);
		Vector3 rest = gunship.transform.position;
		Engine.Run(1.5f);
		Assert.True((rest - gunship.transform.position).magnitude < 0.01f);
		Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.CompareTag("EnemyBullet"));
		Assert.True(Engine.RunUntil(() => Host.Find("Ground(Clone)/Turret(Clone)"), 5));
		var ground = Host.Find("Ground(Clone)").transform;
		float y = ground.position.y;
		Engine.Run(1);
		Assert.Equal(y - 0.5f, ground.position.y, 1);
		Assert.True(Engine.RunUntil(() => gc.gameEnded, 20));
		Assert.InRange(Time.time - start, 14.9f, 15.2f);
		Assert.True(gc.enemyTotal > 4);
		Assert.True(Ends("Win"));
	}

	// A time mission of a single wave sends it again after its delay.
	[Fact]
	public void TimeMissionOfOneWaveRepeatsItAfterItsDelay()
	{
		var gc = Battle(1, fire: false, saved: () =>
		{
			var stage = DataManager.Instance.gameLevels[1];
			stage.spawners = new[] { new OrderedEnemySpawner { spawner = stage.spawners[0].spawner, delay = 4 } };
		});
		Assert.Equal(2, gc.enemyTotal);
		Engine.Run(3.8f);
		Assert.Equal(2, gc.enemyTotal);
		Engine.Run(0.4f);
		Assert.Equal(4, gc.enemyTotal);
	}

	[Fact]
	public void KillsScoreAndBuildCombosThatDamageBreaks()
	{
		var gc = Battle(fire: false);
		var fighter = Enemies.Single().GetComponent<Airplane>();
		for (int i = 0; i < 10; i++) gc.OnEnemyKilled(fighter);
		Assert.Equal(300, gc.score);
		Assert.Equal(10, gc.combo);
		Assert.Equal("GOOD", Host.Find("Praise/Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Contains("x10", Host.Texts());
		Assert.Equal(10, PlayerPrefsManager.GetIntValue(AchievementCounter.KilledTotal.ToString(), 0));
		Assert.Equal(10, PlayerPrefsManager.GetIntValue(DailyQuestCounter.DailyMaxCombo.ToString(), 0));
		// A fighter ramming the plane deals five times its damage, dies and counts as a kill after the combo breaks.
		fighter.transform.position = Plane.transform.position;
		Engine.Frame();
		Assert.Equal(800 - 5 * 8, Plane.healthPoint);
		Assert.Equal(1, gc.combo);
		Assert.Equal(11, gc.killedCount);
		Assert.Equal(10, PlayerPrefsManager.GetIntValue(DailyQuestCounter.DailyMaxCombo.ToString(), 0));
	}

	[Fact]
	public void KillsDropGoldForThePlaneAndNowAndThenOnePowerUp()
	{
		var gc = Battle(fire: false);
		Kill(1);
		Assert.True(Engine.RunUntil(() => gc.playerController.goldCollected > 0, 10));
		// A drop is one in 30 kills, one at a time, and no health pack while the plane is at full health.
		var drops = new System.Collections.Generic.List<PowerUp>();
		Plane.healthPoint = Plane.maxHealthPoint;
		for (int i = 0; i < 600; i++)
		{
			gc.SpawnBonusItem(new Vector3(0, 2, 0));
			var up = Object.FindObjectsOfType<PowerUp>().Where(p => !(p is GoldBuff)).ToArray();
			Assert.InRange(up.Length, 0, 1);
			if (i % 30 < 29) continue;
			drops.AddRange(up);
			foreach (var p in up) p.ReturnToPool();
		}
		Assert.InRange(drops.Count, 8, 17);
		Assert.DoesNotContain(drops, d => d is HealthBuff);
		var shield = drops.First(d => d is ShieldActivate).GetPooledInstance<PowerUp>(Plane.transform.position);
		Engine.Frame();
		Assert.False(shield.gameObject.activeSelf);
		Assert.True(Plane.shieldSpawner.shield.activeSelf);
		Plane.Hit(100);
		Assert.Equal(800, Plane.healthPoint);
	}

	// The super pick-up flies the top guns for its duration, a repeat restarting it; a shoot-down ends it, and the rescued plane takes pick-ups again.
	[Fact]
	public void SuperUpgradeLastsItsDurationAndEndsWithAShootDown()
	{
		var gc = Battle(1);
		// Kills here drop shields alone, so only the test's pick-ups change the guns.
		gc.powerUps = GameData.PowerUps.Where(w => w.powerUpPrefab is ShieldActivate).ToDictionary(w => w.powerUpPrefab, w => w.weight);
		int Tier() => System.Array.FindLastIndex(Plane.mainGunEachLevels, l => l.bulletSpawners[0].gameObject.activeSelf);
		void PickUp<T>() where T : PowerUp
		{
			GameData.PowerUps.First(w => w.powerUpPrefab is T).powerUpPrefab.GetPooledInstance<PowerUp>(Plane.transform.position);
			Engine.Frame();
		}
		PickUp<UpgradeSuper>();
		Assert.Equal(3, Tier());
		Engine.Run(2);
		PickUp<UpgradeSuper>();
		Engine.Run(4.8f);
		Assert.Equal(3, Tier());
		Engine.Run(0.4f);
		Assert.Equal(0, Tier());
		PickUp<UpgradeSuper>();
		Die();
		Assert.True(Host.Tap("WatchAdButton"));
		Assert.True(Engine.RunUntil(() => Tier() == 0, 5));
		PickUp<UpgradeGun>();
		Assert.Equal(1, Tier());
		PickUp<UpgradeSuper>();
		Assert.Equal(3, Tier());
		// The next rescued plane keeps the gun pick-up, once.
		Die();
		Assert.True(Host.Tap("WatchAdButton"));
		Assert.True(Engine.RunUntil(() => Tier() >= 0, 5));
		Assert.Equal(1, Tier());
		Assert.Empty(Engine.Errors);
	}

	// Stage 3: after the escorts a warning, then the boss; at half health it splits and both halves must die.
	[Fact]
	public void BossIsAnnouncedThenSplitsAndBothHalvesMustDie()
	{
		var gc = Battle(2);
		Assert.Equal(3 + 2, gc.enemyTotal);
		Assert.True(Engine.RunUntil(() => gc.warnBoss.activeSelf, 10));
		Assert.Equal(3, gc.killedCount);
		Assert.Empty(Enemies);
		Assert.True(Engine.RunUntil(() => Enemies.Length > 0, 3));
		Assert.False(gc.warnBoss.activeSelf);
		var boss = Enemies.Single().GetComponent<Boss>();
		Assert.True(Engine.RunUntil(() => Enemies.Length == 2, 15));
		Assert.True(boss.healthPoint <= boss.maxHealthPoint / 2);
		Assert.True(Engine.RunUntil(() => gc.killedCount == 4, 15));
		Assert.False(gc.gameEnded);
		Assert.True(Ends("Win"));
		Assert.Equal(2, PlayerPrefsManager.GetIntValue(DailyQuestCounter.DailyKilledBoss.ToString(), 0));
	}

	// Stage 1's missions by difficulty: kill 3, kill 50%, keep 50% health.
	[Theory]
	[InlineData(0, 2, 1f, "Lose")]
	[InlineData(0, 3, 1f, "Win")]
	[InlineData(1, 3, 1f, "Lose")]
	[InlineData(1, 4, 1f, "Win")]
	[InlineData(2, 0, 0.45f, "Lose")]
	[InlineData(2, 0, 0.55f, "Win")]
	public void MissionDecidesTheEnd(int diff, int kills, float health, string panel)
	{
		Battle(0, diff, fire: false);
		Plane.transform.position = new Vector3(-2.3f, -4.5f, 0);
		Kill(kills);
		Plane.healthPoint = health * Plane.maxHealthPoint;
		Assert.True(Ends(panel));
	}
}
