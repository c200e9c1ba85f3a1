/*
 * Each time the timed skill triggers, spawns one pooled bullet at this transform's position and
 * rotation, aimed at enemies with the damage set from code.
 */
using UnityEngine;

public class ExtraGunSpawner : TimedSkill {
    public Bullet bulletPrefab;
    [HideInInspector]public float bulletDamage;
    protected override void GenerateItem () {
        var bullet = bulletPrefab.GetPooledInstance<Bullet>();
        bullet.transform.position = this.transform.position;
        bullet.transform.rotation = this.transform.rotation;
        bullet.targetTag = "Enemy";
        bullet.bulletDamage = bulletDamage;
    }
}
