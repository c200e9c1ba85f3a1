using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Special Level")]
public class SpecialLevelData : LevelData {
    /// <summary>
    /// Index of the normal level the player must have reached before this one opens.
    /// </summary>
    public int unlockLevel;
}
