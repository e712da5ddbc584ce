/*
 * Runs a double-income boost that the player extends by watching rewarded videos, with a gem
 * reward every few videos. Update redraws the dialog each frame from the shared "DoubleIncome"
 * timer in TimeManager and from a video counter saved with ES3. Click checks the time cap and
 * plays a video, and the video callback passes the new end time to AddTime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoubleIncomeDialog : DialogBase
{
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

    /// <summary>
    /// Videos watched toward the next gem bonus. It is saved with ES3 under the property's own name
    /// and starts at 0.
    /// </summary>
    private int DoubleIncomeProcess
    {
        get => ES3.Load<int>(nameof(DoubleIncomeProcess), 0);
        set => ES3.Save(nameof(DoubleIncomeProcess), value);
    }

    private DateTime EndTime
    {
        get => TimeManager.EndTime["DoubleIncome"];
        set => TimeManager.EndTime["DoubleIncome"] = value;
    }

    private void Update()
    {
        durationText.text = TimeManager.ConvertSecondsToHms((int) TimeManager.RemainingTime("DoubleIncome"));
        // This is the same cap that Click checks. With maxDuration 7200 and videoIncreaseDuration
        // 1800, an end 5400 s away gives 7200 and the button stays enabled, while an end 5500 s
        // away gives 7300 and disables it.
        videoButton.interactable = (EndTime.AddSeconds(videoIncreaseDuration) - DateTime.Now).TotalSeconds <= maxDuration;
        bonusText.text = $@"+{gemBonus}";
        processBar.value = DoubleIncomeProcess;
        for (var i = 0; i < DoubleIncomeProcess; i++)
        {
            tags[i].gameObject.SetActive(true);
        }
        for (var i = DoubleIncomeProcess; i < tags.Length; i++)
        {
            tags[i].gameObject.SetActive(false);
        }
    }

    public void Click()
    {
        var nextTime = EndTime.AddSeconds(videoIncreaseDuration);
        var timeSpan = nextTime - DateTime.Now;
        if (timeSpan.TotalSeconds > maxDuration)
        {
            return;
        }
        AdManager.GetInstance().ShowVideo("收益 x2", () =>
        {
            AddTime(nextTime);
        });
    }

    public void AddTime(DateTime dt)
    {
        EndTime = dt;
        var process = DoubleIncomeProcess + 1;
        // With videoTimesForBonus 3, the counter goes 1, then 2. The third video reaches 3, which
        // resets the counter to 0 and adds gemBonus gems.
        if (process >= videoTimesForBonus)
        {
            process = 0;
            ItemManager.Gems += gemBonus;
        }
        DoubleIncomeProcess = process;
    }
}
