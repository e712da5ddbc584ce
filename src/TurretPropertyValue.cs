/*
 * Holds one turret property: its type, value, maximum and whether it is shown. Odin attributes put
 * value, maximum and display flag on one inspector row and keep value between 0 and maxValue.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class TurretPropertyValue : IEquatable<TurretPropertyValue>
{
    [HideInInspector]
    public TurretPropertyType type;

    [LabelText("@TurretItem.GetPropertyName(this.type)")]
    [LabelWidth(50)]
    [MinValue(0)]
    [MaxValue("maxValue")]
    [HorizontalGroup("Split")]
    [Delayed]
    public float value;
    
    [LabelText("最大值")] 
    [LabelWidth(50)]
    [MinValue(0)]
    [HorizontalGroup("Split")]
    [Delayed]
    public float maxValue;
    
    [LabelText("是否展示")]
    [LabelWidth(50)]
    [HorizontalGroup("Split")]
    public bool isDisplay;

    [HideInInspector]
    public bool enableMax = true;

    public TurretPropertyValue(TurretPropertyType type, float value)
    {
        this.type = type;
        this.value = value;
        this.maxValue = 100;
    }

    public TurretPropertyValue(TurretPropertyType type)
    {
        this.type = type;
        this.value = 0;
        this.maxValue = 100;
    }

    /// <summary>
    /// Copies only type, value and maxValue; isDisplay and enableMax take their field defaults.
    /// </summary>
    public TurretPropertyValue(TurretPropertyValue other)
    {
        this.type = other.type;
        this.value = other.value;
        this.maxValue = other.maxValue;
    }

    /// <summary>
    /// Two values match when type and value match; maxValue and the flags are not compared.
    /// </summary>
    public bool Equals(TurretPropertyValue other)
    {
        return type == other.type && value == other.value;
    }
}
