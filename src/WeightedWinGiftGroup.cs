using System;

/// <summary>
/// The gifts one video gift draws from, by weight.
/// </summary>
[Serializable]
public class WeightedWinGiftGroup
{
    public WeightedWinGift[] gifts;
}
