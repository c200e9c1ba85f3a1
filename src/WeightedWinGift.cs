/*
 * A currency gift with its integer weight; WeightedWinGiftGroup holds an array of these to draw
 * from by weight.
 */
using System;

[Serializable]
public class WeightedWinGift
{
    public GameCurrency gift;
    public int weight;
}
