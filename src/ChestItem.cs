/*
 * Defines chest configuration: a GameItem subclass holding a price and limits on free video
 * claims, plus serializable content descriptors edited through Odin Inspector. Free-claim state
 * lives in PlayerPrefs as two values: a per-day counter keyed by today's date plus the item id,
 * and a last-claim timestamp stored as a string. FreeForVideoNow combines the flag, the daily cap
 * and the cooldown computed from that timestamp. Assigning FreeTimesToday also stamps the current
 * time, so each recorded claim restarts the cooldown. The content classes hold probabilities,
 * weights and RandomInt ranges; ChestTurretItem builds its editor dropdown from TurretItem objects
 * found in the loaded scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.Utilities;
using Random = UnityEngine.Random;

public class ChestItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("宝箱类型")]
    public ChestType type;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("价格")]
    public int price;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("可否免费获取")]
    public bool freeForVideo;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("免费解锁关卡")]
    [ShowIf("freeForVideo", true)]
    public int freeUnlockLevel;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("每天免费次数上限")]
    [ShowIf("freeForVideo", true)]
    public int freeTimesPerDay;

    [BoxGroup("Split/Left/Expand Setting")]
    [LabelText("免费获取间隔")]
    [SuffixLabel("Seconds", false, Overlay = true)]
    [ShowIf("freeForVideo", true)]
    public int freeInterval;

    /// <summary>
    /// True only when free claims are enabled, fewer than freeTimesPerDay claims were made today,
    /// and the cooldown has run out; with freeTimesPerDay at 0 it is always false.
    /// </summary>
    public bool FreeForVideoNow => freeForVideo&& FreeTimesToday < freeTimesPerDay && FreeLeftTime <= 0;

    public int FreeTimesToday
    {
        // The key is the string form of DateTime.Today joined with id, so a new calendar day reads
        // a different key and the count falls back to 0; keys from earlier days stay in
        // PlayerPrefs.
        get => PlayerPrefs.GetInt(DateTime.Today + id, 0);
        set
        {
            // Writing the count also records the current time, which is what starts the
            // freeInterval cooldown measured by FreeLeftTime.
            PlayerPrefs.SetInt(DateTime.Today + id, value); LastDateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Goes negative if the stored count is above freeTimesPerDay.
    /// </summary>
    public int RemainingFreeTimes => freeTimesPerDay - FreeTimesToday;

    public DateTime LastDateTime
    {
        // With nothing stored, the default is now minus freeInterval, so FreeLeftTime reads 0 and
        // the first claim is open at once. The value round-trips through DateTime.ToString and
        // Convert.ToDateTime, both of which use the current culture.
        get { return Convert.ToDateTime(PlayerPrefs.GetString("LDT_" + id, DateTime.Now.AddSeconds(-freeInterval).ToString())); }
        set { PlayerPrefs.SetString("LDT_" + id, value.ToString()); }
    }

    public int FreeLeftTime
    {
        get
        {
            // Example: with freeInterval 300 and the last claim 120 s ago, this gives 180; after
            // 400 s it gives -100, which is clamped to 0.
            var i = freeInterval - (int)(DateTime.Now - LastDateTime).TotalSeconds;
            return i >= 0 ? i : 0;
        }
    }

    public bool InCd => FreeLeftTime > 0;

    /// <summary>
    /// Only free chests (price 0) whose daily free claims are used up count as sold out; a priced
    /// chest never does.
    /// </summary>
    public bool SoldOut => price == 0 && RemainingFreeTimes <= 0;

    [BoxGroup("Split/Right/宝箱内容设置")]
    [HideLabel]
    public ChestContent contentSetting = new ChestContent();
}

[Serializable]
public class ChestRandomContent
{
    [LabelText("概率")]
    [LabelWidth(50)]
    [Range(0, 1)]
    [BoxGroup]
    public float prob;
    [HideLabel]
    [BoxGroup]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ItemProbability
{
    [LabelText("概率")]
    [LabelWidth(50)]
    [Range(0, 1)]
    public float prob;

    [HideLabel]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ChestTurretWeights
{
    [ReadOnly]
    [LabelText("炮塔ID")]
    public string turretId;

    [Range(0, 1)]
    [LabelText("权重")]
    public float weights;

    [HideLabel]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ChestTurretItem
{
    /// <summary>
    /// Set once by the constructor; CustomAddTurret uses it to keep only turrets of this rarity.
    /// </summary>
    private TurretRarity _type;
    [LabelText("稀有度权重")]
    public float typeWeight;

    [LabelText("炮塔列表")]
    [ValueDropdown("CustomAddTurret", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    public List<ChestTurretWeights> turretsWeights = new List<ChestTurretWeights>();

    public ChestTurretItem(TurretRarity t)
    {
        _type = t;
    }

    /// <summary>
    /// Ids of scene TurretItems with the matching rarity that are not yet in turretsWeights become
    /// new entries with zero weight; the existing entries are appended after them, and every entry
    /// is labelled by its turretId.
    /// </summary>
    private IEnumerable CustomAddTurret()
    {
        return UnityEngine.Object.FindObjectsOfType<TurretItem>()
            .Where(x => x.rarity == _type)
            .Select(x => x.id)
            .Except(turretsWeights.Select(x => x.turretId))
            .Select(x => new ChestTurretWeights() { turretId = x })
            .AppendWith(turretsWeights)
            .Select(x => new ValueDropdownItem(x.turretId, x));
    }
}

[Serializable]
public class ChestTurretRarityWeights
{
    [LabelText("稀有度")]
    [ReadOnly]
    public TurretRarity type;
    [Range(0, 1)]
    [LabelText("权重")]
    public float weights;
}

[Serializable]
public class ChestTurretContent
{
    [LabelText("卡片总数")]
    public int cardAmount;

    [LabelText("保证稀有数")]
    public int guaranteeRare;

    [LabelText("保证史诗数")]
    public int guaranteeEpic;

    [ValueDropdown("CustomAddTurret", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    [ListDrawerSettings(Expanded = true)]
    [LabelText("权重")]
    public List<ChestTurretRarityWeights> turretsWeights = new List<ChestTurretRarityWeights>();
}

[Serializable]
public class ChestHeroWeights
{
    public string heroId;
    public float weights;
}

[Serializable]
public class ChestHeroContent
{
    public float prob;
    public int guaranteeNum;
    public List<ChestHeroWeights> heroesWeights = new List<ChestHeroWeights>();
}

[Serializable]
public class ChestTechnologyWeights
{
    public string techId;
    public float weights;
    public List<float> lvWeights = new List<float>();
}

[Serializable]
public class ChestTechnologyContent
{
    public float prob;
    public int guaranteeNum;
    public List<ChestTechnologyWeights> technologyWeights = new List<ChestTechnologyWeights>();
}

[Serializable]
public class ChestContentItem
{
    [ReadOnly]
    [LabelText("ID")]
    [LabelWidth(50)]
    public string itemId;

    [LabelText("概率")]
    [LabelWidth(50)]
    [Range(0, 1)]
    public float prob;

    [HideLabel]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ChestContent
{
    [TabGroup("Content", "消耗品")]
    [ValueDropdown("CustomAddConsumables", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    [ListDrawerSettings(Expanded = true)]
    public List<ChestContentItem> consumables = new List<ChestContentItem>();

    [TabGroup("Content", "工具")]
    [ValueDropdown("CustomAddTool", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    [ListDrawerSettings(Expanded = true)]
    public List<ChestContentItem> tools = new List<ChestContentItem>();

    [TabGroup("Content", "炮塔")]
    [HideLabel]
    public ChestTurretContent turrets = new ChestTurretContent();

    [TabGroup("Content", "英雄")]
    [HideLabel]
    public ChestHeroContent heroes = new ChestHeroContent();
}
