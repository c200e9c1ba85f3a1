/*
 * Fills the pause popup from PlayerPrefsManager. It shows the stage number, the difficulty and a
 * mission string given by the caller. It writes the music and sound toggles back as inverted
 * disable flags and resets Time.timeScale when the popup is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : MonoBehaviour
{
    public Text levelText;
    public Text levelDiffText;
    public Text missionText;
    public Toggle musicToggle;
    public Toggle soundToggle;

    public void UpdateView(string mission)
    {
        // selectedLevel is zero-based, so level 0 displays as STAGE 1.
        levelText.text = "STAGE " + (PlayerPrefsManager.selectedLevel + 1);
        switch (PlayerPrefsManager.selectedLevelDifficulty)
        {
            case 0:
                levelDiffText.text = "EASY";
                break;
            case 1:
                levelDiffText.text = "NORMAL";
                break;
            case 2:
                levelDiffText.text = "HARD";
                break;
            // Values outside 0–2 leave the previous difficulty text in place.
            default:
                break;
        }
        missionText.text = mission;
        musicToggle.isOn = !PlayerPrefsManager.disableMusic;
        soundToggle.isOn = !PlayerPrefsManager.disableSound;
    }

    public void ToggleMusic(bool isSelected)
    {
        // The toggle stores an enabled state while the preference stores a disable flag, hence the
        // negation both here and in UpdateView.
        PlayerPrefsManager.disableMusic = !isSelected;
        GameAnalytics.Instance.LogTapButton("Music " + (isSelected ? "OFF" : "ON") + " Button", "Pause Screen");
    }

    public void ToggleSound(bool isSelected)
    {
        PlayerPrefsManager.disableSound = !isSelected;
        GameAnalytics.Instance.LogTapButton("Sound " + (isSelected ? "OFF" : "ON") + " Button", "Pause Screen");
    }

    public void OnUnview()
    {
        Time.timeScale = 1f;
    }
}
