/// <summary>
/// Six sound kinds: menu and gameplay music, win and lose sounds, and coin and item pickups.
/// </summary>
public enum SoundType
{
    MenuMusic,
    MainplayMusic,
    WinSound,
    LoseSound,
    CoinCollected,
    ItemCollected
}
