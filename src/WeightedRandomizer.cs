using System.Collections.Generic;

/// <summary>
/// Draws keys of a weight table: WeightedRandomizer.From(weights).TakeOne().
/// </summary>
public static class WeightedRandomizer
{
    public static WeightedRandomizer<R> From<R>(Dictionary<R, int> weights)
    {
        return new WeightedRandomizer<R>(weights);
    }
}

public class WeightedRandomizer<T>
{
    private readonly Dictionary<T, int> weights;

    public WeightedRandomizer(Dictionary<T, int> weights)
    {
        this.weights = weights;
    }

    /// <summary>
    /// A key with probability weight / total weight; keys of weight 0 or less are never drawn.
    /// </summary>
    public T TakeOne()
    {
        int total = 0;
        foreach (int weight in weights.Values)
        {
            if (weight > 0) total += weight;
        }
        int pick = UnityEngine.Random.Range(0, total);
        foreach (KeyValuePair<T, int> pair in weights)
        {
            if (pair.Value <= 0) continue;
            if (pick < pair.Value) return pair.Key;
            pick -= pair.Value;
        }
        throw new System.InvalidOperationException("WeightedRandomizer: no key has a weight above 0");
    }
}
