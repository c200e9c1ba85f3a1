/*
 * Reads typed settings from Firebase Remote Config. OnCreated registers in-app defaults only when
 * Google Play services are usable. Each getter returns its caller's fallback when the device is
 * offline or Play services are missing, and otherwise returns the value Remote Config currently
 * holds for the key. The typed properties pass fallbacks equal to the registered defaults, so a
 * value reads the same whichever path supplies it.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase.RemoteConfig;

public class RemoteConfigManager : Singleton<RemoteConfigManager> {
    const string RMCF_AD_PLAY_COUNT = "ad_play_count";
    const string RMCF_AD_STAGE_INDEX = "ad_stage_index";
    const string RMCF_AD_STAGE_STATUS = "ad_stage_status";
    const string RMCF_LEVEL_CONFIG = "levelConfig";
    const string RMCF_VERSION_FORCE_UPDATE = "forceUpdate";
    const string RMCF_VERSION_UPDATE_MESSAGE = "updateMessage";

    public override void OnCreated()
    {
        base.OnCreated();

        if (IsPlayServicesAvailable())
        {
            Dictionary<string, object> defaults = new Dictionary<string, object>();
            defaults.Add(RMCF_AD_PLAY_COUNT, 1);
            defaults.Add(RMCF_AD_STAGE_INDEX, 5);
            // This default is stored as a long to match GetLong, and ad_stage_status casts the
            // result to AdStageStatus.
            defaults.Add(RMCF_AD_STAGE_STATUS, 6L);
            defaults.Add(RMCF_LEVEL_CONFIG, "{}");
            defaults.Add(RMCF_VERSION_FORCE_UPDATE, false);
            defaults.Add(RMCF_VERSION_UPDATE_MESSAGE, string.Empty);

            FirebaseRemoteConfig.SetDefaults(defaults);
            // The settings are read, changed and assigned back as a whole to turn on developer
            // mode.
            var settings = FirebaseRemoteConfig.Settings;
            settings.IsDeveloperMode = true;
            FirebaseRemoteConfig.Settings = settings;
        }
    }

    public bool IsPlayServicesAvailable()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            var apiAvailability = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
            var googleApiAvailability = apiAvailability.CallStatic<AndroidJavaObject>("getInstance");
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var resultCode = googleApiAvailability.Call<int>("isGooglePlayServicesAvailable",currentActivity);

            // GoogleApiAvailability reports 0 (SUCCESS) when Play services are present and usable,
            // and any other code counts as unavailable.
            return (resultCode == 0);
        }
        else
        {
            // Non-Android platforms are always treated as having Play services.
            return true;
        }
    }

    /// <summary>
    /// Every call checks reachability first and then makes the Java calls inside
    /// IsPlayServicesAvailable, so each property read repeats both checks.
    /// </summary>
    public long GetLong(string key, long defaultValue)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return defaultValue;
        }

        if(!IsPlayServicesAvailable())
        {
            return defaultValue;
        }

        return FirebaseRemoteConfig.GetValue(key).LongValue;
    }

    public string GetString(string key, string defaultValue)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return defaultValue;
        }

        if (!IsPlayServicesAvailable())
        {
            return defaultValue;
        }

        return FirebaseRemoteConfig.GetValue(key).StringValue;
    }

    public bool GetBool(string key, bool defaultValue)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return defaultValue;
        }

        if (!IsPlayServicesAvailable())
        {
            return defaultValue;
        }

        return FirebaseRemoteConfig.GetValue(key).BooleanValue;
    }

    public long ad_play_count
    {
        get
        {
            return GetLong(RMCF_AD_PLAY_COUNT, 1);
        }
    }

    public long ad_stage_index
    {
        get
        {
            return GetLong(RMCF_AD_STAGE_INDEX, 5);
        }
    }

    public AdStageStatus ad_stage_status
    {
        get
        {
            // A value outside AdStageStatus's named members is still cast without error.
            return (AdStageStatus)GetLong(RMCF_AD_STAGE_STATUS, 6L);
        }

    }

    public string level
    {
        get
        {
            return GetString(RMCF_LEVEL_CONFIG, "{}");
        }
    }

    public bool forceUpdate
    {
        get
        {
            return GetBool(RMCF_VERSION_FORCE_UPDATE, false);
        }
    }

    public string updateMessage
    {
        get
        {
            return GetString(RMCF_VERSION_UPDATE_MESSAGE, string.Empty);
        }
    }
}
