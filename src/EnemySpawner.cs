/*
 * Spawns a set number of enemies from a pooled prefab, one after another with set delays. Each
 * enemy follows its own copy of a DOTweenPath's waypoints, shifted by a per-index offset and
 * optionally mirrored. A few randomly chosen enemies carry a larger gold reward, and enemy health
 * grows with the level passed to Spawn. Each plane reports its death back here; once enough have
 * died, the spawner raises onStop and destroys itself. Kills are forwarded through onEnemyKilled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using System.Linq;

public class EnemySpawner : MonoBehaviour {
	public Airplane enemyPrefab;
    public DOTweenPath tweenPath;
    public int enemyTotal;
    public float[] enemiesDeltaTime;
    public Vector3[] positionOffsets;
    public TweenPathFlip pathFlip;

    /// <summary>
    /// Deaths counted so far, compared in OnEnemyDied against the needed total.
    /// </summary>
    private int enemyCount = 0;
    /// <summary>
    /// Level given to Spawn, used to scale health and big rewards.
    /// </summary>
    private int levelEnemy = 0;

    public bool destroyOnComplete = true;

    /// <summary>
    /// How many distinct enemies get the larger reward, capped at the enemy total.
    /// </summary>
    public int bigRewardTotal = 1;

    public delegate void OnStop(EnemySpawner spawner);
    public event OnStop onStop;
    public event OnAirplaneKilled onEnemyKilled;

    public void OnSpawnerStop() {
        enemyCount = 0;
        if (onStop != null) {
            onStop.Invoke(this);
        }
    }

    public virtual void Spawn(int level) {
        // Sets DOTween's global default so new tweens do not play on their own, and this affects
        // tweens created anywhere afterwards. InitPlaneAtIndex plays each tween only after it is
        // configured.
        DOTween.defaultAutoPlay =AutoPlay.None;
        levelEnemy = level;
        StartCoroutine(EnemyGenerate());
    }

    IEnumerator EnemyGenerate() {
        // Picks bigRewardTotal distinct indices by a partial shuffle: each draw comes from the
        // unchosen front of the array, and the choice is swapped to the back. With 5 enemies and 2
        // rewards, the first draw is from slots 0–4 and moves to slot 4; the second is from slots
        // 0–3.
        int[] enemies = Enumerable.Range(0, ActualEnemyTotal()).ToArray();
        bool[] bigRewardEnemies = new bool[ActualEnemyTotal()];
        for (int i = 0; i < bigRewardTotal; i++) {
            if (i >= ActualEnemyTotal()) { // not enough total
                break;
            }
            int next = UnityEngine.Random.Range(0, enemies.Length - i);
            int cachedValue = enemies[next];
            bigRewardEnemies[cachedValue] = true;
            int lastIndex = (enemies.Length - 1 - i);
            enemies[next] = enemies[lastIndex];
            enemies[lastIndex] = cachedValue;
        }
	    // After each spawn it waits the matching delay, reuses the last delay once the array runs
	    // out, or waits one frame when the array is empty. Delays [1, 0.5] with 4 enemies wait 1,
	    // 0.5, 0.5, 0.5. These are scaled-time waits, and the last one still runs before
	    // OnFinishSpawn.
	    for(int i = 0; i < ActualEnemyTotal(); i ++) {
            InitPlaneAtIndex(i, bigRewardEnemies[i]);
            if (enemiesDeltaTime.Length > i) {
                yield return new WaitForSeconds(enemiesDeltaTime[i]);
            } else if (enemiesDeltaTime.Length > 0) {
                yield return new WaitForSeconds(enemiesDeltaTime[enemiesDeltaTime.Length - 1]);
            } else { // spawn all in a frame
                yield return new WaitForEndOfFrame();
            }
        }
        OnFinishSpawn();
    }

    /// <summary>
    /// Without a tweenPath nothing is spawned and null is returned.
    /// </summary>
    protected virtual Airplane InitPlaneAtIndex(int index, bool hasBigReward) {
        if (tweenPath) {
            Airplane enemy = enemyPrefab.GetPooledInstance<Airplane>();
            enemy.transform.position = Vector3.zero;
            enemy.airplaneType = AirplaneType.Enemy;
            // Health compounds per level: prefab health 100, delta 0.1 and level 2 give 100 × 1.1²
            // = 121.
            enemy.maxHealthPoint = enemyPrefab.maxHealthPoint * Mathf.Pow(1 + enemy.healthPointDelta, levelEnemy);
            enemy.healthPoint = enemy.maxHealthPoint;
            if (hasBigReward) {
                // Integer division: level 13 gives 13 / 5 + 1 = 3 gold, while levels 0–4 give 1.
                enemy.goldReward = levelEnemy / 5 + 1;
            } else {
                enemy.goldReward = 1;
            }
            var tween = MoveAlongPath(enemy, index);
            if (tween != null) {
                tween.Play();
            }
            SetUpPlane(enemy, index);
            // The spawner moves to the first enemy's start point.
            if (index == 0) {
                transform.position = enemy.transform.position;
            }
            return enemy;
        }
        return null;
    }

    protected virtual void SetUpPlane(Airplane plane, int index) {
        plane.onDied += OnEnemyDied;
        plane.onKilled += OnEnemyKilled;
        plane.Fire(false);
    }

    protected virtual TweenerCore<Vector3, Path, PathOptions> MoveAlongPath(Airplane plane, int index) {
        TweenerCore<Vector3, Path, PathOptions> tween;
        Vector3 offset = index < positionOffsets.Length ? positionOffsets[index] : Vector3.zero;
        // ToArray copies the waypoints, so the offset and flip below leave the shared path
        // unchanged.
        Vector3[] drawPoints = tweenPath.wps.ToArray();
        // An empty path returns the plane to the pool at once and produces no tween.
        if (drawPoints.Length <= 0) {
            OnCompleteTween(plane, index);
            return null;
        }

        TweenPathWithOffset(offset, drawPoints);
        // The plane is placed on the first transformed point before the tween starts.
        plane.transform.position = drawPoints[0];

        if (tweenPath.isLocal) {
            tween = plane.transform.DOLocalPath(drawPoints, tweenPath.duration, tweenPath.pathType, PathMode.TopDown2D, tweenPath.pathResolution).Pause();
        } else {
            tween = plane.transform.DOPath(drawPoints, tweenPath.duration, tweenPath.pathType, PathMode.TopDown2D, tweenPath.pathResolution).Pause();
        }

        // lookat
        switch (tweenPath.orientType) {
            case OrientType.LookAtPosition:
                tween.SetLookAt(tweenPath.lookAtPosition, tweenPath.forwardDirection, tweenPath.upDirection);
                break;
            case OrientType.LookAtTransform:
                tween.SetLookAt(tweenPath.lookAtTransform, tweenPath.forwardDirection, tweenPath.upDirection);
                break;
            case OrientType.ToPath:
                tween.SetLookAt(tweenPath.lookAhead, tweenPath.forwardDirection, tweenPath.upDirection);
                break;
            default:
                break;
        }

        tween.SetSpeedBased(tweenPath.isSpeedBased).SetOptions(tweenPath.isClosedPath).SetAutoKill(tweenPath.autoKill).SetEase(tweenPath.easeType).SetLoops(tweenPath.loops, tweenPath.loopType);

        // With destroyOnComplete off, the plane stays where its path ends.
        if (destroyOnComplete) {
            tween.OnComplete(() => {
                OnCompleteTween(plane, index);
            });
        }

        return tween;
    }

    /// <summary>
    /// The offset is added before the flip, so it is mirrored too. Point (2, 3, 0) with offset (1,
    /// 0, 0) and a horizontal flip becomes (3, 3, 0), then (-3, 3, 0). The array is changed in
    /// place.
    /// </summary>
    protected void TweenPathWithOffset(Vector3 offset, Vector3[] drawPoints) {
        Vector3 flipScale = Vector3.one;
        switch (pathFlip) {
            case TweenPathFlip.None:
                break;
            case TweenPathFlip.FlipHorizontal:
                flipScale = new Vector3(-1, 1, 1);
                break;
            case TweenPathFlip.FlipVertical:
                flipScale = new Vector3(1, -1, 1);
                break;
            case TweenPathFlip.FlipBoth:
                flipScale = new Vector3(-1, -1, 1);
                break;
            default:
                break;
        }

        for (int i = 0; i < drawPoints.Length; i++) {
            Vector3 point = drawPoints[i];
            point += offset;
            point = Vector3.Scale(point, flipScale);
            drawPoints[i] = point;
        }
    }

    public virtual void OnCompleteTween(Airplane plane, int index) {
        plane.ReturnToPool();
    }

    public virtual void OnEnemyDied(Airplane plane) {
        // Handlers are removed so that a pooled plane set up again later does not report twice.
        plane.onDied -= OnEnemyDied;
        plane.onKilled -= OnEnemyKilled;
        enemyCount++;
        int awaitedDeaths = ActualEnemyTotal();
        // enemy reborn
        if (plane.GetType() == typeof(Boss)) {
            Boss boss = plane as Boss;
            if (boss.skill != null && boss.skill.GetType() == typeof(AirplaneSkillMitosis)) {
                awaitedDeaths *= 2;
            }
        }
        // On reaching the count, the death counter is reset, listeners are notified, and the
        // spawner's own game object is destroyed.
        if (enemyCount >= awaitedDeaths) {
            OnSpawnerStop();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Kills are forwarded unchanged; deaths, not kills, drive the stop count.
    /// </summary>
    public void OnEnemyKilled(Airplane plane) {
        if (onEnemyKilled != null) {
            onEnemyKilled(plane);
        }
    }

    /// <summary>
    /// Empty hook for subclasses, called after the last spawn delay.
    /// </summary>
    public virtual void OnFinishSpawn() {
    }

    /// <summary>
    /// Every count in this class goes through this method, so a subclass can change the total in
    /// one place.
    /// </summary>
    public virtual int ActualEnemyTotal() {
        return enemyTotal;
    }
}
