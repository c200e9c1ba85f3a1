/// <summary>
/// The names are PlayerPrefs keys, so renaming a member loses its saved count.
/// </summary>
public enum AchievementCounter
{
    KilledTotal,
    CollectedGold,
    CollectedStar,
    GotLevel,
    MaxUpgrade,
    AllMap
}
