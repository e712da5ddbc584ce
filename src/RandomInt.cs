using System;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// An amount drawn between min and max, both included.
/// </summary>
[Serializable]
public class RandomInt
{
    [HorizontalGroup("Split")]
    [LabelText("最小")]
    public int min;

    [HorizontalGroup("Split")]
    [LabelText("最大")]
    public int max;

    public int GetRandomValue()
    {
        return UnityEngine.Random.Range(min, max + 1);
    }
}
