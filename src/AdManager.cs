/*
 * Wraps a native Android ad class behind a lazily created singleton that survives scene loads,
 * exposing rewarded video, banner and interstitial calls. Every entry point checks the runtime
 * platform: editors skip the native call, Android calls a static method on the native class, and
 * other platforms do nothing. ShowVideo stores a description and a callback that OnVideoFinished
 * later uses, and both report to TrackingManager, so ShowVideo must run before the finish arrives.
 */
using UnityEngine;
using System;

public class AdManager : MonoBehaviour
{
    private const string ANDROID_CLASS = "com.calvira.calrivik.AdManager";

    /// <summary>
    /// Creates the host GameObject on first call and marks it to survive scene loads; inst is only
    /// assigned here, so a component added any other way is never returned.
    /// </summary>
    public static AdManager GetInstance()
    {
        if (inst != null)
            return inst;

        var g = new GameObject("AdManager");
        inst = g.AddComponent<AdManager>();

        DontDestroyOnLoad(inst.gameObject);
        return inst;
    }

    void Start()
    {
    }

    #region 视频逻辑

    /// <summary>
    /// 加载视频
    /// </summary>
    public void LoadVideo()
    {
        // Editors return first; any other non-Android platform falls through both checks and does
        // nothing.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor) return;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic("LoadVideo");
            }
        }
    }

    /// <summary>
    /// Reports true on every platform other than Android, where the native class is asked.
    /// </summary>
    public bool HasVideo()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                return jc.CallStatic<bool>("HasVideo");
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 播放视频
    /// </summary>
    public void ShowVideo(string desc = "None", Action callback = null)
    {
        // Stored before any branch so OnVideoFinished reports the same description and runs this
        // callback, including on the immediate editor path below.
        _videoGetType = desc;
        _videoCallback = callback;
        TrackingManager.GetInstance().ClickVideo(_videoGetType);

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            OnVideoFinished();
            return;
        }

        // The play start is logged only when a video is available, but the native ShowVideo is
        // still called either way.
        if (HasVideo())
        {
            TrackingManager.GetInstance().PlayVideoStart(_videoGetType);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic("ShowVideo");
            }
        }
    }

    /// <summary>
    /// Runs the stored callback before reporting the end with value 1; the fields are not cleared,
    /// so another call without a new ShowVideo repeats the last callback.
    /// </summary>
    public void OnVideoFinished(string msg = "")
    {
        _videoCallback?.Invoke();
        TrackingManager.GetInstance().PlayVideoEnd(_videoGetType, 1);
    }

    #endregion

    #region Banner逻辑

    /// <summary>
    /// Off Android there is never a banner.
    /// </summary>
    public bool HasBanner()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                return jc.CallStatic<bool>("HasBanner");
            }
        }
        else
        {
            return false;
        }
    }

    public void ShowBanner(bool isTop = false)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor) return;
   
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic("ShowBanner",isTop);
            }
        }
    }

    public void HideBanner()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor) return;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic("HideBanner");
            }
        }
    }

    #endregion

    public void ShowInterstitial()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor) return;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS))
            {
                jc.CallStatic("ShowInterstitial");
            }
        }
    }

    private static AdManager inst;

    private Action _videoCallback;
    private string _videoGetType;
}
