using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// All of the player's progress. Every value is read from and written to PlayerPrefs on each
/// access (nothing is cached here), so a restart continues and PlayerPrefs.DeleteAll starts over.
/// Lists and arrays are stored as JSON through StringSerializationAPI; the lists returned are
/// copies, so a change to one of their elements is kept only through the methods below.
/// </summary>
public static class PlayerPrefsManager
{
    #region Money
    public static int GetMoneyWithType(GameCurrencyType type)
    {
        // A new player starts with full energy and nothing else.
        return PlayerPrefs.GetInt("money" + type, type == GameCurrencyType.Energy ? DataManager.Instance.maxEnergy : 0);
    }

    public static void AddMoney(GameCurrency currency, int sign = 1)
    {
        AddMoney(currency.type, currency.value, sign);
    }

    public static void AddMoney(GameCurrencyType type, int value, int sign = 1)
    {
        int old = GetMoneyWithType(type);
        int money = old + value * sign;
        if (type == GameCurrencyType.Energy)
        {
            DataManager data = DataManager.Instance;
            double now = NetworkSync.Instance.currentTime;
            double step = data.energyDeltaSec * 1000.0 * value;
            if (old >= data.maxEnergy && money < data.maxEnergy)
            {
                // Spending from full starts the countdown to the next point.
                lastEnergyTime = now;
            }
            else if (sign > 0 && old < data.maxEnergy && lastEnergyTime + step <= now)
            {
                // A grant that the time elapsed has earned is regeneration: the countdown moves on
                // by the intervals granted (a bought point below max leaves it as it is).
                lastEnergyTime += step;
            }
        }
        PlayerPrefs.SetInt("money" + type, money);
        if (type == GameCurrencyType.Energy && money < old)
        {
            // Spent: remind the player when regeneration has filled it up again.
            RemindFullEnergy();
        }
        switch (type)
        {
            case GameCurrencyType.Gold:
                Post(EventID.OnPlayerGoldChanged);
                break;
            case GameCurrencyType.Diamond:
                Post(EventID.OnPlayerDiamondChanged);
                break;
            case GameCurrencyType.Energy:
                Post(EventID.OnPlayerEnergyChanged);
                break;
        }
    }

    /// <summary>
    /// With energy below the max, schedules the FULL_ENERGY reminder for when regeneration fills it.
    /// </summary>
    public static void RemindFullEnergy()
    {
        DataManager data = DataManager.Instance;
        int money = GetMoneyWithType(GameCurrencyType.Energy);
        if (money >= data.maxEnergy || LocalNotificationManager.Instance == null)
        {
            return;
        }
        double left = lastEnergyTime + (data.maxEnergy - money) * data.energyDeltaSec * 1000.0 - NetworkSync.Instance.currentTime;
        if (left > 0)
        {
            LocalNotificationManager.Instance.CreateNotification(NotiType.FULL_ENERGY, TimeSpan.FromMilliseconds(left));
        }
    }

    /// <summary>
    /// Java timestamp (ms, NetworkSync's clock) from which the next energy point counts.
    /// </summary>
    public static double lastEnergyTime { get { return GetDouble("lastEnergyTime", 0); } private set { SetDouble("lastEnergyTime", value); } }

    public static bool hasBuyGold { get { return GetBool("hasBuyGold"); } set { SetBool("hasBuyGold", value); Post(EventID.OnPurchaseGold); } }
    public static bool hasBuyDiamond { get { return GetBool("hasBuyDiamond"); } set { SetBool("hasBuyDiamond", value); Post(EventID.OnPurchaseDiamond); } }
    public static bool hasBuyEnergy { get { return GetBool("hasBuyEnergy"); } set { SetBool("hasBuyEnergy", value); Post(EventID.OnPurchaseEnergy); } }
    public static bool noAd { get { return GetBool("noAd"); } set { SetBool("noAd", value); } }
    #endregion

