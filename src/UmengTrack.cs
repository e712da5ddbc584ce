/*
 * Exposes static tracking calls for level-ups, level play states, payments and JSON events, each
 * mapped to a static method on a native Android class named by the constants below. Editors return
 * first, other non-Android platforms do nothing, and each call creates and disposes its own
 * AndroidJavaClass.
 */
using UnityEngine;

public class UmengTrack
{
    /// <summary>
    /// These values must match the native method names exactly; a mismatch is not caught at compile
    /// time.
    /// </summary>
    private const string ANDROID_CLASS = "com.calvira.calrivik.UmengTrack";
    private const string TRACK_EVENT = "TrackEvent";
    private const string TRACK_EVENT_VALUE = "TrackEventValue";
    private const string TRACK_PAY = "TrackPay";
    private const string TRACK_PALY_LEVEL = "TrackPlayLevel";
    private const string TRACK_LEVEL_UP = "TrackLevelUp";

    //升级追踪
    public static void LevelUpTrack(int level)
    {
        // Sends the level as a single int argument.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
            return;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (var jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic(TRACK_LEVEL_UP, (int) level);
            }
        }
    }

    public static void PlayLevelTrack(int state, string levelname)
    {
        // Passes state as an int followed by the level name, in that order.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
            return;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (var jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic(TRACK_PALY_LEVEL, (int) state, (string) levelname);
            }
        }
    }

    public static void PayTrack(float price, string item, int chanal, int value)
    {
        // Argument order and types (float, string, int, int) make up the Java method signature the
        // call resolves against.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
            return;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (var jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic(TRACK_PAY, (float) price, (string) item, (int) chanal, (int) value);
            }
        }
    }

    public static void EventValueTrack(string jsonstring)
    {
        // Works like EventTrack but calls the TrackEventValue method.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
            return;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (var jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic(TRACK_EVENT_VALUE, (string) jsonstring);
            }
        }
    }

    public static void EventTrack(string jsonstring)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
            return;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (var jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic(TRACK_EVENT, (string) jsonstring);
            }
        }
    }
}
