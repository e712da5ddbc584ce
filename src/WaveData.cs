using System;
using System.Collections.Generic;

[Serializable]
public class WaveData
{
    public float interval;
    public List<EnemySpawnData> enemies = new List<EnemySpawnData>();

    public int EnemyAmount => enemies.Count;

    /// <summary>
    /// n counts from 1; null for an empty slot.
    /// </summary>
    public EnemySpawnData GetEnemyData(int n)
    {
        var data = enemies[n - 1];
        return string.IsNullOrEmpty(data.enemyId) ? null : data;
    }
}
