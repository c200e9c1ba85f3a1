using System;

/// <summary>
/// Stats of one upgrade level of a plane and the price of reaching it.
/// </summary>
[Serializable]
public class PlaneLevel
{
    public float healthPoint;
    public float attackPoint;
    public int bulletCount;
    /// <summary>
    /// Extra gold in percent; a float so that bonusPoint / 100 keeps its fraction.
    /// </summary>
    public float bonusPoint;
    public GameCurrency price;
}
