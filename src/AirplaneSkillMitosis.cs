using DG.Tweening;
using UnityEngine;

/// <summary>
/// Boss skill: the boss splits once into two. The twin takes the boss's remaining health (half of
/// the maximum when the boss was killed outright), flies the spawner's path mirrored and reports to
/// the same spawner, which waits for both; the twin does not split again.
/// </summary>
public class AirplaneSkillMitosis : AirplaneSkill {
    public EnemySpawner spawner;

    private bool split;

    void OnEnable() {
        split = false;
    }

    public override void Activate() {
        var boss = GetComponentInParent<Boss>();
        if (split || spawner == null || boss == null) {
            return;
        }
        split = true;
        var twin = boss.GetPooledInstance<Boss>(boss.transform.position);
        var twinSkill = twin.skill as AirplaneSkillMitosis;
        if (twinSkill != null) {
            twinSkill.split = true;
            twinSkill.spawner = spawner;
        }
        twin.airplaneType = boss.airplaneType;
        twin.goldReward = boss.goldReward;
        twin.maxHealthPoint = boss.maxHealthPoint;
        twin.healthPoint = boss.healthPoint > 0 ? boss.healthPoint : boss.maxHealthPoint / 2;
        twin.onDied += spawner.OnEnemyDied;
        twin.onKilled += spawner.OnEnemyKilled;
        twin.Fire();

        var path = spawner.tweenPath;
        if (path != null && path.wps.Count > 0) {
            var points = path.wps.ToArray();
            for (int i = 0; i < points.Length; i++) {
                points[i] = Vector3.Scale(points[i], new Vector3(-1, 1, 1));
            }
            twin.transform.DOPath(points, path.duration, path.pathType, PathMode.TopDown2D, path.pathResolution)
                .SetSpeedBased(path.isSpeedBased)
                .SetEase(path.easeType)
                .SetLoops(path.loops, path.loopType)
                .Play();
        }
    }
}
