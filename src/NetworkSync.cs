using System;
using UnityEngine;

/// <summary>
/// The game's clock. currentTime (Java timestamp, ms) starts from the time server named by the
/// NETWORK_TIME_URL setting (none: the device clock) and runs on with unscaled time. It also
/// counts the time online today and hands out the daily login gift and the online gifts.
/// </summary>
public class NetworkSync : Singleton<NetworkSync>
{
    const double DAY = 86400000;

    public double currentTime;
    /// <summary>
    /// Milliseconds the player has been in the game today (UTC day of currentTime).
    /// </summary>
    public double onlineTime;

    private bool synced;

    public override void OnCreated()
    {
        base.OnCreated();
        currentTime = DateTime.UtcNow.ToJavaTimeStamp();
        onlineTime = PlayerPrefs.GetInt("onlineSeconds", 0) * 1000.0;
        string url = Environment.GetEnvironmentVariable("NETWORK_TIME_URL");
        if (string.IsNullOrEmpty(url))
        {
            synced = true;
            return;
        }
        // Days and gifts wait for the server's answer; on failure the device clock stays.
        NetworkHelper.GetRequest(url, (text) =>
        {
            currentTime = JsonUtility.FromJson<NetworkClock>(text).timestamp;
            synced = true;
        }, (code, error) =>
        {
            Debug.LogWarning("Network time failed (" + code + "): " + error);
            synced = true;
        }, this);
    }

    void Update()
    {
        double delta = Time.unscaledDeltaTime * 1000.0;
        currentTime += delta;
        if (!synced)
        {
            return;
        }
        int today = (int)Math.Floor(currentTime / DAY);
        // Read back each frame, so a wipe of PlayerPrefs (first run) opens the day again.
        if (PlayerPrefs.GetInt("onlineDay", -1) != today)
        {
            StartDay(today);
        }
        int second = (int)(onlineTime / 1000);
        onlineTime += delta;
        if ((int)(onlineTime / 1000) != second)
        {
            PlayerPrefs.SetInt("onlineSeconds", (int)(onlineTime / 1000));
        }
        OnlineGift[] gifts = DataManager.Instance.onlineGifts;
        for (int reached = PlayerPrefsManager.maxOnlineReward; reached < gifts.Length && onlineTime >= gifts[reached].milisec; reached++)
        {
            PlayerPrefsManager.maxOnlineReward = reached + 1;
            EventDispatcher.Instance.PostEvent(EventID.OnPlayerOnlineRewardArchieved);
        }
    }

    private void StartDay(int today)
    {
        PlayerPrefs.SetInt("onlineDay", today);
        onlineTime = 0;
        PlayerPrefs.SetInt("onlineSeconds", 0);
        PlayerPrefsManager.maxOnlineReward = 0;
        PlayerPrefsManager.receivedOnlineReward = new int[DataManager.Instance.onlineGifts.Length];
        // Cleared so that today's quests are drawn anew even if DailyQuestManager is not listening yet.
        PlayerPrefsManager.todayQuests = new int[0];
        // The next login gift opens; after the last one is collected the row starts again at day 1.
        int days = DataManager.Instance.dailyGifts.Length;
        if (PlayerPrefsManager.loginDay >= days && PlayerPrefsManager.receivedLoginReward >= PlayerPrefsManager.loginDay)
        {
            PlayerPrefsManager.receivedLoginReward = 0;
            PlayerPrefsManager.loginDay = 1;
        }
        else
        {
            PlayerPrefsManager.loginDay = Math.Min(PlayerPrefsManager.loginDay + 1, days);
        }
        EventDispatcher.Instance.PostEvent(EventID.OnNewDay);
        EventDispatcher.Instance.PostEvent(EventID.OnPlayerDailyRewardArchieved);
    }
}
