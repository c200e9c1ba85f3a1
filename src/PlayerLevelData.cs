using System;

/// <summary>
/// Progress on one level: star is the highest cleared difficulty plus one, score the best score.
/// </summary>
[Serializable]
public class PlayerLevelData
{
    public int star;
    public int score;
    /// <summary>
    /// Losses per difficulty (easy, normal, hard).
    /// </summary>
    public int[] diffLoseCounts = new int[3];
}
