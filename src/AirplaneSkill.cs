using UnityEngine;

/// <summary>
/// A plane's special ability: the player's skill button, or a boss's ability at half health.
/// </summary>
public abstract class AirplaneSkill : MonoBehaviour {
    public abstract void Activate();
}
