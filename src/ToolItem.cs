/*
 * Tool definition with a level stored in PlayerPrefs under "Lv_" plus id, starting at 1. Upgrade
 * checks compare the tool's own Amount with the cards needed and ItemManager.Units with the parts
 * cost.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class ToolItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("工具类型")]
    public ToolItemType type;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("最高等级")]
    public int maxLv;

    public virtual int Lv
    {
        get => PlayerPrefs.GetInt("Lv_" + id, 1);
        set => PlayerPrefs.SetInt("Lv_" + id, value);

    }

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("升级消耗零件")]
    public int upgradeCosts;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("升级消耗卡片")]
    public int upgradeCards;

    /// <summary>
    /// When maxLv is below 1 there is no cap, so IsMax stays false.
    /// </summary>
    public bool IsMax => maxLv >= 1 && Lv >= maxLv;

    /// <summary>
    /// Requires enough tool cards (this item's Amount) and enough Units, and the level must be
    /// below any cap; nothing is deducted here.
    /// </summary>
    public bool CanUpgrade => !IsMax && Amount >= upgradeCards && ItemManager.Units >= upgradeCosts;

    
}
