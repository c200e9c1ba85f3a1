/// <summary>
/// The medals must stay at 3, 4 and 5: the medal gift draws Random.Range(3, 6).
/// </summary>
public enum GameCurrencyType
{
    Gold,
    Diamond,
    Energy,
    PurpleMedal,
    OrangeMedal,
    RedMedal
}
