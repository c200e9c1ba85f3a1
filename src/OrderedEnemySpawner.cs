using System;

/// <summary>
/// One spawner of a level and how long (in seconds) it waits for the earlier ones.
/// </summary>
[Serializable]
public class OrderedEnemySpawner
{
    public EnemySpawner spawner;
    public float delay;
}
