/*
 * Play-level tests of the timed boosts (auto merge, double damage, double income and offline
 * income), the settings switches, and the plate and slot unlocks. Each test runs in a fresh
 * TestGame that is disposed when the test ends. Each test sets static state first, such as
 * Level.CurrentLevel, TimeManager.OfflineStart or saved flags, and then calls game.Play(). It then
 * taps through dialogs with game.Do, advances frames with game.Run, and checks timers,
 * multipliers, coins and which objects are active. Timers are read as whole seconds left, so their
 * checks allow a few seconds of slack. A video request is detected by the logged "[java]
 * AdManager.ShowVideo" line.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoostTests
{
    /// <summary>
    /// Btn assumes the named object is active and has a Button, because GetComponent is called
    /// straight on what TestGame.Active returns.
    /// </summary>
    static Button Btn(string name) => TestGame.Active(name).GetComponent<Button>();

    static int Left(string key) => TimeManager.RemainingTime(key);

    static bool Shown(string name) => TestGame.Active(name) != null;

    /// <summary>
    /// Board lists Plate0 to Plate3 as their turret levels, with "-" for an empty plate; turrets of
    /// Lv 2 and Lv 3 on Plate0 and Plate2 give "2,-,3,-".
    /// </summary>
    static string Board() =>
        string.Join(",", Enumerable.Range(0, 4).Select(i => TestGame.Plate("Plate" + i).Target?.Lv.ToString() ?? "-"));

    [Fact]
    public void J5_AutoMergeFreeFirstThenByVideoMergesAndCountsDown()
    {
        using var game = new TestGame();
        // At level 20 the auto merge button stays hidden; raising the level to 21 and running one
        // short frame brings it up for the tap below.
        Level.CurrentLevel = 20;
        game.Play();
        Assert.False(Shown("AutoMerge"));
        Level.CurrentLevel = 21;
        game.Run(0.05f);
        // Four turrets on the four front plates; the board traces below show they start at Lv 1.
        for (var i = 0; i < 4; i++)
        {
            TestGame.Place("Plate" + i);
        }

        game.Do("tap AutoMerge");
        var d = TimeManager.inst.autoMergeDuration;
        // The first use is free: no video is requested, and the timer starts at the full
        // autoMergeDuration, within 5 s.
        Assert.DoesNotContain(game.Log, l => l.Contains("ShowVideo"));
        Assert.InRange(Left("AutoMerge"), d - 5, d);
        // One merge a second, each pulling a turret toward the front.
        game.Run(0.5f);
        // Traced: 1,1,1,1, then Plate3 merges into Plate2 (1,1,2,-), then Plate1 into Plate0
        // (2,-,2,-), then Plate2 into Plate0 (3,-,-,-).
        Assert.Equal("1,1,2,-", Board());
        game.Run(1);
        Assert.Equal("2,-,2,-", Board());
        game.Run(1);
        Assert.Equal("3,-,-,-", Board());
        var button = Btn("AutoMerge");
        // While the boost runs, its button is disabled and its label counts down in
        // minutes:seconds from just under ten minutes.
        Assert.False(button.interactable);
        Assert.StartsWith("09:5", TestGame.Text("AutoMergeTime"));

        // Over: the next one goes through a video, paid only when its answer comes a frame later.
        TimeManager.EndTime["AutoMerge"] = DateTime.Now.AddSeconds(-1);
        // With the end a second in the past, one frame expires the boost and re-enables the
        // button.
        game.Run(0.05f);
        Assert.True(button.interactable);
        button.onClick.Invoke();
        Assert.Contains(game.Log, l => l.Contains("[java] AdManager.ShowVideo"));
        // Right after the click nothing has been granted (0 s left); the 0.02 s run lets the
        // video's answer arrive and start a full timer.
        Assert.Equal(0, Left("AutoMerge"));
        game.Run(0.02f);
        Assert.InRange(Left("AutoMerge"), d - 5, d);
    }

    [Fact]
    public void J6_DoubleDamageFirstBoostFreeDoublesDamageNumbers()
    {
        using var game = new TestGame();
        // At level 26 the first double damage boost is free, so no video is logged, and the open
        // dialog holds timeScale at 0.
        Level.CurrentLevel = 26;
        game.Play();
        Assert.Equal(1, GameManager.share.DamageMultiple);
        game.Do("tap DoubleDamage", "tap DamageVideo");
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain(game.Log, l => l.Contains("ShowVideo"));
        Assert.InRange(Left("DoubleDamage"), 595, 600);
        // After one boost only the first tag, DamageTag0, is shown, and the multiplier reads 2.
        Assert.True(Shown("DamageTag0"));
        Assert.False(Shown("DamageTag1"));
        Assert.Equal(2, GameManager.share.DamageMultiple);
        // Play resumes only when the last open dialog closes, whichever closes first.
        game.Do("tap Setting", "tap DamageClose");
        Assert.Equal(0f, Time.timeScale);
        game.Do("tap SettingClose");
        Assert.Equal(1f, Time.timeScale);

        // Damage 10 at Lv.1, doubled: 20, or 30 on a crit.
        TestGame.Place("Slot0");
        game.Run(2);
        // Passing true also collects numbers on inactive objects, so numbers hidden during the 2 s
        // are checked as well.
        var numbers = TestGame.Active("DamageTexts").GetComponentsInChildren<DamageText>(true);
        Assert.NotEmpty(numbers);
        Assert.All(numbers, n => Assert.Contains(n.damageText.text, new[] {"20", "30"}));
    }

    [Fact]
    public void J7_DoubleIncomeByVideoDoublesKillCoins()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 26;
        game.Play();
        Assert.Equal(1, GameManager.share.IncomeMultiple);
        // Unlike double damage, double income asks for a video even the first time, and then sets
        // IncomeMultiple to 2 for about 600 s.
        game.Do("tap DoubleIncome", "tap IncomeVideo");
        Assert.Contains(game.Log, l => l.Contains("[java] AdManager.ShowVideo"));
        Assert.InRange(Left("DoubleIncome"), 595, 600);
        Assert.Equal(2, GameManager.share.IncomeMultiple);
        game.Do("tap IncomeClose");

        // An enemy of level 26 pays 150 coins, doubled 300.
        TestGame.Place("Slot0", TurretType.Type_1, 5);
        var coins = ItemManager.Coins;
        game.Run(4);
        var got = ItemManager.Coins - coins;
        // Each kill pays 300 here, so any positive total must divide by 300; two kills give 600.
        Assert.True(got > 0 && got % 300 == 0, "coins got: " + got);
    }

    [Fact]
    public void J8_OfflineIncomePaysOnceOnCloseThreeTimesByVideo()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 12;
        // OfflineStart set 100 minutes back stands for time away before launch. The dialog is not
        // up at once; it appears within 4 s of play and pauses the game.
        TimeManager.OfflineStart = DateTime.Now.AddMinutes(-100);
        game.Play();
        Assert.False(Shown("OfflineDialog"));
        game.Run(4);
        // (12 - 2) x 100 minutes / 10
        Assert.Equal("100", TestGame.Text("OfflineCoins"));
        Assert.Equal(0f, Time.timeScale);
        var coins = ItemManager.Coins;
        // Closing the dialog pays the plain amount once: exactly 100 more coins.
        game.Do("tap OfflineClose");
        Assert.False(Shown("OfflineDialog"));
        Assert.Equal(coins + 100, ItemManager.Coins);

        // Pausing stamps OfflineStart with the current time; moving it back 100 minutes makes
        // resume see a new 100-minute absence.
        game.Do("pause");
        Assert.InRange((DateTime.Now - TimeManager.OfflineStart).TotalSeconds, 0, 5);
        TimeManager.OfflineStart = DateTime.Now.AddMinutes(-100);
        game.Do("resume", "tap OfflineVideo");
        Assert.Contains(game.Log, l => l.Contains("[java] AdManager.ShowVideo"));
        Assert.False(Shown("OfflineDialog"));
        // The video button pays three times the amount (3 x 100 = 300) and closes the dialog, on
        // top of the earlier 100.
        Assert.Equal(coins + 100 + 300, ItemManager.Coins);
    }

    [Fact]
    public void J9_SettingsSwitchAreSavedAndTakeEffect()
    {
        using var game = new TestGame();
        // Both settings are saved before Play, so startup must read them: low fps gives 30 frames
        // a second, and the saved music flag mutes only the music source.
        SaveData.HighFps = false;
        ES3.Save("IsTurnOnMusic", false);
        game.Play();
        var sound = SoundManager.share;
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(sound.musicSource.mute);
        Assert.False(sound.soundSource.mute);

        // Each switch flips one setting and saves it: music on, sound off, high fps at 60 frames a
        // second, and damage numbers off.
        game.Do("tap Setting", "tap MusicSwitch", "tap SoundSwitch", "tap HighFpsSwitch", "tap ShowDamageSwitch");
        Assert.False(sound.musicSource.mute);
        Assert.True(sound.soundSource.mute);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(sound.IsTurnOnMusic);
        Assert.False(sound.IsTurnOnSound);
        Assert.True(SaveData.HighFps);
        Assert.False(SaveData.ShowDamage);
        game.Do("tap SettingClose");

        // The turret still shoots and kills, but shows no damage number.
        TestGame.Place("Slot0", TurretType.Type_1, 5);
        var coins = ItemManager.Coins;
        game.Run(2);
        Assert.True(ItemManager.Coins > coins);
        Assert.Empty(TestGame.Active("DamageTexts").GetComponentsInChildren<DamageText>(true));
    }

    [Fact]
    public void J11_BuilderAndLocationUpgradesFromTheTurretPanel()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 11;
        game.Play();
        // One builder item, one location item and 2000 coins pay for one upgrade of each from the
        // turret panel. At location Lv 1 plates 0 to 7 are open, so Plate8 is locked.
        ItemManager.Builder.Amount = 1;
        ItemManager.Location.Amount = 1;
        ItemManager.Coins = 2000;
        TestGame.Place("Plate0");
        Assert.True(TestGame.Plate("Plate8").IsLocked);

        game.Do("tap TurretBtn", "tap BuilderBtn", "tap BuilderUpgrade", "tap BuilderClose", "tap LocationBtn");
        Assert.Equal("当前合成区域位置数：8", TestGame.Text("LocationCurrentLv"));
        game.Do("tap LocationUpgrade");
        // The label's count follows location Lv + 7: Lv 2 opens 9 plates, so Plate8 unlocks and
        // Plate9 stays locked.
        Assert.Equal("当前合成区域位置数：9", TestGame.Text("LocationCurrentLv"));
        game.Do("tap LocationClose", "tap TurretPanelReturn", "tap BuyTurret");
        // After the panels close, play runs again at timeScale 1, and both Plate0 and Plate1 hold
        // Lv 2 turrets after the builder upgrade and the purchase.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, ItemManager.Builder.Lv);
        Assert.Equal(2, ItemManager.Location.Lv);
        Assert.Equal(0, ItemManager.Units);
        Assert.Equal(2, TestGame.Plate("Plate0").Target.Lv);
        Assert.Equal(2, TestGame.Plate("Plate1").Target.Lv);
        Assert.False(TestGame.Plate("Plate8").IsLocked);
        Assert.True(TestGame.Plate("Plate9").IsLocked);
    }

    [Fact]
    public void J14_UnlockedSlotLosesItsLockTagAndShowsItsArrowUntilUsed()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 2;
        game.Play();
        var slot = (TurretSlot) TestGame.Plate("Slot1");
        Assert.True(slot.lockedTag.activeSelf);
        Assert.False(slot.arrow.activeSelf);
        TestGame.Place("Slot0", TurretType.Type_1, 5);
        // Polls at most 100 x 0.1 s = 10 s of play, stopping as soon as the level is won and the
        // new-slot panel shows.
        for (var i = 0; i < 100 && !Shown("UnlockNewSlotPanel"); i++)
        {
            game.Run(0.1f);
        }

        Assert.Equal(3, Level.CurrentLevel);
        Assert.False(slot.IsLocked);
        // Confirming and waiting a second closes the panel; the freed slot then drops its lock tag
        // and shows its arrow.
        game.Do("tap UnlockSlotConfirm", "wait 1");
        Assert.False(Shown("UnlockNewSlotPanel"));
        Assert.False(slot.lockedTag.activeSelf);
        Assert.True(slot.arrow.activeSelf);
        game.Do("drag Slot0 Slot1");
        Assert.NotNull(slot.Target);
        // Once a turret is dragged in from Slot0, the arrow hides, and a later CheckStatus keeps
        // it hidden.
        Assert.False(slot.arrow.activeSelf);
        slot.CheckStatus();
        Assert.False(slot.arrow.activeSelf);
    }

    [Fact]
    public void DoubleDamage_LaterBoostsByVideo_GemsEveryThird_RefusedPastMax()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 26;
        game.Play();
        var gems = ItemManager.Gems;
        // The first boost is free (600 s) and the second goes by video (1200 s in all). Gems stay
        // unchanged until the third boost, which pays 10 gems and brings the total to 1800 s.
        game.Do("tap DoubleDamage", "tap DamageVideo", "tap DamageVideo");
        Assert.Contains(game.Log, l => l.Contains("[java] AdManager.ShowVideo"));
        Assert.InRange(Left("DoubleDamage"), 1195, 1200);
        Assert.True(Shown("DamageTag1"));
        Assert.False(Shown("DamageTag2"));
        Assert.Equal(gems, ItemManager.Gems);
        game.Do("tap DamageVideo");
        Assert.Equal(gems + 10, ItemManager.Gems);
        Assert.False(Shown("DamageTag0"));
        Assert.InRange(Left("DoubleDamage"), 1795, 1800);

        // 600 s more would pass the 3600 s maximum.
        TimeManager.EndTime["DoubleDamage"] = DateTime.Now.AddSeconds(3100);
        // With 3100 s left, 600 s more would make 3700 s, over the limit. So the video button is
        // disabled, and a direct Click leaves the timer at 3100 s.
        game.Run(0.05f);
        Assert.False(Btn("DamageVideo").interactable);
        TestGame.Active("DoubleDamageDialog").GetComponent<DoubleDamageDialog>().Click();
        game.Run(0.05f);
        Assert.InRange(Left("DoubleDamage"), 3095, 3100);
    }

    [Fact]
    public void Offline_CappedAtEightHours_NothingUnderFiveMinutesOrAtLevelTwo()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 12;
        game.Play();

        // Away fakes an absence of the given minutes: pause stamps OfflineStart, the test moves it
        // back, and resume works out the offline coins.
        void Away(double minutes)
        {
            game.Do("pause");
            TimeManager.OfflineStart = DateTime.Now.AddMinutes(-minutes);
            game.Do("resume");
        }

        // At level 12 the rate is (12 - 2) / 10 = 1 coin a minute, so coins equal minutes: 600
        // minutes are capped at 8 hours (480), and 5.1 minutes give 5.
        Away(600);
        Assert.Equal("480", TestGame.Text("OfflineCoins"));
        game.Do("tap OfflineClose");
        Away(5.1);
        Assert.Equal("5", TestGame.Text("OfflineCoins"));
        game.Do("tap OfflineClose");
        // Under five minutes no dialog shows; at level 2 the rate (2 - 2) is zero, so no dialog
        // shows either.
        Away(4.9);
        Assert.False(Shown("OfflineDialog"));
        Level.CurrentLevel = 2;
        Away(100);
        Assert.False(Shown("OfflineDialog"));
    }

    [Fact]
    public void MergePlates_OpenLocationLvPlusSeven_FullAtMaxLevel()
    {
        using var game = new TestGame();
        game.Play();
        var plates = Enumerable.Range(0, 12).Select(i => TestGame.Plate("Plate" + i)).ToList();
        // A fresh game opens location Lv + 7 plates: at Lv 1, plates 0 to 7 are open and 8 to 11
        // locked, and placing on a locked plate returns null.
        Assert.Equal(Enumerable.Range(0, 12).Select(i => i >= 8), plates.Select(p => p.IsLocked));
        Assert.Null(TestGame.Place("Plate8"));

        // At Lv 5, 5 + 7 = 12, so every plate is open and the dialog reports the maximum, with its
        // upgrade button disabled and its costs hidden.
        ItemManager.Location.Lv = 5;
        ItemManager.Location.Amount = 1;
        Assert.DoesNotContain(plates, p => p.IsLocked);
        DialogManager.share.ShowToolDialog(ToolItemType.Location);
        game.Run(0.05f);
        Assert.Equal("当前合成区域位置数：12", TestGame.Text("LocationCurrentLv"));
        Assert.Equal("已满级", TestGame.Text("LocationUpgradeText"));
        Assert.False(Btn("LocationUpgrade").interactable);
        Assert.False(Shown("LocationCosts"));
    }
}