    #region Planes and pre-items
    public static int selectedAirplane { get { return PlayerPrefs.GetInt("selectedAirplane", 0); } set { PlayerPrefs.SetInt("selectedAirplane", value); Post(EventID.OnPlayerPlaneChanged); } }
    public static int viewedPlane { get { return PlayerPrefs.GetInt("viewedPlane", 0); } set { PlayerPrefs.SetInt("viewedPlane", value); } }

    /// <summary>
    /// One entry per DataManager plane; planes never unlocked are Locked at level 0.
    /// </summary>
    public static List<PlaneSpec> playerPlaneDataList { get { return PlaneList(0); } }

    public static void UpdatePlayerPlane(int index, int level, PlaneSpec.PlayerPlaneState state, bool unlockSkill)
    {
        List<PlaneSpec> list = PlaneList(index + 1);
        list[index] = new PlaneSpec { currentLevel = level, state = state, unlockSkill = unlockSkill };
        Save("playerPlaneDataList", list);
        Post(EventID.OnPlayerPlaneStateChanged);
    }

    static List<PlaneSpec> PlaneList(int atLeast)
    {
        List<PlaneSpec> list = Load<List<PlaneSpec>>("playerPlaneDataList") ?? new List<PlaneSpec>();
        while (list.Count < Math.Max(atLeast, DataManager.Instance.playerPlanes.Length))
        {
            list.Add(new PlaneSpec());
        }
        return list;
    }

    public static int playerPreItemAmmo { get { return PlayerPrefs.GetInt("playerPreItemAmmo", 0); } set { PlayerPrefs.SetInt("playerPreItemAmmo", value); Post(EventID.OnPlayerPreItemAmmoChanged); } }
    public static int playerPreItemHealth { get { return PlayerPrefs.GetInt("playerPreItemHealth", 0); } set { PlayerPrefs.SetInt("playerPreItemHealth", value); Post(EventID.OnPlayerPreItemHealthChanged); } }
    public static int playerPreItemSkill { get { return PlayerPrefs.GetInt("playerPreItemSkill", 0); } set { PlayerPrefs.SetInt("playerPreItemSkill", value); Post(EventID.OnPlayerPreItemSkillChanged); } }

    // The boosts chosen for the next game (0 = not applied).
    public static float appliedPreItemAmmo { get { return PlayerPrefs.GetFloat("appliedPreItemAmmo", 0); } set { PlayerPrefs.SetFloat("appliedPreItemAmmo", value); } }
    public static float appliedPreItemHealth { get { return PlayerPrefs.GetFloat("appliedPreItemHealth", 0); } set { PlayerPrefs.SetFloat("appliedPreItemHealth", value); } }
    public static float appliedPreItemSkill { get { return PlayerPrefs.GetFloat("appliedPreItemSkill", 0); } set { PlayerPrefs.SetFloat("appliedPreItemSkill", value); } }
    public static float appliedPreItemSupport { get { return PlayerPrefs.GetFloat("appliedPreItemSupport", 0); } set { PlayerPrefs.SetFloat("appliedPreItemSupport", value); } }
    #endregion

