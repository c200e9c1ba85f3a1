/*
 * Settings screen. On each enable it shows the music and sound toggles as the inverse of the
 * stored disable flags. Toggle changes store the inverse back and log an analytics tap. Sharing
 * posts the store link through Facebook and logs the outcome.
 */
using Facebook.Unity;
using UnityEngine;
using System;

public class SettingsPopup : MonoBehaviour
{
    public UIToggle musicButton;
    public UIToggle soundButton;

    #region Unity methods
    private void OnEnable()
    {
        musicButton.SetSelected(!PlayerPrefsManager.disableMusic);
        soundButton.SetSelected(!PlayerPrefsManager.disableSound);
    }
    #endregion

    #region Callback methods
    public void ToggleMusic(bool isSelected)
    {
        // Stored as a disable flag, so a selected toggle stores false.
        PlayerPrefsManager.disableMusic = !isSelected;

        // The label reads, for example, "Music ON Button" when selected.
        GameAnalytics.Instance.LogTapButton("Music " + (isSelected ? "ON" : "OFF") + " Button", "Settings Screen");
    }

    public void ToggleSound(bool isSelected)
    {
        PlayerPrefsManager.disableSound = !isSelected;

        GameAnalytics.Instance.LogTapButton("Sound " + (isSelected ? "ON" : "OFF") + " Button", "Settings Screen");
    }

    public void ShareFB()
    {
        FB.ShareLink(
        new Uri("https://play.google.com/store/apps/details?id=com.example.spaceshooter"),
            callback: ShareCallback);
    }

    //share callback
    private void ShareCallback(IShareResult result)
    {
        // A cancel or any error counts as failure; otherwise the post id is logged when present,
        // and a plain success message when it is not.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }
    #endregion
}
