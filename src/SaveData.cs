/*
 * Wraps ES3 for two settings that read as true when unsaved. Load returns defaultValue if loading
 * throws and writes the exception to the console.
 */
using System;
using UnityEngine;

public class SaveData
{
    /// <summary>
    /// 是否显示伤害
    /// </summary>
    public static bool ShowDamage
    {
        get { return ES3.Load<bool>("ShowDamage", true); }
        set { ES3.Save<bool>("ShowDamage", value); }
    }

    /// <summary>
    /// 是否允许高帧率
    /// </summary>
    public static bool HighFps
    {
        get { return ES3.Load<bool>("HighFps", true); }
        set { ES3.Save<bool>("HighFps", value); }
    }


    public static T Load<T>(string key, T defaultValue)
    {
        var re = defaultValue;
        try
        {
            re = ES3.Load<T>(key, defaultValue);
        }
        catch (Exception e)
        {
            // The failure is swallowed, so callers get defaultValue as if nothing were saved.
            Console.WriteLine(e);
        }
        return re;
    }
}
