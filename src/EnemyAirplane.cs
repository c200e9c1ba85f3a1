/*
 * Enemy plane that passes Fire and CeaseFire on to its bullet spawners and dies on contact with a
 * player, an AI plane or a shield.
 */
using UnityEngine;

public class EnemyAirplane : Airplane {

    public BulletSpawner[] bulletSpawners;

    public virtual void OnTriggerEnter2D (Collider2D collider) {
        // Ramming deals five times this plane's bullet damage to the other plane, then destroys
        // this plane by hitting it for its full health.
        if (collider.gameObject.CompareTag ("Player") || collider.gameObject.CompareTag ("AI")) {
            var player = collider.gameObject.GetComponent<Airplane> ();
            if (player)
            {
                player.Hit(bulletDamage * 5f);
            }
            Hit (maxHealthPoint);
        }
        if (collider.gameObject.CompareTag ("Shield")) {
            Hit (maxHealthPoint);
        }
    }
    void Start () {
        var tier = PlayerPrefsManager.selectedLevel;
        var difficulty = PlayerPrefsManager.selectedLevelDifficulty + 5;
        // Damage grows exponentially with level and difficulty: with damageDelta 0.1 at level 0
        // and difficulty 0, the exponent is 5 and damage is scaled by about 1.61.
        var dmg = bulletDamage * Mathf.Pow(1 + damageDelta, tier + difficulty);
        foreach(var bulletSpawner in bulletSpawners) {
                bulletSpawner.bulletDamage = dmg;
        }
    }

    public override void Fire (bool aPresent = false) {
        // The Enemy tag is set on firing, which makes this plane a candidate for MissleSpawner's
        // target search.
        this.tag = "Enemy";
        foreach (var spawner in this.bulletSpawners) {
            spawner.Fire();
        }
    }

    public override void CeaseFire () {
        foreach (var spawner in this.bulletSpawners) {
            spawner.CeaseFire();
        }
    }
}
