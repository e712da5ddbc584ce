/*
 * Hero configuration: a hero type, a level cap, active and passive skill data, and a list of
 * upgrade costs whose entries each give a number of units and cards.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

[Serializable]
public class UpgradeConsume
{
    public int units;
    public int cards;
}

public class HeroItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("英雄类型")]
    public HeroType type;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("最高等级")]
    [MinValue(1)]
    public int lvMax;

    [BoxGroup("Split/Left/Skill Description")]
    [TabGroup("Split/Left/Skill Description/Tab", "主动技能")]
    [HideLabel]
    public HeroSkill activeSkill = new HeroSkill();

    [TabGroup("Split/Left/Skill Description/Tab", "被动技能")]
    [HideLabel]
    public PassiveSkill passiveSkill = new PassiveSkill();

    [BoxGroup("Split/Right/Upgrade Settings")]
    [LabelText("升级消耗")]
    [TableList(ShowIndexLabels = true, AlwaysExpanded = true, ShowPaging = true)]
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<UpgradeConsume> upgradeConsumes = new List<UpgradeConsume>();
   
}
