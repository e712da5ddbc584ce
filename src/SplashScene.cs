/*
 * Startup scene that sets the screen resolution and frame rate, then after a short delay creates a
 * persistent game data object, starts tracking and video ad loading, and loads the Loading scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class SplashScene : MonoBehaviour
{
    public GameObject gameData; //game data should global

    private int scaleWidth = 0;
    private int scaleHeight = 0;

    void Start()
    {
        SetDesignContentScale();
        Application.targetFrameRate = SaveData.HighFps ? 60 : 30;
        // Invoke looks up GoLoading by name and runs it 0.1 seconds later.
        Invoke("GoLoading", 0.1f);
    }

    void GoLoading()
    {
        #region 竖屏永久不息屏
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        #endregion

        // The instantiated copy survives scene loads, so it is still there after Loading replaces
        // this scene.
        DontDestroyOnLoad(Instantiate(gameData, Vector3.zero, Quaternion.identity));
        TrackingManager.GetInstance().GameInit();
        AdManager.GetInstance().LoadVideo();
        
        SceneManager.LoadScene("Loading");
    }

    public void SetDesignContentScale()
    {
        if (scaleWidth == 0 && scaleHeight == 0)
        {
            int originalWidth = Screen.currentResolution.width;
            int originalHeight = Screen.currentResolution.height;
            int designWidth = 720;
            int designHeight = 1280;

            float scaleDesign = designWidth / (float)designHeight;
            float scaleOriginal = originalWidth / (float)originalHeight;

            // Matches the 720x1280 design's aspect to the screen. For a 1080x2340 screen,
            // scaleOriginal is about 0.4615, which is below 0.5625, so designHeight becomes 1560.
            // Since 720/1080 is below 1, the result is 720x1560.
            if (scaleDesign < scaleOriginal)
            {
                designWidth = Mathf.FloorToInt(designHeight * scaleOriginal);
            }
            else if (scaleDesign > scaleOriginal)
            {
                designHeight = Mathf.FloorToInt(designWidth / scaleOriginal);
            }

            if (designWidth / (float)originalWidth < 1)
            {
                scaleWidth = designWidth;
                scaleHeight = designHeight;
            }
        }

        if (scaleWidth > 0 && scaleHeight > 0)
        {
            // Width is moved by one to the opposite parity, so 720 becomes 721 and 721 becomes
            // 720.
            if (scaleWidth % 2 == 0)
            {
                scaleWidth++;
            }
            else
            {
                scaleWidth--;
            }
            Screen.SetResolution(scaleWidth, scaleHeight, true);
        }
    }
}