    #region Levels
    public static int playerMaxLevel { get { return PlayerPrefs.GetInt("playerMaxLevel", 0); } set { PlayerPrefs.SetInt("playerMaxLevel", value); } }
    public static int selectedLevel { get { return PlayerPrefs.GetInt("selectedLevel", 0); } set { PlayerPrefs.SetInt("selectedLevel", value); } }
    public static int selectedLevelDifficulty { get { return PlayerPrefs.GetInt("selectedLevelDifficulty", 0); } set { PlayerPrefs.SetInt("selectedLevelDifficulty", value); } }
    public static LevelType selectedLevelType { get { return (LevelType)PlayerPrefs.GetInt("selectedLevelType", 0); } set { PlayerPrefs.SetInt("selectedLevelType", (int)value); } }
    public static int viewedLevel { get { return PlayerPrefs.GetInt("viewedLevel", 0); } set { PlayerPrefs.SetInt("viewedLevel", value); } }
    public static bool unlockNewLevel { get { return GetBool("unlockNewLevel"); } set { SetBool("unlockNewLevel", value); } }
    public static bool viewHelpMainPlay { get { return GetBool("viewHelpMainPlay"); } set { SetBool("viewHelpMainPlay", value); } }
    public static int playCount { get { return PlayerPrefs.GetInt("playCount", 0); } set { PlayerPrefs.SetInt("playCount", value); } }
    public static int winCount { get { return PlayerPrefs.GetInt("winCount", 0); } set { PlayerPrefs.SetInt("winCount", value); } }
    public static int loseContinuous { get { return PlayerPrefs.GetInt("loseContinuous", 0); } set { PlayerPrefs.SetInt("loseContinuous", value); } }
    // First rating prompt after stage 5 (index 4), then every 5 stages; -1 once rated.
    public static int ratePoint { get { return PlayerPrefs.GetInt("ratePoint", 4); } set { PlayerPrefs.SetInt("ratePoint", value); } }

    // One entry per DataManager level of that type.
    public static List<PlayerLevelData> playerLevelDataList { get { return LevelList(LevelType.Normal, 0); } }
    public static List<PlayerLevelData> playerSpecialLevelDataList { get { return LevelList(LevelType.Special, 0); } }

    /// <summary>
    /// Keeps the best star and the best score of the level; true when the score beats the best.
    /// </summary>
    public static bool UpdatePlayerLevelData(int score, int star, int level, LevelType type)
    {
        List<PlayerLevelData> list = LevelList(type, level + 1);
        PlayerLevelData data = list[level];
        bool newBest = score > data.score;
        data.star = Math.Max(data.star, star);
        data.score = Math.Max(data.score, score);
        Save(LevelKey(type), list);
        return newBest;
    }

    public static void IncreasePlayerLevelLoseCount(int level, int difficulty, LevelType type)
    {
        List<PlayerLevelData> list = LevelList(type, level + 1);
        PlayerLevelData data = list[level];
        if (data.diffLoseCounts == null || data.diffLoseCounts.Length <= difficulty)
        {
            Array.Resize(ref data.diffLoseCounts, difficulty + 1);
        }
        data.diffLoseCounts[difficulty]++;
        Save(LevelKey(type), list);
    }

    /// <summary>
    /// Stars of the normal levels.
    /// </summary>
    public static int PlayerTotalStar()
    {
        int total = 0;
        foreach (PlayerLevelData data in playerLevelDataList) total += data.star;
        return total;
    }

    /// <summary>
    /// Best scores of all levels, normal and special.
    /// </summary>
    public static long PlayerTotalScore()
    {
        long total = 0;
        foreach (PlayerLevelData data in playerLevelDataList) total += data.score;
        foreach (PlayerLevelData data in playerSpecialLevelDataList) total += data.score;
        return total;
    }

    static string LevelKey(LevelType type)
    {
        return type == LevelType.Special ? "playerSpecialLevelDataList" : "playerLevelDataList";
    }

    static List<PlayerLevelData> LevelList(LevelType type, int atLeast)
    {
        List<PlayerLevelData> list = Load<List<PlayerLevelData>>(LevelKey(type)) ?? new List<PlayerLevelData>();
        int count = type == LevelType.Special ? DataManager.Instance.specialLevels.Length : DataManager.Instance.gameLevels.Length;
        while (list.Count < Math.Max(atLeast, count))
        {
            list.Add(new PlayerLevelData());
        }
        return list;
    }
    #endregion

    #region Gifts and days
    /// <summary>
    /// -1 until the first launch stores its Java timestamp.
    /// </summary>
    public static double firstRun { get { return GetDouble("firstRun", -1); } set { SetDouble("firstRun", value); } }
    public static int retentionIndex { get { return PlayerPrefs.GetInt("retentionIndex", 0); } set { PlayerPrefs.SetInt("retentionIndex", value); } }

