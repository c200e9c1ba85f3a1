/*
 * Sets up and runs the player's plane. SetUpPlayer derives health, damage and the starting gun
 * count from the plane level, and Fire starts the gun tier chosen by that count plus any unlocked
 * skill spawners. Pickups call OpenShield, BuffHealth, UpgradeGun, UpgradeSuper and BuffGold,
 * which play the collect sound and change the shield, health or guns, or report gold to
 * onCollectGold listeners. UpgradeSuper runs the top tier for powerupAmmoDuration seconds through
 * UpgradeSuperCheck, and while upgradeTime is nonzero UpgradeGun defers its gun swap. Every gun
 * change is DeactiveAllGuns followed by ActiveCurrentGuns.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One gun tier: the spawners that fire together while that tier is active. It is serializable so
/// the tiers can be edited in the inspector.
/// </summary>
[System.Serializable]
public class BulletSpawnerEachLevel {
    public BulletSpawner[] bulletSpawners;
}

public class Player : Airplane {
    public delegate void OnCollectGold(int gold);
    public delegate void OnUpdateBulletCount(int count);
    /// <summary>
    /// Listeners receive the collected gold amount and each new bullet count.
    /// </summary>
    public event OnCollectGold onCollectGold;
    public event OnUpdateBulletCount onUpdateBulletCount;

    public ShieldSpawner shieldSpawner;
    public GameObject healthBuffEff;
    public GameObject upgradeEff;
    public AirplaneSkill skill;
    
    public GameObject[] itemHoles;
    public BulletSpawnerEachLevel[] mainGunEachLevels;
    public BulletSpawner[] skillBulletSpawners;
    public int skillActiveLevel = 0;
    public PooledObject popText;

    private PlayerPlane planeData;
    private PlaneSpec planeSpec;
    private int planeLevel;
    /// <summary>
    /// Present-mode flag passed to every spawner that ActiveCurrentGuns starts.
    /// </summary>
    private bool present = false;
    /// <summary>
    /// Seconds left of the super upgrade; 0 means it is not running.
    /// </summary>
    private float upgradeTime = 0;
    private int bulletCount = 1;

    public void SetUpPlayer(PlayerPlane aPlaneData, PlaneSpec aPlaneSpec, int bulletUpgrade = 0, int forceLevel = -1) {
        planeData = aPlaneData;
        planeSpec = aPlaneSpec;

        // A forceLevel of -1 means the spec's current level is used. Any value is then clamped, so
        // with 3 levels a 5 becomes 2.
        if (forceLevel != -1) {
            planeLevel = forceLevel;
        } else {
            planeLevel = planeSpec.currentLevel;    
        }
        planeLevel = Mathf.Clamp(planeLevel, 0, planeData.levels.Length - 1);

        var level = planeData.levels[planeLevel];

        // Pre-item bonuses multiply the base values: 100 health with a 0.2 bonus becomes 120, and
        // health starts full.
        maxHealthPoint = level.healthPoint;
        maxHealthPoint *= 1 + PlayerPrefsManager.appliedPreItemHealth;
        healthPoint = maxHealthPoint;
        bulletDamage = level.attackPoint;
        bulletDamage *= 1 + PlayerPrefsManager.appliedPreItemAmmo;
        // bulletCount selects the gun tier: count 1 is tier 0. bulletUpgrade is the count a shot-down
        // plane reported (0 for none), kept when above the level's own count.
        bulletCount = Mathf.Max(level.bulletCount, bulletUpgrade);
    }

    public override void Fire (bool aPresent = false) {
        present = aPresent;
        // SetUpPlayer must run first, because the gun setup reads the plane data, spec and damage
        // it stores.
        ActiveCurrentGuns (bulletCount);
    }

    public override void CeaseFire () {
        StopAllCoroutines ();
        // The super upgrade's countdown stops with it, so a revived plane takes pick-ups again.
        upgradeTime = 0;

        shieldSpawner.Deactive();

        upgradeEff.SetActive (false);
        healthBuffEff.SetActive (false);
        DeactiveAllGuns ();
    }

    public void OpenShield () {
        SoundManager.instance.PlaySingle (DataManager.Instance.defaultSounds[SoundType.ItemCollected]);
        shieldSpawner.Activate(DataManager.Instance.powerupShieldDuration);
    }

    public void BuffHealth () {
        SoundManager.instance.PlaySingle (DataManager.Instance.defaultSounds[SoundType.ItemCollected]);
        // The integer Random.Range excludes its top value, so the heal is 20 to 34 percent of
        // maximum health: 25 percent of 200 is 50.
        var healPercent = Random.Range (20, 35);
        var healAmount = maxHealthPoint * healPercent / 100;
        healthPoint += healAmount;
        healthBuffEff.SetActive (true);
    }

    public void UpgradeGun () {
        SoundManager.instance.PlaySingle (DataManager.Instance.defaultSounds[SoundType.ItemCollected]);

        // The count can rise past the last tier; ActiveCurrentGuns clamps it when it is used.
        bulletCount ++;
        if (onUpdateBulletCount != null)
        {
            onUpdateBulletCount(bulletCount);
        }
        // During a super upgrade only the count is kept, and the end of the countdown brings up
        // the matching tier.
        if (upgradeTime != 0) {
            return;
        }
        // acteive new bullet and deactive old one
        DeactiveAllGuns();
        ActiveCurrentGuns (bulletCount);
    }

    public void UpgradeSuper() {
        SoundManager.instance.PlaySingle (DataManager.Instance.defaultSounds[SoundType.ItemCollected]);
        var alreadyUpgraded = upgradeTime != 0;
        
        // Only the first pickup of a run swaps to the top tier, and only when planeLevel is within
        // the number of tiers.
        if (!alreadyUpgraded && planeLevel <= mainGunEachLevels.Length - 1) {
            // acteive new bullet and deactive old one
            DeactiveAllGuns();
            ActiveCurrentGuns (mainGunEachLevels.Length);
        }
        
        // A pickup while the upgrade is running restarts the full duration instead of starting a
        // second countdown.
        upgradeTime = DataManager.Instance.powerupAmmoDuration;
        if (!alreadyUpgraded)
        {
            StartCoroutine(UpgradeSuperCheck());
            upgradeEff.SetActive(true);
        }
    }

    public void ActiveSpecialSkill() {
        skill.Activate();    
    }

    public void BuffGold(int gold) {
        // play gold sound;
        SoundManager.instance.PlaySingle (DataManager.Instance.defaultSounds[SoundType.CoinCollected]);

        // add gold
        if (onCollectGold != null) {
            onCollectGold(gold);    
        }
        
    }
    
    /// <summary>
    /// Counts upgradeTime down with the game's time; a pickup meanwhile sets it back to the full
    /// duration.
    /// </summary>
    private System.Collections.IEnumerator UpgradeSuperCheck () {
        while (upgradeTime > 0) {
            yield return null;
            upgradeTime -= Time.deltaTime;
        }
        upgradeTime = 0;

        // Afterwards the tier for the current count returns, including any UpgradeGun pickups
        // collected meanwhile.
        DeactiveAllGuns();
        ActiveCurrentGuns (bulletCount);

        upgradeEff.SetActive (false);
    }

    private void ActiveCurrentGuns(int level) {
        // Maps a count to a tier index: 1 gives 0, 0 also gives 0, and 10 with four tiers gives 3.
        level = Mathf.Clamp(level - 1, 0, mainGunEachLevels.Length - 1);
        var bulletSpawnerTier = mainGunEachLevels[level];
        foreach (var bulletSpawner in bulletSpawnerTier.bulletSpawners) {
            // Spawners take the player's current damage each time they are started.
            bulletSpawner.bulletDamage = bulletDamage;
            bulletSpawner.Fire (present);
        }

        // Skill spawners fire only when the plane level reaches planeData's skill level and the
        // spec has the skill unlocked.
        if (planeLevel >= planeData.skillActiveLevel && planeSpec.unlockSkill) {
            foreach (var bulletSpawner in skillBulletSpawners) {
                bulletSpawner.Fire(present);
            }
        }
    }

    /// <summary>
    /// Stops every tier and every skill spawner, whichever is running, so a switch never leaves an
    /// old tier firing.
    /// </summary>
    private void DeactiveAllGuns () {
        foreach (var tierBulletSpawner in mainGunEachLevels) {
            foreach (var bulletSpawner in tierBulletSpawner.bulletSpawners) {
                bulletSpawner.CeaseFire ();
            }
        }

        foreach (var bulletSpawner in skillBulletSpawners) {
                bulletSpawner.CeaseFire();
        }
    }
    
}
