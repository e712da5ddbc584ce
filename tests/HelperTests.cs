/*
 * Direct checks of the game's helpers: number formatting and random picks in Utils, and time
 * formatting, week bounds and saved end times in TimeManager and TimeController. Further checks
 * cover saved slot flags and typed loads, the turret property list, turret item levels and costs,
 * ItemManager lookups and selection, chest profile registration and sound playback. Most tests
 * create a TestGame without playing it and call static helpers straight away; those that need
 * loaded items or scene objects call Play first. Checks of 100 s end times allow 98 to 100,
 * because whole seconds and elapsed time can shave the remainder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using P = TurretPropertyType;

public class HelperTests
{
    [Fact]
    public void J19_UtilsSymbolsAndRandom()
    {
        using var game = new TestGame();
        // numberSymbols holds 681 entries. Values under 1000 round to whole numbers (-5.7 gives
        // -6). Larger ones show at most two decimals with a suffix and no trailing zero: 1234.5678
        // gives 1.23K, 1500000 gives 1.5M, and 1e15 gives 1AA.
        Assert.Equal(681, Utils.numberSymbols.Length);
        Assert.Equal("999", Utils.ConvertToSymbol(999));
        Assert.Equal("-6", Utils.ConvertToSymbol(-5.7));
        Assert.Equal("-1K", Utils.ConvertToSymbol(-1234));
        Assert.Equal("1K", Utils.ConvertToSymbol(1000));
        Assert.Equal("1.23K", Utils.ConvertToSymbol(1234.5678));
        Assert.Equal("1.5M", Utils.ConvertToSymbol(1500000));
        Assert.Equal("1AA", Utils.ConvertToSymbol(1e15));
        // NaN and infinity come back as their plain ToString text; double.MaxValue * 2 overflows
        // to positive infinity.
        Assert.Equal(double.NaN.ToString(), Utils.ConvertToSymbol(double.NaN));
        Assert.Equal(double.PositiveInfinity.ToString(), Utils.ConvertToSymbol(double.MaxValue * 2));

        Assert.Null(Utils.GetRandom<string>(null));
        Assert.Null(new List<string>().GetRandom());
        Assert.Equal("a", new[] {"a"}.GetRandom());
        // Three hundred draws from three items miss one with a chance of about 3 x (2/3)^300, so
        // seeing all three shows that each item can be picked.
        var drawn = Enumerable.Range(0, 300).Select(_ => new[] {"a", "b", "c"}.GetRandom()).ToHashSet();
        Assert.True(drawn.SetEquals(new[] {"a", "b", "c"}));
    }

    [Fact]
    public void J19_TimeManagerStaticsEndTimeAndTimeController()
    {
        using var game = new TestGame();
        // 3725 s = 1 h 2 min 5 s; the TimeString form drops the hours when they are zero, so 125 s
        // gives 02:05.
        Assert.Equal("01:02:05", TimeManager.ConvertSecondsToHms(3725));
        Assert.Equal("00:02:05", TimeManager.ConvertSecondsToHms(125));
        Assert.Equal("01:02:05", TimeManager.ConvertSecondsToHmsTimeString(3725));
        Assert.Equal("02:05", TimeManager.ConvertSecondsToHmsTimeString(125));

        // Weeks run Monday to Sunday: a Sunday maps back to the Monday six days before, and the
        // time of day, 10:30, is kept.
        var monday = new DateTime(2024, 6, 3, 10, 30, 0);
        var wednesday = monday.AddDays(2);
        var sunday = monday.AddDays(6);
        Assert.Equal(monday, TimeManager.GetMondayDate(sunday));
        Assert.Equal(monday, TimeManager.GetMondayDate(monday));
        Assert.Equal(monday, TimeManager.GetMondayDate(wednesday));
        Assert.Equal(sunday, TimeManager.GetSundayDate(monday));
        Assert.Equal(sunday, TimeManager.GetSundayDate(sunday));
        Assert.Equal(DayOfWeek.Monday, TimeManager.GetMondayDate().DayOfWeek);
        Assert.Equal(DayOfWeek.Sunday, TimeManager.GetSundayDate().DayOfWeek);

        Assert.Equal(0, TimeManager.GetLeftTime(""));
        // DateTime.ToString drops the fraction of a second, so a time 100 s ahead can read 99, or
        // 98 after a slow step; an empty or past time gives 0.
        Assert.Equal(0, TimeManager.GetLeftTime(DateTime.Now.AddHours(-1).ToString()));
        Assert.InRange(TimeManager.GetLeftTime(DateTime.Now.AddSeconds(100).ToString()), 98, 100);

        var def = new DateTime(2020, 1, 1);
        // A key never saved gives the default; a date saved as a string through PlayerPrefs is
        // parsed back.
        Assert.Equal(def, TimeManager.GetSaveDateTime("Day", def));
        PlayerPrefs.SetString("Day", monday.ToString());
        Assert.Equal(monday, TimeManager.GetSaveDateTime("Day", def));

        // EndTime: Easy Save under "ET_"; a past or unset end reads as now, so 0 s remain.
        var before = DateTime.Now;
        Assert.Equal(0, TimeManager.RemainingTime("Boost"));
        TimeManager.EndTime["Boost"] = DateTime.Now.AddSeconds(100);
        Assert.InRange(TimeManager.RemainingTime("Boost"), 98, 100);
        Assert.True(ES3.KeyExists("ET_Boost"));
        // An end set in the past is stored as no earlier than the moment of the call, so it reads
        // back at or after "before" and leaves 0 s.
        TimeManager.EndTime["Old"] = before.AddHours(-1);
        Assert.True(TimeManager.EndTime["Old"] >= before);
        Assert.Equal(0, TimeManager.RemainingTime("Old"));

        // TimeController: the same through PlayerPrefs under "EndTime_".
        var tc = new TimeController();
        // tc[key] gives a per-key entry whose RemainingTime is 0 until its EndTime is set.
        Assert.Equal(0, tc["Shop"].RemainingTime);
        tc["Shop"].EndTime = DateTime.Now.AddSeconds(100);
        Assert.InRange(tc["Shop"].RemainingTime, 98, 100);
        Assert.True(PlayerPrefs.HasKey("EndTime_Shop"));
        tc["Old"].EndTime = before.AddHours(-1);
        Assert.True(tc["Old"].EndTime >= before);
        Assert.Equal(0, tc["Old"].RemainingTime);
    }

    [Fact]
    public void J19_TurretSlotSavedAndSaveDataLoad()
    {
        using var game = new TestGame();
        // Slots 3 and 4 start locked and new; clearing slot 3's flags leaves slot 4 as it was.
        var slots = new TurretSlotSaved();
        Assert.True(slots[3].IsLocked);
        Assert.True(slots[3].IsNew);
        slots[3].IsLocked = false;
        slots[3].IsNew = false;
        Assert.False(slots[3].IsLocked);
        Assert.False(slots[3].IsNew);
        Assert.True(slots[4].IsLocked);
        Assert.True(slots[4].IsNew);

        // Slot 3's lock flag was saved under Slot_IsLocked_3, so the load ignores the true
        // default. A missing key, or a string stored where an int is asked for, gives the default
        // 7.
        Assert.False(SaveData.Load("Slot_IsLocked_3", true));
        Assert.Equal(7, SaveData.Load("Missing", 7));
        ES3.Save("Text", "abc");
        Assert.Equal(7, SaveData.Load("Text", 7));
    }

    [Fact]
    public void J19_TurretPropertyList()
    {
        using var game = new TestGame();
        var list = new TurretPropertyList();
        var dmg = new TurretPropertyValue(P.Damage, 10) {maxValue = 50, isDisplay = true};
        list[P.Damage] = dmg; // missing: a copy of type, value and maxValue is appended
        Assert.Equal(1, list.Count);
        Assert.NotSame(dmg, list[0]);
        Assert.Equal((P.Damage, 10f, 50f, false), (list[0].type, list[0].value, list[0].maxValue, list[0].isDisplay));
        list[P.Damage] = dmg; // present: replaced by the instance itself
        Assert.Equal(1, list.Count);
        Assert.Same(dmg, list[P.Damage]);
        Assert.Same(dmg, list.Find(P.Damage));
        Assert.True(list.ContainType(P.Damage));

        var speed = list[P.ShootSpeed]; // missing: a zero entry that is not added
        Assert.Equal((P.ShootSpeed, 0f), (speed.type, speed.value));
        speed.value = 5;
        // The zero entry is detached: setting its value neither stores it nor changes what the
        // list returns next.
        Assert.Equal(0f, list[P.ShootSpeed].value);
        Assert.Equal(1, list.Count);
        Assert.False(list.ContainType(P.ShootSpeed));
        Assert.Null(list.Find(P.ShootSpeed));

        // Remove takes an index, not a property type; index 0 removes the damage entry.
        list.Remove(0);
        Assert.Equal(0, list.Count);
        Assert.False(list.ContainType(P.Damage));
    }

    [Fact]
    public void J19_TurretItemNamesAndProperties()
    {
        // Every property type has a distinct, non-empty display name; 99, outside the enum, gives
        // an empty string.
        var names = Enum.GetValues<P>().Select(TurretItem.GetPropertyName).ToList();
        Assert.DoesNotContain("", names);
        Assert.Equal(names.Count, names.Distinct().Count());
        Assert.Equal("攻击伤害", TurretItem.GetPropertyName(P.Damage));
        Assert.Equal("伤害范围", TurretItem.GetPropertyName(P.DamageRange));
        Assert.Equal("", TurretItem.GetPropertyName((P) 99));

        // After Play, Type_1_Common starts unlocked at Lv 1 and Type_2_Common locked; setting a
        // level saves it under "Lv_" plus the key and unlocks the item.
        using var game = new TestGame().Play();
        var item = ItemManager.GetTurretItem("Type_1_Common");
        var other = ItemManager.GetTurretItem("Type_2_Common");
        Assert.Equal(1, item.Lv);
        Assert.True(item.Unlocked);
        Assert.False(other.Unlocked);
        other.Lv = 2;
        Assert.Equal(2, PlayerPrefs.GetInt("Lv_Type_2_Common"));
        Assert.True(other.Unlocked);

        // Entry Lv of upgradeConsumes is the cost from Lv to Lv + 1.
        Assert.Equal((2, 40), (item.UpgradeConsume.cards, item.UpgradeConsume.units));
        // Upgrading needs both 2 cards and 40 units: with 2 cards but 39 units it is refused.
        Assert.False(item.CanUpgrade); // 1 card of 2
        item.Amount = 2;
        Assert.True(item.CanUpgrade);
        ItemManager.Units = 39;
        Assert.False(item.CanUpgrade);
        ItemManager.Units = 100;
        // Damage goes from 10 at Lv 1 to 15 at Lv 2; combat power is 120 for the common item and
        // 240 for the rare one.
        Assert.Equal(10f, item.CurrentBaseProperties[P.Damage].value);
        Assert.Equal(15f, item.NextBaseProperties[P.Damage].value);
        Assert.Equal(120, item.CombatPower);
        Assert.Equal(240, ItemManager.GetTurretItem("Type_1_Rare").CombatPower);

        // Lv 5 is the top level: the cost is (0, 0), damage is 30, NextBaseProperties returns the
        // current list itself, and combat power is 526.
        item.Lv = 5;
        Assert.True(item.IsMax);
        Assert.False(item.CanUpgrade);
        Assert.Equal((0, 0), (item.UpgradeConsume.cards, item.UpgradeConsume.units));
        Assert.Equal(30f, item.CurrentBaseProperties[P.Damage].value);
        Assert.Same(item.CurrentBaseProperties, item.NextBaseProperties);
        Assert.Equal(526, item.CombatPower);
        item.lvMax = 0; // no maximum set: never max
        Assert.False(item.IsMax);
    }

    [Fact]
    public void J19_ItemManagerLookupsAndSelectedTurrets()
    {
        using var game = new TestGame().Play();
        var rare = ItemManager.GetTurretItem("Type_2_Rare");
        // Items are keyed type_rarity; an unknown key, or a missing pair such as Type_2 Legendary,
        // gives null.
        Assert.Equal((TurretType.Type_2, TurretRarity.Rare), (rare.type, rare.rarity));
        Assert.Null(ItemManager.GetTurretItem("nope"));
        Assert.Same(rare, ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Rare));
        Assert.Null(ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Legendary));
        var epics = ItemManager.GetTurretsWithRarity(TurretRarity.Epic);
        // Epic items come back in type order, Type_1 to Type_4, and no item has Legendary rarity.
        Assert.Equal(new[] {TurretType.Type_1, TurretType.Type_2, TurretType.Type_3, TurretType.Type_4}, epics.Select(t => t.type));
        Assert.All(epics, t => Assert.Equal(TurretRarity.Epic, t.rarity));
        Assert.Empty(ItemManager.GetTurretsWithRarity(TurretRarity.Legendary));
        // GetItem also resolves a consumable ("gem"), a tool ("builder") and turret keys;
        // "chest_King" gives null.
        Assert.Same(ItemManager.inst.Consumables[ConsumableItemType.Gem], ItemManager.GetItem("gem"));
        Assert.Same(ItemManager.Builder, ItemManager.GetItem("builder"));
        Assert.Same(rare, ItemManager.GetItem("Type_2_Rare"));
        Assert.Null(ItemManager.GetItem("chest_King"));

        var selected = ItemManager.selectedTurrets;
        var common = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Common);
        var epic = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Epic);
        // Type_2_Common starts as the selected Type_2 turret.
        Assert.Same(common, selected[TurretType.Type_2]);
        Assert.True(common.Selected);
        var seen = new List<TurretItem>();
        Action<TurretType> listener = t => seen.Add(selected[t]);
        // The listener reads the selection inside the event, so seeing epic shows the new item is
        // stored before SelectTurretEvent fires; the finally block unhooks it from the static
        // event even if the set throws.
        SelectedTurrets.SelectTurretEvent += listener;
        try
        {
            selected[TurretType.Type_2] = epic;
        }
        finally
        {
            SelectedTurrets.SelectTurretEvent -= listener;
        }

        Assert.Equal(new[] {epic}, seen);
        // The choice is saved under the type's name, and the old item loses its Selected flag.
        Assert.Equal("Type_2_Epic", PlayerPrefs.GetString("Type_2"));
        Assert.Same(epic, selected[TurretType.Type_2]);
        Assert.False(common.Selected);
    }

    [Fact]
    public void J19_ChestSettingRegistersItsProfile()
    {
        // profiles is static, so it is cleared first. The King entry then has to come from
        // ChestSetting objects run during Play, and none of them are left on active objects
        // afterwards.
        ChestAssistant.profiles.Clear();
        using var game = new TestGame().Play();
        Assert.Equal(("国王宝箱", 30), (ChestAssistant.profiles[ChestType.King].name, ChestAssistant.profiles[ChestType.King].price));
        Assert.Empty(Object.FindObjectsOfType<ChestSetting>());

        var go = new GameObject("Later");
        go.SetActive(false);
        go.AddComponent<ChestSetting>().profile = new ChestProfile {type = ChestType.King, name = "later"};
        // Activating a new ChestSetting replaces the King profile with its own, and within 0.1 s
        // of play its GameObject is destroyed.
        go.SetActive(true);
        Assert.Equal("later", ChestAssistant.profiles[ChestType.King].name);
        game.Run(0.1f);
        Assert.False(go);
    }

    [Fact]
    public void J19_SoundManagerPlaySoundAndMusic()
    {
        using var game = new TestGame().Play();
        var sound = SoundManager.share;
        // An unknown clip name only has to pass without throwing; PlayMusic restarts the stopped
        // music source, and a second call leaves it playing.
        sound.PlaySound("NoSuchClip");
        sound.PlaySound("Victory");
        sound.musicSource.Stop();
        sound.PlayMusic();
        Assert.True(sound.musicSource.isPlaying);
        sound.PlayMusic();
        Assert.True(sound.musicSource.isPlaying);
    }
}
