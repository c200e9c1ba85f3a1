/// <summary>
/// The names are PlayerPrefs keys, so renaming a member loses its saved count.
/// </summary>
public enum DailyQuestCounter
{
    DailyKilledEnemy,
    DailyKilledBoss,
    DailyCollectedGold,
    DailyMaxCombo,
    DailyPassedEasyStage,
    DailyPassedNormalStage,
    DailyPassedHardStage,
    DailyPassedSpecialStage
}
