/*
 * Pairs a power-up prefab with an integer weight, serializable so the inspector can edit it.
 */
using System;

[Serializable]
public class WeightedPowerUp
{
    public PowerUp powerUpPrefab;
    public int weight;
}
