/*
 * Holds the enemy definitions in a static instance set on Awake; a lookup by an unknown id returns
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAssistant : MonoBehaviour
{
    public static EnemyAssistant share;

    public List<EnemyData> enemies = new List<EnemyData>();

    private void Awake()
    {
        share = this;
    }

    public EnemyData GetEnemyData(string enemyId)
    {
        return enemies.Find(x => x.id == enemyId);
    }
}
