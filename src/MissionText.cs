/*
 * At Start, fills this object's Text with the mission description chosen by the saved level index,
 * level type and difficulty, reading from either the special or the regular levels in DataManager.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MissionText : MonoBehaviour {
    
    void Start() {

        int levelIdx = PlayerPrefsManager.selectedLevel;

        LevelData levelData = PlayerPrefsManager.selectedLevelType == LevelType.Special ? DataManager.Instance.specialLevels[levelIdx] : DataManager.Instance.gameLevels[levelIdx];
        Mission mission = levelData.missions[PlayerPrefsManager.selectedLevelDifficulty];

        GetComponent<Text>().text = mission.Description();
    }
}
