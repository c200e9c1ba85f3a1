/*
 * Groups the levels, boss spawners, scaling deltas and mission for one endless-mode asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Endless")]
public class EndlessData : ScriptableObject {
    public LevelData[] levels;
    public BossSpawner[] bossSpawners;

    public float deltaHP;
    public float deltaDam;
    public float deltaLevelTime = 2f;
    public Mission mission;
}