    // Daily login gifts: loginDay is the gift day reached (1-based), receivedLoginReward how many are collected.
    public static int loginDay { get { return PlayerPrefs.GetInt("loginDay", 0); } set { PlayerPrefs.SetInt("loginDay", value); } }
    public static int receivedLoginReward { get { return PlayerPrefs.GetInt("receivedLoginReward", 0); } set { PlayerPrefs.SetInt("receivedLoginReward", value); Post(EventID.OnPlayerDailyRewardReceived); } }

    // Online gifts of today: maxOnlineReward are reached; receivedOnlineReward[i] is 1 once gift i is collected.
    public static int maxOnlineReward { get { return PlayerPrefs.GetInt("maxOnlineReward", 0); } set { PlayerPrefs.SetInt("maxOnlineReward", value); } }
    public static int[] receivedOnlineReward
    {
        get
        {
            int[] received = Load<int[]>("receivedOnlineReward") ?? new int[0];
            if (received.Length < DataManager.Instance.onlineGifts.Length)
            {
                Array.Resize(ref received, DataManager.Instance.onlineGifts.Length);
            }
            return received;
        }
        set { Save("receivedOnlineReward", value); Post(EventID.OnPlayerOnlineRewardReceived); }
    }

    public static int receivedWinGift { get { return PlayerPrefs.GetInt("receivedWinGift", 0); } set { PlayerPrefs.SetInt("receivedWinGift", value); } }
    public static int receivedInviteReward { get { return PlayerPrefs.GetInt("receivedInviteReward", 0); } set { PlayerPrefs.SetInt("receivedInviteReward", value); } }
    public static bool receivedLoginFBReward { get { return GetBool("receivedLoginFBReward"); } set { SetBool("receivedLoginFBReward", value); } }
    public static string[] inviteFriends { get { return Load<string[]>("inviteFriends") ?? new string[0]; } set { Save("inviteFriends", value); } }
    public static int[] todayQuests { get { return Load<int[]>("todayQuests") ?? new int[0]; } set { Save("todayQuests", value); } }
    #endregion

    #region Settings
    public static bool disableSound { get { return GetBool("disableSound"); } set { SetBool("disableSound", value); } }
    public static bool disableMusic
    {
        get { return GetBool("disableMusic"); }
        set
        {
            SetBool("disableMusic", value);
            // The music that is playing goes quiet or is heard again at once.
            if (SoundManager.instance != null) SoundManager.instance.musicSource.mute = value;
        }
    }
    // The screen the next Menu load opens: navigation of this run, not saved progress.
    public static QuickViewScreen quickViewScreen { get; set; }
    #endregion

    #region Counters (achievements and daily quests, keyed by their callers)
    public static int GetIntValue(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetIntValue(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void AddIntValue(string key, int value = 1, int sign = 1)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value * sign);
    }

    public static bool GetBoolValue(string key, bool defaultValue)
    {
        return GetBool(key, defaultValue);
    }

    public static void SetBoolValue(string key, bool value)
    {
        SetBool(key, value);
    }
    #endregion

    #region Helpers
    static void Post(EventID id)
    {
        EventDispatcher.Instance.PostEvent(id);
    }

    static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    static double GetDouble(string key, double defaultValue)
    {
        string text = PlayerPrefs.GetString(key, string.Empty);
        return text.Length == 0 ? defaultValue : double.Parse(text, CultureInfo.InvariantCulture);
    }

    static void SetDouble(string key, double value)
    {
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    static T Load<T>(string key) where T : class
    {
        string text = PlayerPrefs.GetString(key, string.Empty);
        return text.Length == 0 ? null : (T)StringSerializationAPI.Deserialize(typeof(T), text);
    }

    static void Save<T>(string key, T value)
    {
        PlayerPrefs.SetString(key, StringSerializationAPI.Serialize(typeof(T), value));
    }
    #endregion
}
