/// <summary>
/// Scenes bind these by number (QuickGoToScreen(int)), so new values go at the end.
/// </summary>
public enum QuickViewScreen
{
    None,
    PlaneShop,
    Map,
    Rank,
    GoldShop,
    DiamondShop,
    EnergyShop
}
