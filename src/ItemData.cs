/*
 * Serializable hero skill data edited in Odin Inspector. A HeroSkill holds an icon, a description,
 * a list of durations and a list of clips; each clip pairs an enemy scope and an effect type with
 * a list of values. PassiveSkill extends HeroSkill with trigger intervals and a list of buffs.
 * Each buff targets a scope and changes turret properties through SkillBuffValue entries, each
 * pairing a property type with a list of values.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class HeroSkillClips
{
    [LabelText("范围")]
    [LabelWidth(55)]
    public HeroSkillClipsEnemyScope scope;

    [LabelText("类型")]
    [LabelWidth(55)]
    public HeroSkillClipsType type;

    [LabelText("值")]
    [LabelWidth(55)]
    public List<float> values;
}

[Serializable]
public class SkillBuffValue
{
    [LabelText("类型")]
    [LabelWidth(55)]
    public TurretPropertyType type;

    [LabelText("值")]
    [LabelWidth(55)]
    public List<float> values = new List<float>();

    /// <summary>
    /// Sets the property type; the values list starts empty.
    /// </summary>
    public SkillBuffValue(TurretPropertyType type)
    {
        this.type = type;
    }
}

[Serializable]
public class HeroSkillBuff
{
    [EnumToggleButtons]
    [LabelText("范围")]
    [LabelWidth(55)]
    public HeroSkillBuffScope scope;

    /// <summary>
    /// The random-numbers list is shown in the inspector only when scope is Random.
    /// </summary>
    [ShowIf("@this.scope == HeroSkillBuffScope.Random")]
    [LabelText("随机数")]
    [LabelWidth(55)]
    public List<int> randomNumbers = new List<int>();

    [LabelText("Buff列表")]
    [ValueDropdown("CustomAddStatsButton", IsUniqueList = true, DrawDropdownForListElements = false, DropdownTitle = "Modify Properties")]
    [LabelWidth(55)]
    public List<SkillBuffValue> buffs = new List<SkillBuffValue>();
}

[Serializable]
public class HeroSkill
{
    [HideLabel]
    [PreviewField(55)]
    [HorizontalGroup("Split", 55, LabelWidth = 67)]
    public Sprite icon;

    [HideLabel]
    [TextArea(3,3)]
    [HorizontalGroup("Split")]
    public string description;

    [LabelText("持续时间")]
    [LabelWidth(55)]
    public List<float> durations;

    [LabelText("技能片段")]
    [LabelWidth(55)]
    public List<HeroSkillClips> clipsList = new List<HeroSkillClips>();
}

public class ActiveSkill : HeroSkill
{


}

[Serializable]
public class PassiveSkill : HeroSkill
{
    [LabelText("时间间隔")]
    [LabelWidth(55)]
    public List<float> triggerIntervals;

    [LabelText("技能buff")]
    [LabelWidth(55)]
    public List<HeroSkillBuff> skillBuffs = new List<HeroSkillBuff>();
    
}
