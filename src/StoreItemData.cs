/*
 * Holds one shop entry's settings and derives its free-claim state from saved values. A per-day
 * claim count and the time of the last claim together give the remaining claims, the cooldown
 * seconds and the sold-out state.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

public class StoreItemData : MonoBehaviour
{
    public Sprite icon;
    public StoreItemType type;
    public string id;
    public string displayName;
    public int amount;
    public int price;

    [LabelText("可否免费获取")]
    public bool freeForVideo;
    [LabelText("每天免费次数上限")]
    [ShowIf("freeForVideo", true)]
    public int freeTimesPerDay;
    [LabelText("免费获取间隔")]
    [SuffixLabel("Seconds", Overlay = true)]
    [ShowIf("freeForVideo", true)]
    public int freeInterval;

    public bool FreeForVideoNow
    {
        get
        {
            // With freeTimesPerDay 3, two claims today and no cooldown left, this returns true.
            if (freeForVideo == false || FreeTimesToday >= freeTimesPerDay || FreeLeftTime > 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// 已经免费领取次数
    /// </summary>
    public int FreeTimesToday
    {
        // The key joins today's date text with id, so each new day reads a fresh key and the count
        // starts at zero.
        get { return PlayerPrefs.GetInt(DateTime.Today + id, 0); }
        set
        {
            PlayerPrefs.SetInt(DateTime.Today + id, value);
            LastDateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// 免费领取剩余次数
    /// </summary>
    public int RemainingFreeTimes
    {
        get { return freeTimesPerDay - FreeTimesToday; }
    }

    public DateTime LastDateTime
    {
        get
        {
            string key = "LDT_" + id;

            // 默认现在可以免费获取
            DateTime def = DateTime.Now;
            // The default lies freeInterval seconds in the past, so with nothing saved
            // FreeLeftTime is 0.
            def = def.AddSeconds(-freeInterval);

            return Convert.ToDateTime(PlayerPrefs.GetString(key, def.ToString()));
        }
        set
        {
            PlayerPrefs.SetString("LDT_" + id, value.ToString());
        }
    }

    public int FreeLeftTime
    {
        get
        {
            TimeSpan difference = DateTime.Now - LastDateTime;
            // With freeInterval 300 and a claim 120 seconds ago, this gives 180; once the interval
            // has passed it clamps to 0.
            int leftTime = freeInterval - (int)difference.TotalSeconds;

            if (leftTime >= 0)
            {
                return leftTime;
            }

            return 0;
        }
    }

    /// <summary>
    /// 免费获取冷却中
    /// </summary>
    public bool InCd
    {
        // InCd and SoldOut apply only to free items with price 0.
        get { return price == 0 && FreeLeftTime > 0; }
    }

    /// <summary>
    /// 今天已卖完
    /// </summary>
    public bool SoldOut
    {
        get { return price == 0 && RemainingFreeTimes <= 0; }
    }

}
