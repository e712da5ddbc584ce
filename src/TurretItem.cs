/*
 * Defines a turret's editable configuration and its level-dependent stats, with inspector
 * attributes laying out the fields. The level is persisted in PlayerPrefs per id, and every
 * derived property (upgrade cost, base stats, combat power, max and unlock state) reads it, so
 * changing Lv changes them all. Per-level data lives in lists indexed by level, and an inspector
 * hook trims property types the previous level lacks.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class TurretItem : GameItem
{
    #region 基础属性参数

    [BoxGroup("Split/Right/Notes", centerLabel: true)]
    [HideLabel]
    [TextArea(3, 3)]
    public string notes;


    [BoxGroup("Split/Left/Expand Setting", centerLabel: true)]
    [LabelText("炮塔类型")]
    public TurretType type;

    [BoxGroup("Split/Left/Expand Setting", centerLabel: true)]
    [LabelText("炮塔品质")]
    public TurretRarity rarity;

    /// <summary>
    /// A value below 1 makes IsMax always false; CanUpgrade also requires Amount and
    /// ItemManager.Units to cover the current upgrade cost.
    /// </summary>
    [BoxGroup("Split/Left/Expand Setting", centerLabel: true)]
    [LabelText("最高等级")]
    [MinValue(1)]
    public int lvMax;
    
    [HideInInspector]
    public TurretProperty Property;
    
    [ShowInInspector, VerticalGroup("Split/Left")]
    public virtual int Lv
    {
        // Defaults to 1 when nothing is stored, so levels are 1-based; items sharing an id share
        // one level.
        get { return PlayerPrefs.GetInt("Lv_" + id, 1); }
        set { PlayerPrefs.SetInt("Lv_" + id, value); }
    }
    
    //是否满级
    public bool IsMax => lvMax >= 1 && Lv >= lvMax;

    //是否解锁
    public bool Unlocked => Lv > 1 || Amount >= 1;

    //升级消耗
    public TurretUpgradeConsume UpgradeConsume =>
        Lv < upgradeConsumes.Count ? upgradeConsumes[Lv] : new TurretUpgradeConsume();

    //是否可以升级
    public bool CanUpgrade =>
        !IsMax && Amount >= UpgradeConsume.cards && ItemManager.Units >= UpgradeConsume.units;

    //是否已选取
    public bool Selected => ItemManager.selectedTurrets[type] == this;

    //当前基础属性
    public TurretPropertyList CurrentBaseProperties =>
        Lv <= propertiesList.Count ? propertiesList[Lv - 1] : new TurretPropertyList();

    //下级基础属性，满级时为当前属性
    public TurretPropertyList NextBaseProperties =>
        Lv < propertiesList.Count ? propertiesList[Lv] : CurrentBaseProperties;

    //当前总攻击力
    public int CombatPower => (int) (
        CurrentBaseProperties[TurretPropertyType.ShootSpeed].value *
        Mathf.Pow(CurrentBaseProperties[TurretPropertyType.Damage].value, 1 / Mathf.Pow(Lv, 1 / 6f))
        + Lv * (((int) rarity + 1) * 100)
    );

    //下级总攻击力
    public int NextCombatPower => (int) (
        NextBaseProperties[TurretPropertyType.ShootSpeed].value *
        Mathf.Pow(NextBaseProperties[TurretPropertyType.Damage].value, 1 / Mathf.Pow(Lv + 1, 1 / 6f))
        + (Lv + 1) * (((int) rarity + 1) * 100)
    );

    /// <summary>
    /// Runs on each inspector draw: for each level after the first it removes at most one entry
    /// whose type the previous level lacks, breaking because removal shifts indices; repeated draws
    /// trim the rest.
    /// </summary>
    [OnInspectorGUI]
    void UpdatePropertiesList()
    {
        for (int i = 1; i < propertiesList.Count; i++)
        {
            var leftPropertyList = propertiesList[i - 1];

            var rightPropertyList = propertiesList[i];

            for (var index = 0; index < rightPropertyList.Count; index++)
            {
                var rightValue = rightPropertyList[index];
                if (!leftPropertyList.ContainType(rightValue.type))
                {
                    rightPropertyList.Remove(index);
                    break;
                }
            }
        }
    }

    #endregion

    #region 升级属性参数 

    /// <summary>
    /// Indexed by the current level, so while Lv starts at 1 entry 0 is not read by UpgradeConsume;
    /// a level past the end yields a new, empty TurretUpgradeConsume.
    /// </summary>
    [VerticalGroup("Tab")]
    [TabGroup("Tab/Upgrade Data", "升级消耗")]
    [TableList(ShowIndexLabels = true, ShowPaging = true, AlwaysExpanded = true)]
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<TurretUpgradeConsume> upgradeConsumes = new List<TurretUpgradeConsume>();

    /// <summary>
    /// Entry i holds level i + 1, and past the end CurrentBaseProperties is empty; CombatPower
    /// multiplies ShootSpeed by Damage raised to 1 / Lv^(1/6), then adds Lv * (rarity + 1) * 100,
    /// e.g. ShootSpeed 2, Damage 64, Lv 1, rarity value 0 gives 2 * 64 + 100 = 228.
    /// </summary>
    [TabGroup("Tab/Upgrade Data", "升级属性")]
    [ListDrawerSettings(ShowIndexLabels = true, Expanded = true, DraggableItems = false)]
    public List<TurretPropertyList> propertiesList = new List<TurretPropertyList>();

    [TabGroup("Tab/Upgrade Data", "附加属性")]
    [TableList(ShowIndexLabels = true, AlwaysExpanded = true)]
    public List<TurretExtraProperty> extraProperties = new List<TurretExtraProperty>();
    
    /// <summary>
    /// Builds Property here so it exists as soon as the item is constructed.
    /// </summary>
    public TurretItem()
    {
        Property = new TurretProperty(this);
    }

   

    #endregion


    #region Assets Tools

    
    /// <summary>
    /// Maps a property type to its Chinese display label; types without a case get an empty string.
    /// </summary>
    public static string GetPropertyName(TurretPropertyType t)
    {
        switch (t)
        {
            case TurretPropertyType.Damage:
                return "攻击伤害";

            case TurretPropertyType.SustainedDamage:
                return "持续伤害";

            case TurretPropertyType.ShootSpeed:
                return "射击速度";

            case TurretPropertyType.ShootDistance:
                return "射击距离";

            case TurretPropertyType.CritDamage:
                return "暴击伤害";

            case TurretPropertyType.DamageRange:
                return "伤害范围";

            case TurretPropertyType.CritRate:
                return "暴击率";

            case TurretPropertyType.SustainedDamageDuration:
                return "持伤时间";

            case TurretPropertyType.SustainedDamageInterval:
                return "持伤间隔";

            case TurretPropertyType.DamageRate:
                return "伤害加成";

            case TurretPropertyType.SlowDownRate:
                return "减速比例";

            case TurretPropertyType.SlowDownDuration:
                return "减速时间";

            case TurretPropertyType.DamageForGround:
                return "地面伤害";

            case TurretPropertyType.DamageForFlight:
                return "飞行伤害";

            default:
                return "";
        }
    }

    #endregion
}

[System.Serializable]
public class TurretBaseProperty
{
    public TurretPropertyType type;
    public float[] values;
}

[System.Serializable]
public class TurretExtraProperty
{
    public TurretPropertyType type;
    public float value;
    public int unlockLv;
}


/// <summary>
/// Adds nothing to UpgradeConsume and serves as the serializable element type of upgradeConsumes.
/// </summary>
[System.Serializable]
public class TurretUpgradeConsume : UpgradeConsume
{
}
