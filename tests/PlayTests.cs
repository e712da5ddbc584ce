/*
 * Checks the game's level flow: starting on the saved level's map with the saved board, wins and
 * losses moving the current level, chapter maps changing scene, buying and dragging turrets, and
 * the boss fight button. At seeds the saved levels, RunUntil steps time in 0.1 s slices until a
 * condition holds, Logged searches log lines by substring, and Saved reads a board zone stored
 * with ES3. Each test starts from a fresh TestGame and calls Play before touching the board.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// A fresh game whose saved current and best level is the one given.
    /// </summary>
    static TestGame At(int level)
    {
        // The levels are written after the game is created and before Play or Run, which callers
        // chain on the result.
        var game = new TestGame();
        PlayerPrefs.SetInt("CurrentLevel", level);
        PlayerPrefs.SetInt("BestLevel", level);
        return game;
    }

    static void RunUntil(TestGame game, Func<bool> done, float max)
    {
        // done is checked before each step and once more after the loop, so a condition not met
        // within max seconds fails the test.
        for (var t = 0f; t < max && !done(); t += 0.1f)
        {
            game.Run(0.1f);
        }

        Assert.True(done());
    }

    /// <summary>
    /// A substring match, so a line can be found by its JSON part alone.
    /// </summary>
    static bool Logged(TestGame game, string line) => game.Log.Any(l => l.Contains(line));

    /// <summary>
    /// A missing key gives null instead of an exception.
    /// </summary>
    static TurretPlateSaved[] Saved(string key) => ES3.Load<TurretPlateSaved[]>(key, (TurretPlateSaved[]) null);

    [Fact]
    public void J1_StartOpensTheSavedLevelOnItsChaptersMapWithTheSavedBoard()
    {
        using var game = At(13);
        // The saved board: BattleZone_ holds slot turrets and MergeZone plate turrets, where a
        // null entry leaves that plate empty.
        ES3.Save("BattleZone_", new[] {new TurretPlateSaved {type = TurretType.Type_1, lv = 2}});
        ES3.Save("MergeZone", new[] {null, new TurretPlateSaved {type = TurretType.Type_1, lv = 3}});
        game.Run(0.5f);
        // The host's screen size.
        Assert.Equal((721, 1560), (Screen.width, Screen.height));
        Assert.True(Logged(game, "[java] UmengTrack.TrackEvent {\"event\":\"game_init\"}"));
        Assert.True(Logged(game, "[java] AdManager.LoadVideo"));
        // Waits up to 10 s for the main panel's level text, which shows once the map has loaded.
        RunUntil(game, () => UIController.share && UIController.share.mainPanel.levelTextParent.gameObject.activeSelf, 10);
        Assert.Equal("Map2", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("GameData(Clone)"));
        Assert.Equal("关卡 13", TestGame.Text("LevelText"));
        game.Play();
        // Level 13 opens Map2 with tags for 13 to 15, the three levels of its chapter.
        Assert.Equal(new[] {"13", "14", "15"},
            UnityEngine.Object.FindObjectsOfType<LevelTag>().Select(t => t.levelText.text).OrderBy(s => s));
        Assert.Equal(2, TestGame.Plate("Slot0").Target.Lv);
        Assert.Null(TestGame.Plate("Plate0").Target);
        Assert.Equal(3, TestGame.Plate("Plate1").Target.Lv);
        // The starting coins are 200.
        Assert.Equal("200", TestGame.Text("Coins"));
        Assert.True(Logged(game, "{\"event\":\"level_start\",\"level\":13}"));
    }

    [Fact]
    public void J2_TurretOnSlotWinsLevelOnePaysKillsSavesBoardAndStartsLevelTwo()
    {
        using var game = new TestGame().Play();
        TestGame.Place("Slot0");
        // The coins go from the starting 200 to 300 after the win.
        RunUntil(game, () => Level.CurrentLevel == 2, 15);
        Assert.Equal(300, ItemManager.Coins);
        Assert.True(TestGame.Active("SuccessTag"));
        Assert.True(Logged(game, "{\"event\":\"level_success\",\"level\":1}"));
        // The board is saved by ES3 after the win, checked after a further 1.5 s.
        game.Run(1.5f);
        Assert.Equal(TurretType.Type_1, Saved("BattleZone_")[0].type);
        Assert.True(Logged(game, "{\"event\":\"level_start\",\"level\":2}"));
    }

    [Fact]
    public void J2_EnemyReachingTheKeyLosesLevelEightBackToSevenAndRestarts()
    {
        using var game = At(8).Play();
        // Losing at 8 drops to 7 but keeps the best at 8 and clears all enemies.
        RunUntil(game, () => Level.CurrentLevel == 7, 15);
        Assert.True(TestGame.Active("FailedTag"));
        Assert.Empty(GameManager.share.spawnedEnemies);
        Assert.Equal(8, Level.BestLevel);
        Assert.True(Logged(game, "{\"event\":\"level_failed\",\"level\":8}"));
        // The new start is logged only between 0.8 and 1.3 s after the loss.
        game.Run(0.8f);
        Assert.False(Logged(game, "\"level\":7"));
        game.Run(0.5f);
        Assert.True(Logged(game, "{\"event\":\"level_start\",\"level\":7}"));
        game.Play();
    }

    [Fact]
    public void J2_LosingTheChaptersFirstLevelKeepsOnlyThePreviousChaptersTags()
    {
        using var game = At(13).Play();
        // Losing at 13 drops to 12, so the map shows the previous chapter's tags, 10 to 12.
        GameManager.share.Defeat();
        game.Run(2);
        Assert.Equal(new[] {"10", "11", "12"},
            UnityEngine.Object.FindObjectsOfType<LevelTag>().Select(t => t.levelText.text).OrderBy(s => s));
    }

    [Fact]
    public void J2_WinningTheChaptersLastLevelLoadsTheNextMapWithTheBoard()
    {
        using var game = At(12).Play();
        // A level 20 turret wins level 12, the chapter's last; the board carries over to Map2 and
        // level 13.
        TestGame.Place("Slot0", TurretType.Type_1, 20);
        RunUntil(game, () => SceneManager.GetActiveScene().name == "Map2" && GameManager.share, 25);
        game.Play();
        Assert.Equal(13, Level.CurrentLevel);
        Assert.Equal(20, TestGame.Plate("Slot0").Target.Lv);
    }

    [Fact]
    public void J3_BuyTurretChargesAndFillsTheFirstFreePlateOrChargesNothing()
    {
        using var game = new TestGame().Play();
        // Each purchase costs 100 of the starting 200 coins and lands in the first empty plate at
        // level 1, with a type whose selected item is unlocked.
        game.Do("tap BuyTurret");
        Assert.Equal(100, ItemManager.Coins);
        var bought = TestGame.Plate("Plate0").Target;
        Assert.Equal(1, bought.Lv);
        Assert.True(ItemManager.selectedTurrets[bought.Type].Unlocked);
        // The third purchase, at 0 coins, places nothing.
        game.Do("tap BuyTurret", "tap BuyTurret");
        Assert.Equal(0, ItemManager.Coins);
        Assert.NotNull(TestGame.Plate("Plate1").Target);
        Assert.Null(TestGame.Plate("Plate2").Target);

        for (var i = 2; i < 8; i++)
        {
            TestGame.Place("Plate" + i);
        }

        // With Plate0 to Plate7 full, a purchase charges nothing even with coins to spare.
        ItemManager.Coins = 1000;
        game.Do("tap BuyTurret");
        Assert.Equal(1000, ItemManager.Coins);
        Assert.Null(TestGame.Plate("Plate8").Target);
    }

    [Fact]
    public void J4_DragMovesMergesGoesBackRecyclesAndShowsTheSlotCircle()
    {
        using var game = At(16).Play();
        TestGame.Place("Plate0");
        TestGame.Place("Plate1");
        TestGame.Place("Plate2", TurretType.Type_1, 3);
        // Dragging to an empty plate moves the turret; dropping a level 1 onto another level 1
        // merges them into a level 2 on the target.
        game.Do("drag Plate0 Plate3");
        Assert.Null(TestGame.Plate("Plate0").Target);
        game.Do("drag Plate3 Plate1");
        Assert.Null(TestGame.Plate("Plate3").Target);
        Assert.Equal(2, TestGame.Plate("Plate1").Target.Lv);
        // Three refused drops: onto a level 3 turret, onto Slot2 and onto Plate9; each time the
        // turret goes back to its plate at local position zero.
        game.Do("drag Plate1 Plate2", "drag Plate1 Slot2", "drag Plate1 Plate9");
        var back = TestGame.Plate("Plate1").Target;
        Assert.Equal((2, Vector3.zero), (back.Lv, back.transform.localPosition));
        Assert.Null(TestGame.Plate("Slot2").Target);

        var circle = TestGame.Plate("Slot0").GetComponent<TurretSlot>().detectCircle;
        // Sends the mouse messages by hand to check the detect circle mid-drag: over Slot0 it
        // shows at scale 3.5, and the drop hides it and moves the turret there.
        back.gameObject.SendMessage("OnMouseDown");
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(TestGame.Plate("Slot0").transform.position);
        back.gameObject.SendMessage("OnMouseDrag");
        Assert.True(circle.gameObject.activeSelf);
        Assert.Equal(3.5f, circle.localScale.x);
        back.gameObject.SendMessage("OnMouseUp");
        Assert.False(circle.gameObject.activeSelf);
        Assert.Equal(back, TestGame.Plate("Slot0").Target);
        Assert.Null(TestGame.Plate("Plate1").Target);

        Assert.True(TestGame.Active("RecyclePlate"));
        // Dropping on the recycle plate empties the slot and destroys the turret.
        game.Do("drag Slot0 RecyclePlate");
        Assert.Null(TestGame.Plate("Slot0").Target);
        Assert.False(back);
    }

    [Fact]
    public void J15_AfterLosingBelowABossTheFightBossButtonStartsIt()
    {
        using var game = At(10).Play();
        // Losing at 10 drops to 9; the button appears between 1.2 and 2.7 s after the loss.
        GameManager.share.Defeat();
        Assert.Equal(9, Level.CurrentLevel);
        game.Run(1.2f);
        Assert.Null(TestGame.Active("FightBoss"));
        game.Run(1.5f);
        Assert.True(TestGame.Active("FightBoss"));
        game.Do("tap FightBoss");
        Assert.Equal(10, Level.CurrentLevel);
        game.Run(0.3f);
        // The tap sets level 10 again and shows the boss warning, hiding the button.
        Assert.True(TestGame.Active("BossComing"));
        Assert.Null(TestGame.Active("FightBoss"));
        game.Play();
        // Level 10 starts twice: at Play and again from the button.
        Assert.Equal(2, game.Log.Count(l => l == "[java] UmengTrack.TrackPlayLevel 0 level_10"));
    }

    [Fact]
    public void WaveEmptySlotSpawnsNothingYetTheLevelIsWon()
    {
        using var game = At(2).Play();
        // Enemy slot 1 of wave2 is empty while slot 2 holds an enemy.
        var wave = Level.CurrentLevelData.wave2;
        Assert.Null(wave.GetEnemyData(1));
        Assert.NotNull(wave.GetEnemyData(2));
        TestGame.Place("Slot0", TurretType.Type_1, 5);
        RunUntil(game, () => Level.CurrentLevel == 3, 15);
        // Coins are expected as the starting 200 plus three times 30.
        Assert.Equal(200 + 3 * 30, ItemManager.Coins);
    }

    [Fact]
    public void DefeatKeepsLevelsOneAfterABoss()
    {
        using var game = At(6).Play();
        // Level 6 follows the boss at 5 and is kept on a loss.
        GameManager.share.Defeat();
        Assert.Equal(6, Level.CurrentLevel);
    }

    [Fact]
    public void CanFightBossOnlyBelowAReachedBossLevel()
    {
        using var game = At(4).Play();
        // CanFightBoss reads the prefs on each call: false at 4 with best 4, true once best is 5,
        // false again when current is 3.
        Assert.False(Level.CanFightBoss);
        PlayerPrefs.SetInt("BestLevel", 5);
        Assert.True(Level.CanFightBoss);
        PlayerPrefs.SetInt("CurrentLevel", 3);
        Assert.False(Level.CanFightBoss);
    }

    [Fact]
    public void RefusedDragsLeaveTheTurretInPlace()
    {
        using var game = new TestGame().Play();
        var busy = TestGame.Place("Plate0");
        var other = TestGame.Place("Plate1");
        // A turret that is not ready can neither be dragged nor take a merge: both drops leave the
        // board as it was and its level at 1.
        busy.IsReady = false;
        game.Do("drag Plate0 Plate2");
        Assert.Equal(busy, TestGame.Plate("Plate0").Target);
        game.Do("drag Plate1 Plate0");
        Assert.Equal((other, 1), (TestGame.Plate("Plate1").Target, busy.Lv));
    }
}
