using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Helpers: Java timestamps, number texts, Unity null and visibility checks, level availability.
/// </summary>
public static class Extension
{
    static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    static readonly string[] UNITS = { string.Empty, "K", "M", "B" };

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static double ToJavaTimeStamp(this DateTime time)
    {
        return (time.ToUniversalTime() - EPOCH).TotalMilliseconds;
    }

    // this minus the other timestamp, in days / hours / seconds
    public static double DeltaDay(this double from, double to)
    {
        return (from - to) / 86400000.0;
    }

    public static double DeltaHour(this double from, double to)
    {
        return (from - to) / 3600000.0;
    }

    public static double DeltaSecond(this double from, double to)
    {
        return (from - to) / 1000.0;
    }

    /// <summary>
    /// Digits grouped by three: 1234567 is "1,234,567".
    /// </summary>
    public static string ToFullNumberString(this int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string ToFullNumberString(this long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Short form cut (not rounded) to one decimal: 999 stays "999", 1500 is "1.5K", 2000000 "2M".
    /// </summary>
    public static string ToShortNumberString(this int value)
    {
        double number = value;
        int unit = 0;
        while (Math.Abs(number) >= 1000 && unit < UNITS.Length - 1)
        {
            number /= 1000;
            unit++;
        }
        return (Math.Truncate(number * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture) + UNITS[unit];
    }

    /// <summary>
    /// Unity's null: true for a missing or destroyed object.
    /// </summary>
    public static bool IsNull(this UnityEngine.Object obj)
    {
        return obj == null;
    }

    /// <summary>
    /// Inside Camera.main's view, as BulletSpawner.isVisible.
    /// </summary>
    public static bool isVisible(this Vector3 position)
    {
        Vector3 pos = Camera.main.WorldToViewportPoint(position);
        return pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1 && pos.z > 0;
    }

    /// <summary>
    /// On Android a result code of 0 means Play Services are usable; other platforms have them.
    /// </summary>
    public static bool IsPlayServicesAvailable()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return true;
        }
        AndroidJavaObject googleAPI = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability").CallStatic<AndroidJavaObject>("getInstance");
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        return googleAPI.Call<int>("isGooglePlayServicesAvailable", activity) == 0;
    }

    public static bool isLevelAvailable(int index, LevelType type)
    {
        int remainStars;
        return isLevelAvailable(index, type, out remainStars);
    }

    /// <summary>
    /// The level is reached (normal: index up to playerMaxLevel; special: its unlockLevel up to
    /// playerMaxLevel) and the player has its starRequired. remainStars: the stars still missing.
    /// </summary>
    public static bool isLevelAvailable(int index, LevelType type, out int remainStars)
    {
        DataManager data = DataManager.Instance;
        LevelData[] levels = type == LevelType.Special ? data.specialLevels : data.gameLevels;
        remainStars = 0;
        if (index < 0 || index >= levels.Length)
        {
            return false;
        }
        int maxLevel = PlayerPrefsManager.playerMaxLevel;
        bool reached = type == LevelType.Special ? data.specialLevels[index].unlockLevel <= maxLevel : index <= maxLevel;
        remainStars = Math.Max(0, levels[index].starRequired - PlayerPrefsManager.PlayerTotalStar());
        return reached && remainStars == 0;
    }
}
