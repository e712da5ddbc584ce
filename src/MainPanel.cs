/*
 * Drives the main game HUD. Update polls timers, coins and upgrade state every frame and refreshes
 * texts and buttons. StartLevel slides a five-slot strip of level tags around the current level,
 * clipped to the chapter, then plays the level or boss banner. LevelOver pops a win or loss badge.
 * Update hides the fight-boss button whenever no boss fight is possible; only the banner's end
 * shows it again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour
{
    public Button autoMergeButton;
    public Text autoMergeRemainingTimeText;
    public Text doubleDamageRemainingTimeText;
    public Text doubleIncomeRemainingTimeText;
    public Text buyTurretCoinsText;
    public Text builderLvText;
    
    public Text coinsAmountText;
    
    // 关卡
    public CanvasGroup levelTextParent;
    public CanvasGroup bossComingTag;
    public Text levelText;
    public Transform[] levelTagPivots;
    public Transform tagParent;
    public GameObject levelTagPrefab;
    public GameObject fightBossBtn;
    
    public Transform failedTag;
    public Transform successTag;

    public GameObject upgradeTag;

    /// <summary>
    /// Saved with ES3 and true until first written, so the first auto merge is free and every later
    /// one needs a rewarded video.
    /// </summary>
    public bool FirstAutoMerge
    {
        get { return ES3.Load<bool>("FirstAutoMerge", true); }
        set { ES3.Save<bool>("FirstAutoMerge", value); }
    }
    
    private void Update()
    {
        // 更新倒计时
        int time = TimeManager.RemainingTime("AutoMerge");
        autoMergeButton.interactable = time == 0;
        autoMergeRemainingTimeText.text = TimeManager.ConvertSecondsToHmsTimeString(time);

        doubleDamageRemainingTimeText.text = TimeManager.ConvertSecondsToHms(TimeManager.RemainingTime("DoubleDamage"));

        doubleIncomeRemainingTimeText.text = TimeManager.ConvertSecondsToHms(TimeManager.RemainingTime("DoubleIncome"));
        
        buyTurretCoinsText.text = Utils.ConvertToSymbol(Level.BuyTurretCosts);
        // Red marks that the coins do not cover the next turret's price.
        buyTurretCoinsText.color = ItemManager.Coins >= Level.BuyTurretCosts ? Color.white : Color.red;
        
        builderLvText.text = "Lv." + ItemManager.Builder.Lv;
        
        coinsAmountText.text = Utils.ConvertToSymbol(ItemManager.Coins);
        
        if (!Level.CanFightBoss)
        {
            fightBossBtn.SetActive(false);
        }

        if (upgradeTag != null)
        {
            upgradeTag.SetActive(CanUpgrade());
        }
    }

    /// <summary>
    /// True when the builder, the location or any selected turret of a type other than None can be
    /// upgraded; it lights the upgrade badge.
    /// </summary>
    bool CanUpgrade()
    {
        if (ItemManager.Builder.CanUpgrade || ItemManager.Location.CanUpgrade)
        {
            return true;
        }

        foreach (var t in Enum.GetValues(typeof(TurretType)))
        {
            if ((TurretType)t != TurretType.None)
            {
                // selectedTurrets must hold a key for every non-None type or this lookup throws;
                // an empty entry fails the Unity object test below and is skipped.
                TurretItem selected = ItemManager.selectedTurrets[(TurretType)t];
                if (selected && selected.CanUpgrade)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Spawns a tag for a level in the window and records it in _levelTags. The pivot index is
    /// level - curLevel + 2, so at level 10 the levels 8 to 12 use pivots 0 to 4, and
    /// levelTagPivots needs five entries.
    /// </summary>
    private LevelTag CreateLevelTag(int level)
    {
        int curLevel = Level.CurrentLevel;
        GameObject tag = Instantiate(levelTagPrefab);
        tag.transform.SetParent(tagParent);
        tag.transform.localPosition = levelTagPivots[level - curLevel + 2].localPosition;
        tag.transform.localScale = level == curLevel ? 1.5f * Vector3.one : Vector3.one;
        tag.transform.localRotation = Quaternion.identity;
        LevelTag t = tag.GetComponent<LevelTag>();
        t.InitWithLevel(level);
        _levelTags.Add(t);
        return t;
    }

    public void LevelOver(bool isSuccess)
    {
        Transform tag = isSuccess ? successTag : failedTag;
        tag.localScale = Vector3.zero;
        tag.gameObject.SetActive(true);
        // The badge grows in over one second, then hides itself.
        tag.DOScale(Vector3.one, 1).SetEase(Ease.OutBack).SetAutoKill(true).OnComplete(()=>
        {
            tag.gameObject.SetActive(false);
        });
    }

    public void StartLevel()
    {
        int curLevel = Level.CurrentLevel;
        
        // 显示/移动/创建标志
        var chapter = ChapterManager.share.GetCurrentChapter();
        // Walks two levels on each side of the current one; levels outside the chapter get no tag.
        for (int i = curLevel - 2; i <= curLevel + 2; i++)
        {
            if (i < chapter.from || i > chapter.to)
            {
                continue;
            }

            // Tags are reused by levelId, so a level that stays in the window keeps its object and
            // only slides to its new pivot.
            LevelTag t = _levelTags.Find(x => x.levelId == i);
            int pivotIndex = i - curLevel + 2;
            if (t == null)
            {
                t = CreateLevelTag(i);
            }

            if (i == curLevel)
            {
                t.Enlarge();
            }
            else
            {
                t.Shrink();
            }
            
            // When the current level rises by one, each kept tag slides one pivot down, e.g. level
            // 10 from pivot 2 to pivot 1.
            t.transform.DOLocalMove(levelTagPivots[pivotIndex].localPosition, 0.5f);
        }

        // 消失
        foreach (LevelTag t in _levelTags.ToArray())
        {
            // Every tag outside the window or the current chapter leaves; the loop runs over a copy
            // of the list it removes from.
            if (t.levelId < curLevel - 2 || t.levelId > curLevel + 2 || t.levelId < chapter.from || t.levelId > chapter.to)
            {
                _levelTags.Remove(t);
                t.Disappear();
            }
        }
        
        ShowLevelText();
    }

    public void AutoMergeClick()
    {
        SoundManager.PlayButton();
        GuideManager.inst.FinishGuide(7);
        if (FirstAutoMerge)
        {
            GameManager.share.StartAutoMerge();
            FirstAutoMerge = false;
        }
        else
        {
            AdManager.GetInstance().ShowVideo("Auto Merge", () =>
            {
                GameManager.share.StartAutoMerge();
            });
        }
    }

    public void DoubleDamageClick()
    {
        SoundManager.PlayButton();
        DialogManager.share.ShowDoubleDamageDialog();
    }

    public void DoubleIncomeClick()
    {
        SoundManager.PlayButton();
        DialogManager.share.ShowDoubleIncomeDialog();
    }

    public void BuyTurretClick()
    {
        SoundManager.share.PlaySound("BuyTurret");
        GameManager.share.BuyTurret();
    }

    public void TechnologyClick()
    {
    }

    public void StageClick()
    {
    }

    public void SettingClick()
    {
        SoundManager.PlayButton();
        DialogManager.share.ShowSettingDialog();
    }

    /// <summary>
    /// Flashes the level number banner, or the boss banner when the current level is a boss level.
    /// </summary>
    public void ShowLevelText()
    {
        var curLevel = Level.CurrentLevel;
        levelText.text = "关卡 " + curLevel;

        bool booss = Level.CurrentLevelData.isBoss;
        var tag = !booss ? levelTextParent : bossComingTag;
        tag.gameObject.SetActive(true);
        tag.alpha = 0;
        tag.transform.localScale = new Vector3(1f, 0f, 1f);
        // Fade and stretch in together for 0.5 s, hold 0.5 s, then shrink and fade out for 0.2 s,
        // 1.2 s in all. SetUpdate(true) runs on unscaled time, so the banner plays even while a
        // panel holds Time.timeScale at 0.
        Sequence s = DOTween.Sequence();
        var t1 = tag.DOFade(1, 0.5f).SetEase(Ease.OutQuad).SetUpdate(true);
        var t2 = tag.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
        var t3 = tag.transform.DOScale(new Vector3(1, 0, 1), 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
        var t4 = tag.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
        s.Join(t1).Join(t2)
            .AppendInterval(0.5f)
            .Append(t3).Join(t4)
            .OnComplete(() =>
            {
                // The fight-boss button appears only after the banner is gone, and Update hides it
                // again once a boss fight is no longer possible.
                tag.gameObject.SetActive(false);
                if (Level.CanFightBoss)
                {
                    fightBossBtn.SetActive(true);
                }
            }).SetAutoKill(true).SetUpdate(true);
    }

    /// <summary>
    /// Tags currently shown in the strip; CreateLevelTag adds to it and StartLevel removes those
    /// that leave the window.
    /// </summary>
    private List<LevelTag> _levelTags = new List<LevelTag>(); 
    
    public void FightBoss()
    {
        GameManager.share.FightBoss();
    }
}
