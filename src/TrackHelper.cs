/*
 * Forwards a JSON event string to a static method on a native Android class; editors and other
 * platforms skip it.
 */
using UnityEngine;

public class TrackHelper
{
    /// <summary>
    /// Both names are public static fields rather than constants, so other code can change which
    /// class and method get called.
    /// </summary>
    public static string ANDROID_CLASS = "com.calvira.calrivik.TrackHelper";
    public static string TRACK_EVENT = "TrackEvent";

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
