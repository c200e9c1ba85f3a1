/*
 * Describes one level: its environment, ordered spawners, star requirement, missions and win
 * rewards.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Level")]
public class LevelData : ScriptableObject {
    public LevelEnviroment levelEnviroment;
    public OrderedEnemySpawner[] spawners;
    public int starRequired;

    /// <summary>
    /// Starts new assets with three empty mission slots.
    /// </summary>
    public Mission[] missions = new Mission[3];
    public GameCurrency[] winGifts;
}
