/// <summary>
/// Selects gameLevels or specialLevels and the matching saved progress list.
/// </summary>
public enum LevelType
{
    Normal,
    Special
}
