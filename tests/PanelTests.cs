/*
 * Drives the game's menus through a TestGame host and checks what they show and grant: the turret
 * panel's card dialog with select and upgrade, the shop's store items, chests and their reveal
 * panel, guide steps, and the tracking and ad calls that reach the Java side as log lines. Each
 * test builds a fresh TestGame in a using block and sets saved prefs or Level.CurrentLevel before
 * Play. It then alternates taps through game.Do with timed game.Run steps, so that checks made
 * each frame can catch up. The static helpers at the top look up items, active objects and buttons
 * by name for all tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PanelTests
{
    /// <summary>
    /// Hands back the item held by ItemManager, the same object the selected-turret table holds
    /// after Select, so setting its Lv or Amount in a test changes what the panels show.
    /// </summary>
    static TurretItem T(string id) => ItemManager.GetTurretItem(id);

    /// <summary>
    /// True when TestGame.Active finds an active object of that name; the tests use it to check
    /// whether a panel or marker is showing.
    /// </summary>
    static bool On(string name) => TestGame.Active(name) != null;

    // The free gems' last claim 301 s ago (wall clock): its cooldown is over.
    static void CoolDown() => ShopManager.share.storeDatas[StoreItemType.Gem][0].LastDateTime = DateTime.Now.AddSeconds(-301);

    /// <summary>
    /// Only active buttons are found, and First throws when none matches, so a missing or hidden
    /// button fails the test with an exception rather than an assertion.
    /// </summary>
    static Button Btn(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name);

    // Taps the turret panel's card of the item, one frame.
    [Fact]
    public void J10_TurretPanelCardsInfoSelectAndUpgrade()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 10;
        // Four saved Rare cards, read at Play; the upgrade row later shows them as "4/2".
        PlayerPrefs.SetInt("Amount_Type_1_Rare", 4);
        game.Play();
        var rare = T("Type_1_Rare");
        // The old turret is kept so the test can see it destroyed after Select; Unity's bool test
        // on a destroyed object is false.
        var old = TestGame.Place("Slot0", TurretType.Type_1, 3);
        TestGame.Place("Plate0", TurretType.Type_2);
        // The Type_2 turret on Plate0 is kept to prove that Select leaves other types untouched.
        var other = TestGame.Plate("Plate0").Target;
        // The Turret button stays locked at level 10 and works after the level is raised to 11 and
        // a short run.
        game.Run(0.1f);
        Assert.False(Btn("TurretBtn").interactable);
        Level.CurrentLevel = 11;
        game.Run(0.04f);
        game.Do("tap TurretBtn");
        // An open panel pauses play by setting Time.timeScale to 0.
        Assert.Equal(0, Time.timeScale);
        // Every turret type gets its own Cards_ container holding three cards.
        Assert.All(ItemManager.inst.Turrets.Keys, t => Assert.Equal(3, TestGame.Active("Cards_" + t).GetComponentsInChildren<TurretCard>().Length));

        // The indexed name picks the card that the title check below shows to be the Type_1 Rare.
        game.Do("tap TurretCard(Clone) 2");
        Assert.Equal("Type_1 Rare", TestGame.Text("InfoTitle"));
        var info = TestGame.Active("TurretInfoDialog");
        var bars = info.GetComponentsInChildren<TurretBasePropertyBar>();
        Assert.Equal(4, bars.Length);
        // The damage bar shows the current value and the gain at the next level, the gain visible
        // because the item is below its top level.
        Assert.Contains(bars, b => b.propertyName.text == "攻击伤害" && b.value.text == "20" && b.nextValue.text == "+5" && b.nextValue.gameObject.activeSelf);
        // Two extra property bars, compared in their display order.
        Assert.Equal(new[] {"5星解锁", "3星解锁"}, info.GetComponentsInChildren<TurretExtraPropertyBar>().Select(b => b.descText.text));
        // Both combat power labels must be the item's own values as text, so they stay in step
        // with how the item computes them.
        Assert.Equal(rare.CombatPower.ToString(), TestGame.Text("CombatPower"));
        Assert.Equal(rare.NextCombatPower.ToString(), TestGame.Text("NextCombatPower"));

        // Select: the board's Type_1 turrets are replaced, at their level; others stay.
        game.Do("tap Select");
        Assert.Same(rare, ItemManager.selectedTurrets[TurretType.Type_1]);
        // Select destroys the old board turret and puts a new object on Slot0 that keeps level 3.
        Assert.False(old);
        var now = TestGame.Plate("Slot0").Target;
        Assert.True(now && now.Type == TurretType.Type_1 && now.Lv == 3);
        Assert.Same(other, TestGame.Plate("Plate0").Target);
        // After Select the dialog swaps its Select button for the selected marker.
        Assert.True(On("InfoSelected"));
        Assert.False(On("Select"));

        // Upgrade charges what it showed: 2 cards and 40 units, the cost of level 1.
        Assert.Equal("4/2", TestGame.Text("UpgradeCards"));
        // Each text is held over needed: 100 units held against a cost of 40.
        Assert.Equal("100/40", TestGame.Text("UpgradeCosts"));
        game.Do("tap Upgrade");
        // Traced: Lv goes from 1 to 2, cards 4 − 2 = 2, units 100 − 40 = 60.
        Assert.Equal(2, rare.Lv);
        Assert.Equal(2, rare.Amount);
        Assert.Equal(60, ItemManager.Units);
        // What is left cannot pay for the next level, so the button is disabled and the text shows
        // the shortage message.
        Assert.False(Btn("Upgrade").interactable);
        Assert.Equal("材料不足", TestGame.Text("UpgradeText"));

        // At the top level: "已满级", and the properties still shown.
        game.Do("tap InfoClose");
        // The item is changed directly while the dialog is closed; reopening the card rebuilds the
        // dialog from the item, so the top-level state shows even with ample cards and units.
        rare.Lv = 5;
        ItemManager.Units = 1000;
        rare.Amount = 99;
        game.Do("tap TurretCard(Clone) 2");
        Assert.Equal("已满级", TestGame.Text("UpgradeText"));
        Assert.False(Btn("Upgrade").interactable);
        Assert.Equal(4, TestGame.Active("TurretInfoDialog").GetComponentsInChildren<TurretBasePropertyBar>().Length);
        // Closing the dialog and then the panel brings timeScale back to 1.
        game.Do("tap InfoClose", "tap TurretPanelReturn");
        Assert.Equal(1, Time.timeScale);

        // The replaced turret hits with the Rare's damage: 40 at Lv.5, +20 % unlocked at Lv.3, times its own Lv.3.
        game.Run(2);
        var numbers = TestGame.Active("DamageTexts").GetComponentsInChildren<DamageText>();
        Assert.NotEmpty(numbers);
        // 144 traces as 40 × 1.2 × 3; 216 is 1.5 times that, the only other value allowed.
        Assert.All(numbers, n => Assert.Contains(n.damageText.text, new[] {"144", "216"}));
    }

    // Taps the chest panel until every card is revealed and the grid shows.
    static void RevealAll(TestGame game)
    {
        // At most 30 taps, each followed by 0.2 s so the reveal can advance; a panel that never
        // reaches the grid ends the loop instead of hanging, and callers then check what is
        // showing.
        for (var i = 0; i < 30 && !On("CardGrid"); i++)
        {
            game.Do("tap OpenChestPanel");
            game.Run(0.2f);
        }
    }

    [Fact]
    public void J12_ShopItemsKingChestAndFreeChest()
    {
        using var game = new TestGame();
        // The shop button is locked at level 13 and works once the level is 14 and a short run has
        // refreshed it.
        Level.CurrentLevel = 13;
        game.Play();
        Assert.False(Btn("ShopBtn").interactable);
        Level.CurrentLevel = 14;
        game.Run(0.04f);
        game.Do("tap ShopBtn");
        Assert.Equal(0, Time.timeScale);
        // Play resumes only when the last open panel closes, whichever closes first.
        game.Do("tap TurretBtn", "tap ShopPanelReturn");
        Assert.Equal(0, Time.timeScale);
        game.Do("tap TurretPanelReturn");
        Assert.Equal(1, Time.timeScale);
        game.Do("tap ShopBtn");

        // Store item: the first claim is free, then one by video each cooldown, three a day.
        game.Do("tap free_gemsGet");
        Assert.Equal(70, ItemManager.Gems);
        Assert.DoesNotContain(game.Log, l => l.Contains("ShowVideo"));
        Assert.True(On("free_gemsCdPanel"));
        // The countdown must show minutes 04 or 05, as it does right after a claim.
        Assert.Matches("^0[45]:[0-5][0-9]$", TestGame.Text("free_gemsCd"));
        Assert.False(Btn("free_gemsGet").interactable);
        // Claims two and three: after each cooldown the video option shows 2 then 1 remaining,
        // gems reach 90 then 110, and the ShowVideo count rises to 1 then 2.
        for (var i = 2; i <= 3; i++)
        {
            CoolDown();
            game.Run(0.04f);
            Assert.True(On("free_gemsVideo"));
            Assert.Equal("今日剩余次数" + (4 - i), TestGame.Text("free_gemsFreeRemaining"));
            game.Do("tap free_gemsGet");
            Assert.Equal(50 + 20 * i, ItemManager.Gems);
            Assert.Equal(i - 1, game.Log.Count(l => l.Contains("[java] AdManager.ShowVideo")));
        }

        // After the third claim's cooldown the daily three are used, so the item shows sold out
        // and stays disabled.
        CoolDown();
        game.Run(0.04f);
        Assert.True(On("free_gemsSoldOut"));
        Assert.False(Btn("free_gemsGet").interactable);

        // Bought with gems once the free claim is taken.
        game.Do("tap unitsGet", "tap unitsGet");
        Assert.Equal(300, ItemManager.Units);
        Assert.Equal(90, ItemManager.Gems);

        // The free chest opens the builder chest by video (fixed at level 14).
        game.Do("tap FreeChestBtn");
        Assert.True(On("OpenChestPanel"));
        Assert.Equal(1, T("Type_2_Common").Amount);
        Assert.Equal(1, ItemManager.Builder.Amount);
        Assert.Equal(3, game.Log.Count(l => l.Contains("[java] AdManager.ShowVideo")));
        Assert.True(On("FreeChestCdPanel"));
        RevealAll(game);
        game.Do("tap ChestClose");

        // The King chest: bought with gems below its unlock level ...
        Assert.True(On("KingChestLocked"));
        Assert.Equal("30", TestGame.Text("KingChestPrice"));
        var g = ItemManager.Gems;
        game.Do("tap KingChestBtn");
        Assert.InRange(ItemManager.Gems, g - 30, g - 20); // the chest may hold 5 to 10 gems
        Assert.True(On("OpenChestPanel"));
        RevealAll(game);
        game.Do("tap ChestClose");

        // ... and by video from it, then cooling down.
        Level.CurrentLevel = 20;
        game.Run(0.04f);
        Assert.True(On("KingChestVideo"));
        Assert.False(On("KingChestPricePanel"));
        g = ItemManager.Gems;
        game.Do("tap KingChestBtn");
        // Opening by video costs no gems, so only the chest's own gems can be added.
        Assert.InRange(ItemManager.Gems, g, g + 10);
        Assert.True(On("OpenChestPanel"));
        // After opening, the cooldown panel shows and the price panel is back on.
        Assert.True(On("KingChestCdPanel"));
        Assert.True(On("KingChestPricePanel"));
    }

    [Fact]
    public void ClaimRefusedWhenGemsAreShort()
    {
        // Nine gems fall short of both the tech item and the King chest: neither grants anything,
        // no chest opens and no cost event is logged.
        using var game = new TestGame();
        Level.CurrentLevel = 14;
        // The saved gem amount, read at Play.
        PlayerPrefs.SetInt("Amount_gem", 9);
        game.Play();
        game.Do("tap ShopBtn", "tap techGet", "tap KingChestBtn");
        Assert.Equal(9, ItemManager.Gems);
        Assert.Equal(0, ItemManager.TechFragments);
        Assert.False(On("OpenChestPanel"));
        Assert.DoesNotContain(game.Log, l => l.Contains("cost_currency"));

        // Just enough is enough.
        ItemManager.Gems = 10;
        game.Do("tap techGet");
        Assert.Equal(0, ItemManager.Gems);
        Assert.Equal(5, ItemManager.TechFragments);
    }

    [Fact]
    public void J13_OpenChestRevealsGridUnlocksAndExtraCard()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 14;
        game.Play();
        // All turret items across types, flattened; the locked ones are noted before the chest
        // opens, so its unlocks can be found.
        var turrets = ItemManager.inst.Turrets.Values.SelectMany(l => l).ToList();
        var locked = turrets.Where(t => !t.Unlocked).ToList();
        var units = ItemManager.Units;
        game.Do("tap ShopBtn", "tap KingChestBtn");

        // Granted at once: 6 turret cards, 20 to 50 units.
        Assert.Equal(1 + 6, turrets.Sum(t => t.Amount));
        Assert.InRange(ItemManager.Units - units, 20, 50);
        // Icons of the turrets the chest unlocked, kept to compare with the unlock panels after
        // closing.
        var fresh = locked.Where(t => t.Unlocked).Select(t => t.icon).ToList();
        Assert.True(fresh.Count >= 2);

        // Each tap reveals the next card, then the grid of all.
        var panel = TestGame.Active("OpenChestPanel").transform;
        var shown = new List<string>();
        // Up to 20 taps; until the grid appears exactly one card sits on the panel, and its name
        // is recorded in reveal order.
        for (var i = 0; i < 20; i++)
        {
            game.Do("tap OpenChestPanel");
            game.Run(0.2f);
            if (On("CardGrid")) break;
            var cards = Enumerable.Range(0, panel.childCount).Select(panel.GetChild).Select(c => c.GetComponent<CardBase>()).Where(c => c).ToList();
            Assert.Single(cards);
            shown.Add(cards[0].nameText.text);
        }

        // A function, because the grid is read again after the extra card.
        Func<string[]> grid = () => TestGame.Active("Cards").GetComponentsInChildren<CardBase>().Select(c => c.nameText.text).ToArray();
        // The grid lists the revealed cards in the same order.
        Assert.Equal(shown, grid());

        // The extra card for a video: granted and shown with the others.
        var before = ItemManager.inst.Consumables.Values.Cast<GameItem>().Concat(turrets).ToDictionary(t => t, t => t.Amount);
        game.Do("tap AdditionCard");
        game.Run(0.04f);
        Assert.Equal(shown.Count + 1, grid().Length);
        Assert.False(On("AdditionCard"));
        var extra = TestGame.Active("Cards").GetComponentsInChildren<CardBase>().Last();
        // Exactly one item changed; the last grid card names it and shows the gained count as "x"
        // plus the difference.
        var got = Assert.Single(before.Keys, t => t.Amount != before[t]);
        Assert.Equal(got.displayName, extra.nameText.text);
        Assert.Equal("x" + (got.Amount - before[got]), extra.countText.text);

        // Closing shows an unlock panel for each new turret in turn (once play runs again).
        game.Do("tap ChestClose", "tap ShopPanelReturn");
        var unlocked = new List<Sprite>();
        for (var i = 0; i < 10; i++)
        {
            game.Run(1.1f);
            if (!On("UnlockNewTurretPanel")) break;
            unlocked.Add(TestGame.Active("TurretImage").GetComponent<Image>().sprite);
            game.Do("tap UnlockTurretConfirm");
        }

        // Sorted by name, so only the set of icons is checked, not the order they came in.
        Assert.Equal(fresh.OrderBy(s => s.name), unlocked.OrderBy(s => s.name));
    }

    [Fact]
    public void BossLevelFiveWonOpensTheFixedBoss1ChestAtLevelSix()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 5;
        game.Play();
        // A level 10 turret on Slot0 to win the boss level.
        TestGame.Place("Slot0", TurretType.Type_1, 10);
        // Up to 30 s in 0.1 s steps until the chest panel opens, confirming any slot unlock dialog
        // that would otherwise block it.
        for (var i = 0; i < 300 && !On("OpenChestPanel"); i++)
        {
            game.Run(0.1f);
            if (On("UnlockSlotConfirm")) game.Do("tap UnlockSlotConfirm");
        }

        Assert.Equal(6, Level.CurrentLevel);
        Assert.True(On("OpenChestPanel"));
        var turrets = ItemManager.inst.Turrets.Values.SelectMany(l => l).ToList();
        // The fixed Boss1 contents: three cards, two Type_1_Common and one Type_4_Common, and no
        // builder or location card.
        Assert.Equal(3, turrets.Sum(t => t.Amount));
        Assert.Equal(2, T("Type_1_Common").Amount);
        Assert.Equal(1, T("Type_4_Common").Amount);
        Assert.Equal(0, ItemManager.Builder.Amount + ItemManager.Location.Amount);

        // Only Type_4 is announced as new.
        RevealAll(game);
        game.Do("tap ChestClose");
        game.Run(1.1f);
        Assert.Same(T("Type_4_Common").icon, TestGame.Active("TurretImage").GetComponent<Image>().sprite);
        game.Do("tap UnlockTurretConfirm");
        // After the confirm, another 1.1 s brings no second unlock panel.
        game.Run(1.1f);
        Assert.False(On("UnlockNewTurretPanel"));
    }

    [Fact]
    public void ChestContentsDrawnWithGuarantees()
    {
        using var game = new TestGame();
        game.Play();
        // Location is set to its maxLv, and the loop then checks it is never drawn.
        ItemManager.Location.Lv = ItemManager.Location.maxLv;
        // Forty draws because the contents are random; every draw must keep every rule below.
        for (var n = 0; n < 40; n++)
        {
            var c = ChestManager.inst.CalculateChestContent(ChestType.King);
            // No item id appears twice.
            Assert.Equal(c.Count, c.Select(d => d.itemId).Distinct().Count());
            var cards = c.Where(d => ItemManager.GetTurretItem(d.itemId) != null).ToList();
            var rarity = cards.Select(d => ItemManager.GetTurretItem(d.itemId).rarity).ToList();
            Assert.Equal(6, cards.Sum(d => d.count));
            // Six turret cards with rarities in ascending order, ending on Epic and including a
            // Rare; units between 20 and 50; builder cards, when present, 1 or 2.
            Assert.Equal(rarity.OrderBy(r => r), rarity);
            Assert.Equal(TurretRarity.Epic, rarity.Last());
            Assert.Contains(TurretRarity.Rare, rarity);
            Assert.InRange(c.Single(d => d.itemId == "unit").count, 20, 50);
            Assert.All(c.Where(d => d.itemId == "builder"), d => Assert.InRange(d.count, 1, 2));
            Assert.DoesNotContain(c, d => d.itemId == "location");
        }

        // The builder chest at level 14 holds its fixed cards only.
        Level.CurrentLevel = 14;
        // Currency entries are filtered out, so only the cards are compared, with their counts and
        // order.
        var b = ChestManager.inst.CalculateChestContent(ChestType.Builder).Where(d => d.itemId != "gem" && d.itemId != "unit" && d.itemId != "coin");
        Assert.Equal(new[] {"builder:1", "Type_2_Common:1", "Type_3_Common:1"}, b.Select(d => d.itemId + ":" + d.count));
    }

    [Fact]
    public void J16_GuideShowsTheFirstStepNotDone()
    {
        using var game = new TestGame();
        // Best level 11 is set before Play.
        PlayerPrefs.SetInt("BestLevel", 11);
        game.Play();
        game.Do("tap TurretBtn");
        // Of guides 4, 6, 7 and 8, only the first unfinished one, 4, is showing.
        Assert.Equal(new[] {"Guide4"}, new[] {"Guide4", "Guide6", "Guide7", "Guide8"}.Where(On));
        GuideManager.inst.FinishGuide(4);
        GuideManager.inst.FinishGuide(7);
        // With 4 and 7 finished, 6 shows and 8 does not; finishing a step stores Guide_ and its
        // number as 1 in PlayerPrefs.
        Assert.Equal(new[] {"Guide6"}, new[] {"Guide4", "Guide6", "Guide7", "Guide8"}.Where(On));
        Assert.Equal(1, PlayerPrefs.GetInt("Guide_7"));
    }

    /// <summary>
    /// Lets expected JSON be written with single quotes instead of escaped double quotes.
    /// </summary>
    static string J(string json) => json.Replace('\'', '"');

    /// <summary>
    /// Each event must appear as an exact log line for both Java trackers: UmengTrack uses
    /// TrackEventValue when the event carries a value and TrackEvent otherwise, while TrackHelper
    /// always uses TrackEvent.
    /// </summary>
    static void Sent(TestGame game, string json, bool value = false)
    {
        Assert.Contains("[java] UmengTrack.TrackEvent" + (value ? "Value " : " ") + J(json), game.Log);
        Assert.Contains("[java] TrackHelper.TrackEvent " + J(json), game.Log);
    }

    [Fact]
    public void J17_TrackingReachesTheJavaSide()
    {
        using var game = new TestGame();
        PlayerPrefs.SetInt("BestLevel", 14);
        PlayerPrefs.SetInt("Amount_Type_1_Common", 2);
        game.Play();
        Sent(game, "{'event':'game_init'}");
        // TrackPlayLevel codes as logged in this test: 0 at a level's start, 2 when it is lost, 1
        // when it is won.
        Assert.Contains("[java] UmengTrack.TrackPlayLevel 0 level_1", game.Log);
        Sent(game, "{'event':'level_start','level':1}");

        // The free units claim reports 100 units gained, the paid one 20 gems spent.
        game.Do("tap ShopBtn", "tap unitsGet", "tap unitsGet", "tap free_gemsGet");
        Sent(game, "{'event':'get_currency','type':'Unit','reason':'Free For Video','value':100}", true);
        Sent(game, "{'event':'cost_currency','type':'Gem','reason':'Buy items Unit','value':20}", true);
        CoolDown();
        game.Run(0.04f);
        // The second free gems claim goes through a video, logged as click, start and an end with
        // value 1.
        game.Do("tap free_gemsGet");
        Sent(game, "{'event':'video_click','desc':'FreeGems'}");
        Sent(game, "{'event':'video_start','desc':'FreeGems'}");
        Sent(game, "{'event':'video_end','desc':'FreeGems','value':1}", true);
        game.Do("tap ShopPanelReturn", "tap TurretBtn");
        // The unindexed card is Type_1_Common; its upgrade costs 40 units and reports level 2.
        game.Do("tap TurretCard(Clone)", "tap Upgrade");
        Sent(game, "{'event':'cost_currency','type':'Unit','reason':'Upgrade Turret Type_1 Common','value':40}", true);
        Sent(game, "{'event':'turret_level_up','id':'Type_1_Common','value':2}", true);
        Assert.Contains("[java] UmengTrack.TrackLevelUp 2", game.Log);
        game.Do("tap InfoClose", "tap TurretPanelReturn");

        // No turret: the level is lost; then won with one.
        game.Run(12);
        Assert.Contains("[java] UmengTrack.TrackPlayLevel 2 level_1", game.Log);
        Sent(game, "{'event':'level_failed','level':1}");
        TestGame.Place("Slot0", TurretType.Type_1, 5);
        game.Run(12);
        Assert.Contains("[java] UmengTrack.TrackPlayLevel 1 level_1", game.Log);
        Sent(game, "{'event':'level_success','level':1}");
    }

    [Fact]
    public void J18_AdBridgeReachesTheJavaSide()
    {
        // Play returns the game, so it can be started in the using line.
        using var game = new TestGame().Play();
        Assert.Contains("[java] AdManager.LoadVideo", game.Log);
        Assert.Contains("[java] UnityPlayerActivity.LoadVideo", game.Log);
        var ad = AdManager.GetInstance();
        ad.ShowBanner(true);
        ad.HideBanner();
        ad.ShowInterstitial();
        // Each call logs one Java line, in call order.
        Assert.Equal(new[] {"[java] AdManager.ShowBanner true", "[java] AdManager.HideBanner", "[java] AdManager.ShowInterstitial"}, game.Log.TakeLast(3));
        Assert.True(ad.HasVideo());
        Assert.True(ad.HasBanner());
        Assert.Equal("1.0.0", AndroidAssistant.GetVersionName());
        var played = 0;
        // PlayVideo logs its Java call at once but runs the callback only during the next run,
        // exactly once.
        PlatformAssistant.inst.PlayVideo(() => played++);
        Assert.Equal("[java] UnityPlayerActivity.PlayVideo", game.Log.Last());
        game.Run(0.1f);
        Assert.Equal(1, played);
    }

    [Fact]
    public void VideoRewardsComeOnlyWithTheAnswer()
    {
        using var game = new TestGame();
        Level.CurrentLevel = 14;
        game.Play();
        game.Do("tap ShopBtn", "tap free_gemsGet");
        CoolDown();
        game.Run(0.04f);
        // Invoking the button directly shows the reward waits for the video answer: gems stay 70
        // until a run, rise to 90 once, and stay there.
        Btn("free_gemsGet").onClick.Invoke();
        Assert.Equal(70, ItemManager.Gems);
        game.Run(0.04f);
        Assert.Equal(90, ItemManager.Gems);
        game.Run(0.5f);
        Assert.Equal(90, ItemManager.Gems);

        // The free chest opens, and the extra card comes, on the answer.
        Btn("FreeChestBtn").onClick.Invoke();
        Assert.False(On("OpenChestPanel"));
        game.Run(0.04f);
        Assert.True(On("OpenChestPanel"));
        RevealAll(game);
        var cards = TestGame.Active("Cards").transform.childCount;
        // The extra card button stays on until the answer arrives, then hides as the grid gains
        // one child.
        Btn("AdditionCard").onClick.Invoke();
        Assert.True(On("AdditionCard"));
        game.Run(0.1f);
        Assert.False(On("AdditionCard"));
        Assert.Equal(cards + 1, TestGame.Active("Cards").transform.childCount);
    }
}
