/*
 * Splash scene logic that hooks two callbacks on ZALDATOInitAds. When start-up finishes, it logs
 * retention milestones and loads the Menu scene. When an update is reported, it pauses scene
 * loading and shows an update popup until the player dismisses it. Start handles the very first
 * launch: it wipes PlayerPrefs, grants starting gold, stamps the first-run time and makes plane 0
 * available. That timestamp is what CheckRetention measures days from.
 */
using System;
using UnityEngine;
using SimpleJSON;
using ZALDATO;

public class SplashSceneController : SceneController
{
    /// <summary>
    /// Day milestones, checked in order. PlayerPrefsManager.retentionIndex records how many have
    /// already been logged.
    /// </summary>
    public int[] retentionDay = { 1, 7, 14, 30 };
    protected override void Awake()
    {
        base.Awake();
        ZALDATOInitAds.acFinish = delegate
        {
            CheckRetention();
            LoadScene("Menu");
        };
        ZALDATOInitAds.acCheckUpdate = delegate (ZALDATOUpdataGame updateGame)
        {
            // Loading stays paused until the popup's second action clears the flag.
            pauseLoadScene = true;
            if (updateGame == null)
            {
                updateGame = new ZALDATOUpdataGame();
            }
            // A blank message falls back to the default text and never forces the update.
            if (updateGame.updateMessage == null || updateGame.updateMessage.Trim().Length == 0)
            {
                updateGame.updateMessage = "A new version has been released. We recommend you update to it.";
                updateGame.forceUpdate = false;
            }
            else
            {
                // A non-blank message is treated as JSON, and its "en" entry is shown.
                JSONNode updateMsg = JSON.Parse(updateGame.updateMessage);
                updateGame.updateMessage = updateMsg["en"];
            }
            InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
            popup.Show("New version", updateGame.updateMessage, delegate ()
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.spaceshooter");
            }, "UPDATE", delegate ()
            {
                pauseLoadScene = false;
            }, updateGame.forceUpdate);
        };
    }

    private void Start()
    {
        // firstRun is -1 before the first launch and holds a timestamp afterwards.
        if (PlayerPrefsManager.firstRun == -1)
        {
            // Prefs are cleared before the starting values are written, so nothing left over mixes
            // with the new profile.
            PlayerPrefs.DeleteAll();
            PlayerPrefsManager.AddMoney(new GameCurrency(GameCurrencyType.Gold, 1750), 1);
            PlayerPrefsManager.firstRun = DateTime.UtcNow.ToJavaTimeStamp();
            PlayerPrefsManager.UpdatePlayerPlane(0, 0, PlaneSpec.PlayerPlaneState.Available, false);
        }
    }

    private void CheckRetention()
    {
        // Stops once every milestone has been logged.
        if(PlayerPrefsManager.retentionIndex >= retentionDay.Length)
        {
            return;
        }
        double currentTime = DateTime.UtcNow.ToJavaTimeStamp();
        double delta = currentTime.DeltaDay(PlayerPrefsManager.firstRun);
        int needDay = retentionDay[PlayerPrefsManager.retentionIndex];
        // Passes only when strictly past the milestone. Example: retentionIndex 0 and delta 8.2
        // logs day 1, recurses and logs day 7, then stops at 14 with retentionIndex 2.
        if (delta > needDay)
        {
            GameAnalytics.Instance.LogRetention(needDay);
            PlayerPrefsManager.retentionIndex++;
            CheckRetention();
        }
    }
}
