/// <summary>
/// Its three values match GameCurrencyType's first three in name and number.
/// </summary>
public enum AllItemTab
{
    Gold,
    Diamond,
    Energy
}
