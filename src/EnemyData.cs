/*
 * Pairs an enemy id with its prefab, looked up by EnemyAssistant.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyData
{
    public string id;
    public GameObject prefab;
}
