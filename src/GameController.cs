/*
 * Runs one round of play. StartGame starts a spawning coroutine and a countdown coroutine. Spawner
 * and enemy events then feed the kill, combo and score counters until the round ends through
 * FinishGame or EndGame. A non-time mission finishes once every non-null spawner has reported
 * stopping; a target mission then shows a warning and spawns the boss, and the boss spawner
 * stopping ends the game. A time mission loops the spawners until CountDownTime runs out. The
 * score and combo setters push updates to sceneController, and gameEnded stops the game from
 * finishing twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameController : MonoBehaviour
{
	public IGameController sceneController;
	public PlayerController playerController;
	/// <summary>
	/// Counts spawners that have reported stopping in a non-time mission. SpawnEnemy also reads it,
	/// so spawner i can start early once i spawners have stopped.
	/// </summary>
	public int spawnerCount { get; private set; }
	public int killedCount { get; private set; }
	/// <summary>
	/// Sum of ActualEnemyTotal over the spawners. For target missions this includes the boss
	/// spawner, doubled when the boss has the mitosis skill.
	/// </summary>
	public int enemyTotal {get; private set;}
	private int countPowerUp;
	public PooledObject goldBuff;
	public GameObject warnBoss;
	public PooledObject popText;

	[HideInInspector]
	public OrderedEnemySpawner[] spawners;

	[HideInInspector]
	public Mission currentMission;

	/// <summary>
	/// Power-up prefabs mapped to their weights for WeightedRandomizer. SpawnBonusItem copies this
	/// before filtering, so the map itself is never edited there.
	/// </summary>
	public Dictionary<PowerUp, int> powerUps;

	public int maxPowerUp = 2;
	/// <summary>
	/// Whole seconds counted by CountDownTime in a time mission.
	/// </summary>
	float gameTime;

	private int _score;
	public int score
	{
		get
		{
			return _score;
		}

		// Every change is pushed to sceneController so the display follows the value.
		private set
		{
			_score = value;

			if (sceneController != null)
			{
				sceneController.UpdateScore();
			}
		}
	}

	bool firstWin;
	bool _gameEnded;
	public bool gameEnded
	{
		get
		{
			return _gameEnded;
		}
		private set
		{
			_gameEnded = value;
		}
	}

	/// <summary>
	/// The power-up most recently dropped. While it is active in the hierarchy, no new power-up can
	/// drop.
	/// </summary>
	PowerUp currentPowerUp;
	private Vector3 bottomLeft;
	private Vector3 topRight;

	private void Awake()
	{
		// ViewportToWorldPoint needs a depth, so the corners are projected at the camera's
		// distance from z = 0.
		var cameraDistance = Mathf.Abs(Camera.main.gameObject.transform.position.z);

		// Get lower left and upper right corners and transform them to world
		bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, cameraDistance)) + Vector3.one * 0.5f;
		// Both corners are pulled half a unit inward on every axis. SpawnBonusItem clamps drops to
		// these bounds.
		topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, cameraDistance)) - Vector3.one * 0.5f;
	}
	int _combo;
	public int combo
	{
		get
		{
			return _combo;
		}
		private set
		{
			_combo = value;

			if (sceneController != null)
			{
				sceneController.UpdateCombo();
			}
		}
	}
	int levelEnemy;
	/// <summary>
	/// Resets the spawn bookkeeping only; killedCount, score and combo keep their values.
	/// </summary>
	public void StartGame(int level)
	{
		gameEnded = false;
		spawnerCount = 0;
		levelEnemy = level;
		enemyTotal = 0;
		StartCoroutine(SpawnEnemy());
		StartCoroutine(CountDownTime());
	}

	/// <summary>
	/// Undoes a pause and reopens the round. Player regeneration is handed to
	/// UnityMainThreadDispatcher's queue instead of being called here.
	/// </summary>
	public void Continue()
	{
		Time.timeScale = 1;
		gameEnded = false;

		UnityMainThreadDispatcher.Instance().Enqueue(()=>{
			playerController.RegeneratePlayer();
		});
	}

	IEnumerator SpawnEnemy()
	{
		// Time missions add to enemyTotal as they spawn, so the up-front count is done only for
		// the other mission types.
		if (currentMission.GetType() != typeof(TimeMission))
		{
			
			foreach (OrderedEnemySpawner orderedSpawner in spawners)
			{
				if (orderedSpawner.spawner == null) continue;
				enemyTotal += orderedSpawner.spawner.ActualEnemyTotal();
			}
			// The boss spawner is not in spawners, so it is counted here. With
			// AirplaneSkillMitosis a count of 1 becomes 2. Both type checks are exact, so
			// subclasses of Boss or of the skill do not match.
			if(currentMission.GetType() == typeof(TargetMission)){
				var targetSpawner = ((TargetMission)currentMission).targetSpawner;
				var countEnemy = targetSpawner.ActualEnemyTotal();
				if(targetSpawner.enemyPrefab.GetType() == typeof(Boss)){
					var bossPrefab = targetSpawner.enemyPrefab as Boss;
					if(bossPrefab.skill != null && bossPrefab.skill.GetType() == typeof(AirplaneSkillMitosis)){
						countEnemy *=2;
					}
				}
				enemyTotal +=  countEnemy; 
			}
		}
		// With no spawners the round finishes at once; a target mission still goes on to its boss.
		if (spawners == null || spawners.Length == 0)
		{
			FinishGame(false);
			yield break;
		}

		// The index is advanced by hand below, because time missions wrap it back to 0.
		for (int i = 0; i < spawners.Length;)
		{
			OrderedEnemySpawner orderedSpawner = spawners[i];
			if (orderedSpawner.spawner == null)
			{
				++i;
				continue;
			}

			// Waits in one-second steps until the delay runs out or i spawners have stopped. For
			// example, a delay of 3 waits three seconds, and a delay of 0.5 still waits one
			// second.
			float count = orderedSpawner.delay;
			while (count > 0.1f && spawnerCount < i)
			{
				yield return new WaitForSeconds(1);
				--count;
			}

			// Each prefab is instantiated, so the event handlers attach to a fresh copy.
			EnemySpawner spawner = Instantiate(orderedSpawner.spawner);
			spawner.onStop += OnSpawnerStop;
			spawner.onEnemyKilled += OnEnemyKilled;
			spawner.Spawn(levelEnemy);

			if (currentMission.GetType() == typeof(TimeMission))
			{
				// Time missions cycle through the spawners without end, wrapping from the last
				// back to 0; only CountDownTime ends the loop. Each new round waits the first
				// spawner's delay, a frame at least, so the loop always yields.
				i = (i >= spawners.Length - 1 ? 0 : i + 1);
				enemyTotal += spawner.ActualEnemyTotal();
				if (i == 0)
					yield return new WaitForSeconds(spawners[0].delay);
			}
			else
				++i;
		}
	}

	/// <summary>
	/// Only time missions count down. After timeMission.time ticks, StopAllCoroutines halts
	/// SpawnEnemy and every other coroutine on this component before finishing.
	/// </summary>
	IEnumerator CountDownTime()
	{
		if (currentMission.GetType() != typeof(TimeMission)) yield break;
		TimeMission timeMission = (TimeMission)currentMission;
		float time = timeMission.time;
		gameTime = 0;
		while (gameTime <  time)
		{			
			// The counter is raised before the wait, so it runs one second ahead of the time
			// actually waited.
			++gameTime;
			yield return new WaitForSeconds(1);
		}
		StopAllCoroutines();
		FinishGame(false);
	}

	private void ShowBoss(){
		StartCoroutine(ShowBossAfterWarn());
	}
	/// <summary>
	/// Pauses two seconds, shows the warning for two more, then spawns the boss. The boss spawner's
	/// stop goes to OnBossDied rather than OnSpawnerStop, so it never adds to spawnerCount.
	/// </summary>
	IEnumerator ShowBossAfterWarn()
	{
		yield return new WaitForSeconds(2);

		warnBoss.SetActive(true);
		yield return new WaitForSeconds(2);
		warnBoss.SetActive(false);
		TargetMission targetMission = (TargetMission)currentMission;
		EnemySpawner spawner = Instantiate(targetMission.targetSpawner);
		spawner.onStop += OnBossDied;
		spawner.onEnemyKilled += OnEnemyKilled;
		spawner.Spawn(levelEnemy);
	}
	public void OnSpawnerStop(EnemySpawner spawner)
	{
		spawner.onStop -= OnSpawnerStop;
		spawner.onEnemyKilled -= OnEnemyKilled;
		// In time missions a stopped spawner changes nothing, because only the countdown ends the
		// round.
		if (currentMission.GetType() == typeof(TimeMission)) return;
		++spawnerCount;
		// The mission finishes only when every spawner in spawners has stopped. Null entries are
		// never instantiated, so they are not awaited.
		if (spawnerCount < System.Array.FindAll(spawners, s => s.spawner != null).Length) return;
		FinishGame(false);
	}

	/// <summary>
	/// Uses the same gameEnded guard and finish call as EndGame(false).
	/// </summary>
	public void OnBossDied(EnemySpawner spawner)
	{
		spawner.onStop -= OnBossDied;
		if (gameEnded) return;
		gameEnded = true;

		if (sceneController != null)
			sceneController.FinishGame(false);
	}

	/// <summary>
	/// A kill raises the kill count and the combo, scores the plane's maxHealthPoint rounded down
	/// (12.7 adds 12), may drop a power-up, and scatters goldReward gold pieces.
	/// </summary>
	public void OnEnemyKilled(Airplane plane)
	{
		++killedCount;
		++combo;
		PlayerPrefsManager.AddIntValue(AchievementCounter.KilledTotal.ToString(), 1, 1);
		if (plane.GetType() == typeof(Boss))
		{
			PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyKilledBoss.ToString(), 1, 1);
		}
		else
		{
			PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyKilledEnemy.ToString(), 1, 1);
		}
		Scoring(Mathf.FloorToInt(plane.maxHealthPoint));
		SpawnBonusItem(plane.transform.position);

		SpawnGold(plane.transform.position, plane.goldReward);
	}

	public void ResetCombo()
	{
		combo = 0;
	}

	/// <summary>
	/// Target missions always go on to the boss instead of ending, and canRevive is not used on
	/// that branch.
	/// </summary>
	void FinishGame(bool canRevive)
	{

		if (currentMission.GetType() == typeof(TargetMission))
		{
			ShowBoss();
		}
		else
		{
			EndGame(canRevive);
		}
	}

	public void EndGame(bool canRevive)
	{
		if (gameEnded) return;
		gameEnded = true;

		if (sceneController != null)
			sceneController.FinishGame(canRevive);
	}

	public void Scoring(int scoreAdd)
	{
		score += scoreAdd;
	}

	/// <summary>
	/// Random.Range(0, 30) gives 0 to 29, and only 0 passes, so a drop has a 1 in 30 chance while
	/// no earlier power-up is still active.
	/// </summary>
	public void SpawnBonusItem(Vector3 position)
	{
		if (currentPowerUp != null && currentPowerUp.gameObject.activeInHierarchy) return;
		int chance = Random.Range(0, 30);
		if (chance>0) return;
		Dictionary<PowerUp, int> powerupDictionary = new Dictionary<PowerUp, int>(powerUps);
		// At 99% health or more, health buffs are removed from the copy so they cannot be drawn.
		if(playerController.RemainPercentPlayerHP()>=0.99f){
			List<PowerUp> keys = new List<PowerUp>(powerupDictionary.Keys);
			foreach(PowerUp key in keys){
				if(key.GetType()==typeof(HealthBuff)) powerupDictionary.Remove(key);
			}
		}
		PowerUp powerUp = WeightedRandomizer.From(powerupDictionary).TakeOne();
		countPowerUp++;
		

		PooledObject pop = popText.GetPooledInstance<PooledObject>();
		pop.transform.position = position;
		if(powerUp.GetType() == typeof(ShieldActivate) || powerUp.GetType() == typeof(HealthBuff)){
			pop.GetComponentInChildren<TextMesh>().text = "GOOD";
		}else{
			pop.GetComponentInChildren<TextMesh>().text = "PERFECT";
		}
		currentPowerUp = powerUp.GetPooledInstance<PowerUp>();
		currentPowerUp.transform.position = position;
		// Keeps the drop inside the inset screen bounds horizontally. When it is clamped, z is set
		// to 0.
		if (position.x > topRight.x) {
			currentPowerUp.transform.position = new Vector3(topRight.x, position.y, 0);
		}
		if (position.x < bottomLeft.x) {
			currentPowerUp.transform.position = new Vector3(bottomLeft.x, position.y, 0);
		}
	}
	/// <summary>
	/// Each gold piece gets y in [-1, -0.5). Because y is negative, the x bounds are -y and y; for
	/// y = -0.8 they are 0.8 and -0.8.
	/// </summary>
	public void SpawnGold(Vector3 position, int total){
		for (int i = 0; i < total; i++)
		{
		float radius = 1;
		float y = Random.Range(-radius, -radius/2);
		float x = Random.Range(Mathf.Max(-y, -2), Mathf.Min(y, 2));

		PooledObject goldPooled = goldBuff.GetPooledInstance<PooledObject>();
		GoldBuff gold = goldPooled.GetComponentInChildren<GoldBuff>();
		goldPooled.transform.position = position;
		// Root and child start at the kill point. The child then eases out over one second to the
		// local offset (x, y) from the root, and Restart replays the tween on a reused instance.
		gold.transform.position = position;
		gold.transform.DOLocalMove(new Vector3(x, y, 0), 1).SetEase(Ease.OutQuad).Restart();

		}

	}
}
