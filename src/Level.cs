using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage marker on the map: its number (from 1), the stars earned there and a lock while the
/// stage is not available.
/// </summary>
public class Level : MonoBehaviour {
    public Button button;
    public Text levelText;
    public GameObject[] stars;
    public GameObject lockObject;

    public void SetLevelData(int index, LevelType type) {
        levelText.text = (index + 1).ToString();
        List<PlayerLevelData> levels = type == LevelType.Special ? PlayerPrefsManager.playerSpecialLevelDataList : PlayerPrefsManager.playerLevelDataList;
        int star = index < levels.Count ? levels[index].star : 0;
        for (int i = 0; i < stars.Length; i++) {
            stars[i].SetActive(i < star);
        }
        lockObject.SetActive(!Extension.isLevelAvailable(index, type));
    }
}
