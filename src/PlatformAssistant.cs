/*
 * Tracks whether a video ad is ready and runs a callback after playback, deferring both to Android
 * through AndroidAssistant and answering locally elsewhere. Awake sets the static inst that
 * AndroidAssistant relies on, and Start loads a video once.
 */
using System;
using UnityEngine;

//平台交互类，但平台时区分是否由原生进行回调
public class PlatformAssistant : MonoBehaviour
{
    public static PlatformAssistant inst;
    //播放视频回调
    private Action _videoCallback;
    
    public bool IsVideoReady { get; set; }

    void Awake()
    {
        // The last instance to wake becomes inst.
        inst = this;
    }

    // Use this for initialization
    void Start()
    {
        //启动完成后会直接加载一次视频
        LoadVideo();
    }

    //加载视频
    public void LoadVideo()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidAssistant.LoadVideo();
            return;
        }

        OnVideoReady(false);
    }

    //视频可以播放了
    public void OnVideoReady(bool isReady)
    {
        IsVideoReady = isReady;
    }

    // 视频可以播放了 Andriod
    public void OnVideoReady(string isReady)
    {
        // Only the exact string "true" counts as ready; anything else, including "True", means not
        // ready.
        OnVideoReady(isReady == "true" ? true : false);
    }

    //播放视频
    public void PlayVideo(Action callback = null)
    {
        // When not ready the callback is dropped, not queued; off Android IsVideoReady stays false
        // after LoadVideo unless set through its public setter.
        if (IsVideoReady == false)
            return;
        _videoCallback = callback;

        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidAssistant.PlayVideo();
            return;
        }

        OnPlayVideoCallback();
    }
    
    //播放视频回调
    public void OnPlayVideoCallback()
    {
        _videoCallback?.Invoke();
    }
}
