/*
 * Spawns a pooled boss at the spawner's position and scales its health by the selected level and
 * difficulty. It then glides the boss to the first path waypoint over two seconds with its
 * collider off. OnCompleteMove starts the path tween, and ActiveAfter waits two more seconds
 * before it turns the collider back on and runs SetUpPlane, which links a mitosis skill back to
 * this spawner. Without a tweenPath nothing spawns and null is returned.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class BossSpawner : EnemySpawner {

    protected override Airplane InitPlaneAtIndex (int index, bool hasBigReward) {
        if (tweenPath) {
            // Spawning 
            Vector3 posOffset = index < positionOffsets.Length ? positionOffsets [index] : Vector3.zero;
            Vector3[] posArr = tweenPath.wps.ToArray();
            pathFlip = TweenPathFlip.None;
            TweenPathWithOffset(posOffset, posArr);

            Airplane plane = enemyPrefab.GetPooledInstance<Airplane>();
            plane.transform.position = this.transform.position;
            plane.airplaneType = AirplaneType.Boss;
            int level = PlayerPrefsManager.selectedLevel;
            int difficultyLevels = PlayerPrefsManager.selectedLevelDifficulty * 5;
            // Each difficulty step counts as five levels: base 100, delta 0.1, level 2, difficulty
            // 1 gives 100 × 1.1^7 ≈ 194.9.
            plane.maxHealthPoint = enemyPrefab.maxHealthPoint * Mathf.Pow((1 + plane.healthPointDelta), level + difficultyLevels);
            plane.healthPoint = plane.maxHealthPoint;

            if (hasBigReward) {
                // Integer division, so level 12 yields 12 / 5 + 10 = 12 gold; without the big
                // reward it is a flat 10.
                plane.goldReward = level / 5 + 10;
            } else {
                plane.goldReward = 10;
            }

            var collider2D = plane.GetComponent<Collider2D> ();
            if (collider2D != null) {
                // The collider stays off during the entry glide and the first two seconds on the
                // path, so the boss cannot collide until ActiveAfter.
                collider2D.enabled = false;
            }
            plane.transform.DOMove (posArr [0], 2).OnComplete (() => {
                OnCompleteMove(plane, index);
            }).Restart();

            return plane;
        }
        return null;
    }

    public void OnCompleteMove(Airplane plane , int index){
        MoveAlongPath (plane, index);
        StartCoroutine (ActiveAfter (2, plane, index));
    }
    IEnumerator ActiveAfter(float sec, Airplane plane , int index){
        yield return new WaitForSeconds (sec);
        var collider2D = plane.GetComponent<Collider2D> ();
        if (collider2D != null) {
            collider2D.enabled = true;
        }
        SetUpPlane (plane, index);
    }

    protected override void SetUpPlane(Airplane plane, int index)
    {
        base.SetUpPlane(plane, index);
        
        // These are exact type checks, so subclasses of Boss or AirplaneSkillMitosis are skipped.
        if (plane.GetType() == typeof(Boss))
        {
            var boss = plane as Boss;
            if (boss.skill != null)
            {
                if (boss.skill.GetType() == typeof(AirplaneSkillMitosis))
                {
                    var skillMitosis = boss.skill as AirplaneSkillMitosis;
                    skillMitosis.spawner = this;
                }
            }
        }

    }

    protected override DG.Tweening.Core.TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, DG.Tweening.Plugins.Options.PathOptions> MoveAlongPath (Airplane plane, int index)
    {
            // The offset is recomputed as at spawn; an index past positionOffsets gets no offset.
            Vector3 posOffset = index < positionOffsets.Length ? positionOffsets [index] : Vector3.zero;
            Vector3[] posArr = tweenPath.wps.ToArray();
            TweenPathWithOffset(posOffset, posArr);
            // Every tween setting is copied from tweenPath, and TopDown2D keeps the path in the 2D
            // plane.
            return plane.transform.DOPath(posArr, tweenPath.duration, tweenPath.pathType, PathMode.TopDown2D, tweenPath.pathResolution)
                .SetSpeedBased(tweenPath.isSpeedBased)
                .SetEase(tweenPath.easeType)
                .SetOptions(tweenPath.isClosedPath)
                .SetLoops(tweenPath.loops, tweenPath.loopType)
                .SetAutoKill(tweenPath.autoKill)
                .Play();
    }

}
