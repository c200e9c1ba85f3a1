/*
 * Declares serializable data for stages: backgrounds, power-ups, mission kinds, path start sides,
 * enemy stats and spawn waves. A StageDiff holds a stage's enemy definitions, waves, background,
 * mission and first reward. Also declares small types for friends, ad results, first-time
 * presents, notifications and leaderboards.
 */
using System;

[Serializable]
public enum StageBackground
{
    Ocean1,
    Ocean2,
    Iceland1,
    Iceland2,
    Meadow1,
    Meadow2,
    Riverside1,
    Riverside2,
    Vocano1,
    Vocano2,
    Desert1,
    Desert2,
    Lane1,
    Lane2
};

[Serializable]
public enum PowerUpType
{
    None,
    Health,
    Shield,
    Upgrade,
    Super,
    Random
}

[Serializable]
public enum StageMissionType
{
    KillTotal,
    KillPC,
    HPPC,
    Target
}

[Serializable]
public enum StagePathStartFrom
{
    First,
    Top,
    Left,
    Right
}

[Serializable]
public struct StageEnemy
{
    public int info;

    public string path;

    public float time;

    public int coin;

    public PowerUpType item;
}

[Serializable]
public struct StageEnemyInfo
{
    public int id;

    public float dam;

    public float hp;

    public float speed;
}

[Serializable]
public struct StageWave
{
    public StageEnemy[] planes;

    public float time;

    public bool warn;
}

[Serializable]
public struct StageDiff
{
    public StageEnemyInfo[] enemies;

    public StageWave[] waves;

    public StageBackground background;

    public StageMission mission;

    public GameCurrency firstReward;
}

public struct FacebookFriend
{
    public string id;
    public string name;
    public string avatar;
}

[Flags]
public enum AdStageStatus : long
{
    /// <summary>
    /// None is 1, not 0, so it has its own bit; Both is Pass combined with Lose (2 | 4 = 6).
    /// </summary>
    None = 1,
    Pass = 2,
    Lose = 4,
    Both = 6
}

/// <summary>
/// kind of present for first time offering
/// </summary>
public enum FirstPresent
{
    StarterPack,
    DailyGift,
}

public enum NotiType
{
    FULL_ENERGY
}

public enum LeaderboardType
{
    Campaign,
    Endless,
}

public enum LeaderboardPlatform
{
    Android,
    IOS,
}
