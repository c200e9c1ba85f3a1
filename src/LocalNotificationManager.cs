/*
 * Keeps one persistent object that schedules Android local notifications. On first creation it
 * cancels pending notifications, clears shown ones and gives each notification type a fixed id.
 * CreateNotification builds a notification from that id and the type's title, body and ticker
 * text, then schedules it after the given delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Area730.Notifications;

public class LocalNotificationManager : MonoBehaviour
{
    const string NOTI_FULL_ENERGY = "full_energy";

    Dictionary<string, int> notiIDs;

    #region MonoBehaviour

    /// <summary>
    /// The first instance becomes Instance and runs OnCreated, and any later one destroys its own
    /// game object, so notiIDs exists only on the kept instance.
    /// </summary>
    void Awake()
    {
        //keep it as singleton
        if (Instance == null)
        {
            Instance = this;
            OnCreated();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region Data

    public static LocalNotificationManager Instance;

    #endregion

    void OnCreated()
    {
        // Runs only on first creation. It cancels pending reminders and clears shown ones before
        // any new ones are scheduled; energy still short of the max gets its reminder back.
        AndroidNotifications.cancelAll();
        AndroidNotifications.clearAll();

        notiIDs = new Dictionary<string, int>();
        // Full-energy reminders always use id 1.
        notiIDs[NOTI_FULL_ENERGY] = 1;
        PlayerPrefsManager.RemindFullEnergy();
    }

    public void CreateNotification(NotiType type, TimeSpan delay)
    {
        var builder = new NotificationBuilder(GetNotiId(type), GetNotiTitle(type), GetNotiBody(type));
        builder.setDelay(delay);
        builder.setAutoCancel(true);
        builder.setTicker(GetNotiTicker(type));
        builder.setSmallIcon("ic_plane");
        builder.setLargeIcon("ic_launcher");

        AndroidNotifications.scheduleNotification(builder.build());
    }

    /// <summary>
    /// Types other than FULL_ENERGY get id -1 here and an empty body and ticker below, and every
    /// type gets the same title.
    /// </summary>
    int GetNotiId(NotiType type)
    {
        switch (type)
        {
            case NotiType.FULL_ENERGY:
                return notiIDs[NOTI_FULL_ENERGY];
        }
        return -1;
    }

    string GetNotiTitle(NotiType type)
    {
        return "Airforce-X";
    }

    string GetNotiBody(NotiType type)
    {
        switch (type)
        {
            case NotiType.FULL_ENERGY:
                return "Your energy is refilled! Let's play!";
        }
        return string.Empty;
    }

    string GetNotiTicker(NotiType type)
    {
        switch (type)
        {
            case NotiType.FULL_ENERGY:
                return "Your energy is refilled! Let's play!";
        }
        return string.Empty;
    }
}
