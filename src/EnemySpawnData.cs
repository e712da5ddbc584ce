using System;

/// <summary>
/// One spawn of a wave: which enemy, on which way, and its strength. An empty enemyId leaves the
/// slot empty.
/// </summary>
[Serializable]
public class EnemySpawnData
{
    public string enemyId;
    public int wayIndex;
    public float hp;
    public float speed;
    public int coins;
}
