/*
 * Date and countdown helpers built on saved timestamps. TimeManager keeps a saved next-day
 * boundary and a saved offline start time, and offers static helpers for week boundaries,
 * seconds-left calculations and h:m:s strings. It exposes one shared EndTime object whose string
 * indexer reads and writes per-key end times, which RemainingTime turns into clamped seconds.
 * TimeController does similar work with a different store and keeps the last indexed key as state.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


public class TimeManager : MonoBehaviour
{
    public int autoMergeDuration = 600;
    public int autoBuyDuration = 600;
    public const string KeyTomorrow = "Tomorrow";
    public const string AutoMerge = "AutoMerge";
    public const string DoubleDamage = "DoubleDamage";
    public const string DoubleIncome = "DoubleIncome";

    public static TimeManager inst = null;

    public static EndTime EndTime = new EndTime();

    public static DateTime Tomorrow
    {
        // With nothing saved this reads as today, which ResetTime treats as already passed.
        get { return Convert.ToDateTime(PlayerPrefs.GetString(KeyTomorrow, DateTime.Today.ToString())); }
        set { PlayerPrefs.SetString(KeyTomorrow, value.ToString()); }
    }

    public static DateTime OfflineStart
    {
        get { return ES3.Load("OfflineStart", DateTime.Now); }
        set { ES3.Save("OfflineStart", value); }
    }
    private void Awake()
    {
        inst = this;
    }

    void Start()
    {
        ResetTime();
    }

    void ResetTime()
    {
        // Moves the boundary to the next midnight once today has reached it; a saved value equal
        // to today gives 0 and is rolled forward.
        if ((int)(DateTime.Today - Tomorrow).TotalSeconds >= 0)
        {
            Tomorrow = DateTime.Today.AddDays(1);
        }
    }


    public static int RemainingTime(string key)
    {
        // The indexer returns now for a past or unsaved end, so this yields 0 rather than a
        // negative count.
        TimeSpan difference = EndTime[key] - DateTime.Now;
        int timeSeconds = (int)difference.TotalSeconds;

        if (timeSeconds < 0)
        {
            timeSeconds = 0;
        }

        return timeSeconds;
    }

    // 本地日期
    public static DateTime GetToday()
    {
        return DateTime.Today;
    }

    // 周一日期
    public static DateTime GetMondayDate()
    {
        return GetMondayDate(DateTime.Now);
    }

    // 周日日期
    public static DateTime GetSundayDate()
    {
        return GetSundayDate(DateTime.Now);
    }

    // 周一日期
    public static DateTime GetMondayDate(DateTime someDate)
    {
        // DayOfWeek numbers Sunday as 0, so Sunday gives -1, which is mapped to 6; Wednesday gives
        // 2 and steps back two days. The time of day is kept.
        int i = someDate.DayOfWeek - DayOfWeek.Monday;
        if (i == -1)
            i = 6;
        TimeSpan ts = new TimeSpan(i, 0, 0, 0);
        return someDate.Subtract(ts);
    }

    // 周日日期
    public static DateTime GetSundayDate(DateTime someDate)
    {
        int i = someDate.DayOfWeek - DayOfWeek.Sunday;
        // Wednesday gives 3, so 4 days are added; Sunday stays on the same day.
        if (i != 0)
            i = 7 - i;
        TimeSpan ts = new TimeSpan(i, 0, 0, 0);
        return someDate.Add(ts);
    }

    public static int GetLeftTime(string timeEndStr)
    {
        DateTime timeEnd = DateTime.Now;

        // An empty string means the end is now, which gives 0.
        if (timeEndStr != "")
        {
            timeEnd = Convert.ToDateTime(timeEndStr);
        }

        TimeSpan difference = timeEnd - DateTime.Now;
        int leftTime = (int)difference.TotalSeconds;

        if (leftTime < 0)
        {
            leftTime = 0;
        }

        return leftTime;
    }

    /// <summary>
    /// 获取存储的时间，如果没有值，则设置默认值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="def"></param>
    /// <returns></returns>
    public static DateTime GetSaveDateTime(string key, DateTime def)
    {
        DateTime r = def;

        if (PlayerPrefs.HasKey(key))
        {
            r = Convert.ToDateTime(PlayerPrefs.GetString(key));
        }


        return r;
    }

    /// <summary>
    /// 将秒转换成 00:00:00
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string ConvertSecondsToHmsTimeString(int s)
    {
        int h = s / 3600;
        int m = (s % 3600) / 60;
        int ss = s % 60;

        // Hours appear only when non-zero: 3725 gives 01:02:05, and 125 gives 02:05.
        if (h > 0)
            return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, ss);

        return string.Format("{0:D2}:{1:D2}", m, ss);
    }

    /// <summary>
    /// 将秒转换成 00:00:00
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string ConvertSecondsToHms(int s)
    {
        int h = s / 3600;
        int m = (s % 3600) / 60;
        int ss = s % 60;

        return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, ss);
    }
}

public class TimeController
{
    private string _key;

    public TimeController this[string key]
    {
        get
        {
            // Stores the key on this instance and returns it, so EndTime and RemainingTime must be
            // read right after indexing with the wanted key.
            _key = key;
            return this;
        }
    }

    public DateTime EndTime
    {
        get
        {
            DateTime now = DateTime.Now;

            // A past or missing end reads as now, so RemainingTime gives 0.
            DateTime endTime =
                Convert.ToDateTime(PlayerPrefs.GetString($"EndTime_{_key}", DateTime.Now.ToString()));

            // this already timeout
            if ((endTime - now).TotalSeconds <= 0)
                return now;

            return endTime;
        }
        set { PlayerPrefs.SetString($"EndTime_{_key}", value.ToString()); }
    }

    public int RemainingTime
    {
        get
        {
            TimeSpan difference = EndTime - DateTime.Now;
            int timeSeconds = (int) difference.TotalSeconds;

            if (timeSeconds < 0)
            {
                timeSeconds = 0;
            }

            return timeSeconds;
        }
    }
}

public class EndTime
{
    public DateTime this[string key]
    {
        get
        {
            DateTime now = DateTime.Now;

            // Unsaved keys default to now, and any past end is also returned as now.
            DateTime endTime = ES3.Load($"ET_{key}", DateTime.Now);

            // this already timeout
            if ((endTime - now).TotalSeconds <= 0)
                return now;

            return endTime;
        }
        set { ES3.Save($"ET_{key}", value); }
    }
}
