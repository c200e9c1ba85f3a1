/*
 * Each time the timed skill triggers, spawns a pooled missile at this transform aimed at enemies,
 * and locks its FindTarget onto the nearest Enemy-tagged object that has an Airplane. If no such
 * enemy is in range, the missile is spawned without a target.
 */
using UnityEngine;

public class MissleSpawner : TimedSkill {
    public Bullet misslePrefab;
    [HideInInspector]public float bulletDamage;
    protected override void GenerateItem () {
        
        // find closest target
        GameObject targetObj = null;
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Enemy");
        // The starting value is a squared-distance limit, so enemies 1000 or more squared units
        // away (about 31.6 units) are never chosen.
        float distance = 1000;
        if (gos.Length > 0)
        {
            foreach (GameObject go in gos) {
                // Enemy-tagged objects without an Airplane are skipped, so the chosen object can
                // always supply the airplane to lock onto.
                if (go.GetComponent<Airplane>() == null)
                {
                    continue;
                }
                float curDistance = (go.transform.position - this.transform.position).sqrMagnitude;
                if (curDistance < distance) {
                    distance = curDistance;
                    targetObj = go;
                } 
            }
        }

        var bullet = misslePrefab.GetPooledInstance<Bullet>(this.transform.position);
        bullet.transform.rotation = this.transform.rotation;
        bullet.targetTag = "Enemy";
        bullet.bulletDamage = bulletDamage;
        bullet.canHit = false;
        if (targetObj)
        {
            // The missile prefab is expected to carry a FindTarget whenever a target is found.
            var findTarget = bullet.gameObject.GetComponent<FindTarget>();
            findTarget.target = targetObj.GetComponent<Airplane>();
            findTarget.targetTag = "Enemy";
        }
    }
    
}
