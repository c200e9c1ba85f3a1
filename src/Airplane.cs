using UnityEngine;

/// <summary>
/// Base of every plane: health, rewards and the kill and leave events. onKilled is raised only
/// when damage kills it; onDied whenever it leaves play (killed or returned at the end of its path).
/// </summary>
public abstract class Airplane : PooledObject {
    public delegate void OnUpdateHealthPoint(float healthPoint);
    public event OnAirplaneKilled onKilled;
    public event OnAirplaneKilled onDied;
    public event OnUpdateHealthPoint onUpdateHealthPoint;

    public AirplaneType airplaneType;
    public float maxHealthPoint = 100f;
    public float healthPointDelta = 0.1f;
    public float damageDelta = 0.1f;
    public float bulletDamage = 30f;
    public int goldReward = 1;
    public Animator animator;

    private float _healthPoint;
    public float healthPoint {
        get {
            return _healthPoint;
        }
        set {
            if (_healthPoint == value) {
                return;
            }
            _healthPoint = value;
            if (onUpdateHealthPoint != null) {
                onUpdateHealthPoint(value);
            }
        }
    }

    public abstract void Fire(bool aPresent = false);

    public abstract void CeaseFire();

    /// <summary>
    /// Each time it enters play it starts at full health; spawners then scale both values.
    /// </summary>
    protected virtual void OnEnable() {
        healthPoint = maxHealthPoint;
    }

    /// <summary>
    /// Ignored once dead, out of play, or while a player's shield is up.
    /// </summary>
    public void Hit(float damage) {
        if (healthPoint <= 0 || !gameObject.activeInHierarchy) {
            return;
        }
        var player = this as Player;
        if (player != null && player.shieldSpawner != null && player.shieldSpawner.shield.activeInHierarchy) {
            return;
        }
        healthPoint = Mathf.Max(healthPoint - damage, 0);
        if (healthPoint <= 0) {
            if (onKilled != null) {
                onKilled(this);
            }
            ReturnToPool();
        }
    }

    public override void ReturnToPool() {
        bool inPlay = gameObject.activeSelf;
        base.ReturnToPool();
        if (inPlay && onDied != null) {
            onDied(this);
        }
    }

    public bool isVisible() {
        return gameObject.activeInHierarchy && transform.position.isVisible();
    }
}
