/*
 * Lets the player extend a double-damage timer by watching a video, with the very first extension
 * free, and grants gems after a set number of extensions. The end time lives in TimeManager under
 * the DoubleDamage key. The first-use flag and the progress counter are saved with ES3, and Update
 * redraws the countdown, button state and progress every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoubleDamageDialog : DialogBase
{
    #region Properties

    public Text durationText;
    public Button videoButton;
    public Text btnText;
    public Text bonusText;
    public Slider processBar;
    public GameObject[] tags;

    public int maxDuration;
    public int videoIncreaseDuration;
    public int gemBonus;
    public int videoTimesForBonus;

    private bool FirstTimeDoubleDamage
    {
        get { return ES3.Load<bool>("FirstTimeDoubleDamage", true); }
        set { ES3.Save<bool>("FirstTimeDoubleDamage", value); }
    }

    private int DoubleDamageProcess
    {
        get { return ES3.Load<int>("DoubleDamageProcess", 0); }
        set { ES3.Save<int>("DoubleDamageProcess", value); }
    }

    private DateTime EndTime
    {
        get { return TimeManager.EndTime["DoubleDamage"]; }
        set { TimeManager.EndTime["DoubleDamage"] = value; }
    }

    #endregion

    #region UnityMethods

    void Update()
    {
        durationText.text = TimeManager.ConvertSecondsToHms(TimeManager.RemainingTime("DoubleDamage"));
        // Enabled only if one more extension keeps the remaining time within maxDuration. With
        // maxDuration 3600, videoIncreaseDuration 1800 and 2000 s left, the result is 3800, which
        // exceeds 3600, so the button is disabled.
        videoButton.interactable = ((EndTime.AddSeconds(videoIncreaseDuration) - DateTime.Now).TotalSeconds <=
                                    maxDuration);
        bonusText.text = "+" + gemBonus;
        processBar.value = DoubleDamageProcess;
        // The first DoubleDamageProcess tags are shown and the rest are hidden.
        for (int i = 0; i < DoubleDamageProcess; i++)
        {
            tags[i].gameObject.SetActive(true);
        }

        for (int i = DoubleDamageProcess; i < tags.Length; i++)
        {
            tags[i].gameObject.SetActive(false);
        }
    }

    #endregion

    public void Click()
    {
        // The new end time is fixed at click time, before any video plays, and the callback
        // applies that same value.
        DateTime dt = EndTime.AddSeconds(videoIncreaseDuration);
        TimeSpan backTime = dt - DateTime.Now;
        if (backTime.TotalSeconds > maxDuration)
        {
            return;
        }

        if (FirstTimeDoubleDamage)
        {
            AddTime(dt);
            FirstTimeDoubleDamage = false;
        }
        else
        {
            AdManager.GetInstance().ShowVideo("攻击 x2", () =>
            {
                AddTime(dt);
            });
        }
    }

    private void AddTime(DateTime dt)
    {
        EndTime = dt;
        int s = DoubleDamageProcess + 1;
        // With videoTimesForBonus 3, a saved progress of 2 becomes 3, so it resets to 0 and
        // gemBonus gems are added.
        if (s >= videoTimesForBonus)
        {
            s = 0;
            ItemManager.Gems += gemBonus;
        }

        DoubleDamageProcess = s;
    }
}
