// The host's part: what Unity would load from the game's scene and prefab assets, built in code
// with the plainest data that lets every job run, and registered with the engine stand-in.
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's data objects, map and UI in code and registers them with EngineHost as
/// resources and scene builders. Register must run first: it creates the inactive, persistent
/// holder whose transform is kept in _prefabs, and the builders parent their templates and the data
/// and UI roots under it, so these stay inactive until something instantiates them. BuildGameData
/// puts the item, chest, shop, chapter, enemy, guide and sound managers on one root, and BuildUI
/// builds panels and dialogs whose buttons reach their handlers through persistent listeners given
/// by method name. The scene callbacks create their objects only when EngineHost runs them.
/// </summary>
public static class GameSetup
{
    /// <summary>
    /// Serves as the last level of the second chapter and as the loop bound in BuildGameData, so
    /// levels 1 to 30 are built.
    /// </summary>
    public const int LevelCount = 30;
    /// <summary>
    /// The two ranges run from 1 to 12 and from 13 to LevelCount with no gap. Each map name is
    /// registered as a scene in Register and the same array is copied into ChapterManager.
    /// </summary>
    static readonly Chapter[] Chapters =
    {
        new Chapter {from = 1, to = 12, map = "Map1"},
        new Chapter {from = 13, to = LevelCount, map = "Map2"}
    };

    /// <summary>
    /// Set only in Register. Before that it is null, and Obj given a null parent makes an active
    /// root object, so any builder called earlier would leave its templates active in the scene.
    /// </summary>
    static Transform _prefabs;
    /// <summary>
    /// The UI root, built once and registered under the resource name "UI".
    /// </summary>
    static GameObject _uiPrefab;

    /// <summary>
    /// Registers the scenes and resources; call after EngineHost.Reset.
    /// </summary>
    public static void Register()
    {
        // The holder is made inactive before anything is parented to it, so every template below
        // is inactive in the hierarchy even when its own flag is active. DontDestroyOnLoad keeps
        // the templates alive across scene loads.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        _prefabs = holder.transform;

        // BuildGameData and BuildUI both read _prefabs, so they must run after the holder exists.
        // The closure below captures gameData and hands the same root to every splash scene it
        // builds.
        var gameData = BuildGameData();
        _uiPrefab = BuildUI();
        EngineHost.RegisterResource("UI", _uiPrefab);
        EngineHost.RegisterResource("Public_yaoshi", Obj("Public_yaoshi", _prefabs));

        EngineHost.RegisterScene("Splash", () =>
        {
            // The object is switched off before the component is added and on again afterwards.
            // Unity defers Awake and OnEnable for components on an inactive object, so gameData is
            // already set when SplashScene first runs.
            var splash = Obj("Splash", null);
            splash.SetActive(false);
            splash.AddComponent<SplashScene>().gameData = gameData;
            splash.SetActive(true);
        });
        EngineHost.RegisterScene("Loading", () => Obj("Loading", null).AddComponent<LoadingScene>());
        // Every chapter registers BuildMap, so the map scenes differ only in name.
        foreach (var chapter in Chapters)
        {
            EngineHost.RegisterScene(chapter.map, BuildMap);
        }
    }

    #region helpers

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object at local zero under its parent.
    /// The active flag applies to this object only, so under an inactive parent it stays hidden
    /// whatever the flag says.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }

        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every UI container gets the same fixed size of 600 by 800.
    /// </summary>
    static GameObject UiObj(string name, Transform parent, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 800);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The handler is bound by method name, so the string must match a method on target. When no
    /// target is given the button gets no listener; BuilderBtn, LocationBtn and the chest and
    /// unlock-panel buttons are built that way.
    /// </summary>
    static Button Btn(string name, Transform parent, Object target = null, string method = null)
    {
        var b = Obj(name, parent).AddComponent<Button>();
        if (target != null)
        {
            b.onClick.AddPersistentListener(target, method);
        }

        return b;
    }

    static Sprite Sprite(string name) => new Sprite {name = name};

    static AudioClip Clip(string name) => new AudioClip {name = name};

    /// <summary>
    /// The GameObject is first named after id, but setting name on the component renames the
    /// GameObject itself, so it ends up named after displayName. The icon sprite keeps the id as
    /// its name, and amount defaults to 0.
    /// </summary>
    static T Item<T>(Transform parent, string id, string displayName, ItemType type, int amount = 0) where T : GameItem
    {
        var item = Obj(id, parent).AddComponent<T>();
        item.id = id;
        item.displayName = displayName;
        item.name = displayName;
        item.itemType = type;
        item.defaultAmount = amount;
        item.icon = Sprite(id);
        return item;
    }

    /// <summary>
    /// Names run from name0 to name followed by count minus 1. A count of 0 gives an empty array.
    /// </summary>
    static GameObject[] Tags(string name, Transform parent, int count)
    {
        var tags = new GameObject[count];
        for (var i = 0; i < count; i++)
        {
            tags[i] = Obj(name + i, parent);
        }

        return tags;
    }

    #endregion

    #region game data

    /// <summary>
    /// Almost every manager sits on the single GameData root. ChestSetting, PlatformAssistant and
    /// SoundManager get child objects of their own, and the guide hints are children too.
    /// </summary>
    static GameObject BuildGameData()
    {
        var root = Obj("GameData", _prefabs).transform;
        var items = root.gameObject.AddComponent<ItemManager>();
        // The ids given here ("gem", "unit", "coin") and the tool ids below are the itemId strings
        // that the chest content settings refer to.
        items.Consumables[ConsumableItemType.Gem] = Consumable(root, "gem", "宝石", ConsumableItemType.Gem, 50);
        items.Consumables[ConsumableItemType.Unit] = Consumable(root, "unit", "零件", ConsumableItemType.Unit, 100);
        items.Consumables[ConsumableItemType.Coin] = Consumable(root, "coin", "金币", ConsumableItemType.Coin, 200);
        items.Consumables[ConsumableItemType.TechFragment] = Consumable(root, "tech", "科技碎片", ConsumableItemType.TechFragment, 0);
        items.Tools[ToolItemType.Builder] = Tool(root, "builder", "建造师", ToolItemType.Builder, 10);
        items.Tools[ToolItemType.Location] = Tool(root, "location", "合成位置", ToolItemType.Location, 5);

        // One chest per ChestType value. Only King costs anything (30) and needs level 20 to be
        // free; King and Builder are free for a video; every chest has 3 free uses a day at a 300
        // interval. Example: a King chest draws 6 turret cards with one rare and one epic
        // guaranteed, while any other chest draws 4 cards with one rare guaranteed.
        foreach (ChestType t in Enum.GetValues(typeof(ChestType)))
        {
            var chest = Item<ChestItem>(root, "chest_" + t, t + "宝箱", ItemType.Chest);
            chest.type = t;
            chest.freeForVideo = t == ChestType.King || t == ChestType.Builder;
            chest.price = t == ChestType.King ? 30 : 0;
            chest.freeUnlockLevel = t == ChestType.King ? 20 : 0;
            chest.freeTimesPerDay = 3;
            chest.freeInterval = 300;
            // contentSetting is changed in place. The ids in these entries must match the item ids
            // above, and each entry gives a probability plus an amount range, such as 20 to 50
            // units at 1.0.
            var c = chest.contentSetting;
            c.consumables.Add(ContentItem("gem", 0.5f, 5, 10));
            c.consumables.Add(ContentItem("unit", 1f, 20, 50));
            c.consumables.Add(ContentItem("coin", 0.5f, 100, 300));
            c.tools.Add(ContentItem("builder", 0.5f, 1, 2));
            c.tools.Add(ContentItem("location", 0.3f, 1, 1));
            c.turrets.cardAmount = t == ChestType.King ? 6 : 4;
            c.turrets.guaranteeRare = 1;
            c.turrets.guaranteeEpic = t == ChestType.King ? 1 : 0;
            // The rarity weights add up to 1.0 (0.7 + 0.25 + 0.05).
            c.turrets.turretsWeights.Add(new ChestTurretRarityWeights {type = TurretRarity.Common, weights = 0.7f});
            c.turrets.turretsWeights.Add(new ChestTurretRarityWeights {type = TurretRarity.Rare, weights = 0.25f});
            c.turrets.turretsWeights.Add(new ChestTurretRarityWeights {type = TurretRarity.Epic, weights = 0.05f});
            items.Chests[t] = chest;
        }

        // The loop steps through the enum's numeric values from Type_1 to Type_4, so it counts on
        // those values being contiguous. One prefab is built per type and shared by all of that
        // type's rarities, and each list holds the rarities in order from Common to Epic.
        for (var type = TurretType.Type_1; type <= TurretType.Type_4; type++)
        {
            var prefab = BuildTurretPrefab(type);
            var list = new List<TurretItem>();
            for (var rarity = TurretRarity.Common; rarity <= TurretRarity.Epic; rarity++)
            {
                list.Add(TurretItem(root, type, rarity, prefab));
            }

            items.Turrets[type] = list;
        }

        root.gameObject.AddComponent<TimeManager>();
        root.gameObject.AddComponent<ChestManager>();
        root.gameObject.AddComponent<ChestAssistant>();
        var chestSetting = Obj("ChestSetting", root).AddComponent<ChestSetting>();
        chestSetting.profile = new ChestProfile {type = ChestType.King, name = "国王宝箱", price = 30};

        var shop = root.gameObject.AddComponent<ShopManager>();
        // Each store type gets a one-entry list. These ids match the StoreItem ids built in
        // BuildShopPanel ("free_gems", "units", "tech").
        shop.storeDatas[StoreItemType.Gem] = new List<StoreItemData> {StoreData(root, "free_gems", StoreItemType.Gem, 20, 0, true)};
        shop.storeDatas[StoreItemType.Unit] = new List<StoreItemData> {StoreData(root, "units", StoreItemType.Unit, 100, 20, true)};
        shop.storeDatas[StoreItemType.TechFragment] = new List<StoreItemData> {StoreData(root, "tech", StoreItemType.TechFragment, 5, 10, false)};

        var chapters = root.gameObject.AddComponent<ChapterManager>();
        chapters.chapters.AddRange(Chapters);
        // Levels are appended in order, so index n - 1 of the list holds level n.
        for (var n = 1; n <= LevelCount; n++)
        {
            chapters.levels.Add(BuildLevel(n));
        }

        var enemies = root.gameObject.AddComponent<EnemyAssistant>();
        enemies.enemies.Add(new EnemyData {id = "enemy", prefab = BuildEnemyPrefab("Enemy")});
        enemies.enemies.Add(new EnemyData {id = "boss", prefab = BuildEnemyPrefab("Boss")});

        var guide = root.gameObject.AddComponent<GuideManager>();
        // The array has nine slots but only 4, 6, 7 and 8 are filled. The null-conditional call
        // below skips the empty slots while every hint is hidden.
        guide.guides = new GameObject[9];
        guide.guides[4] = Label("Guide4", root, "升级炮塔").gameObject;
        guide.guides[6] = Label("Guide6", root, "升级建造师").gameObject;
        guide.guides[7] = Label("Guide7", root, "自动合成").gameObject;
        guide.guides[8] = Label("Guide8", root, "选择炮塔").gameObject;
        foreach (var hint in guide.guides)
        {
            hint?.SetActive(false);
        }

        Obj("PlatformAssistant", root).AddComponent<PlatformAssistant>();

        var sound = Obj("SoundManager", root).AddComponent<SoundManager>();
        sound.musicSource = Obj("Music", sound.transform).AddComponent<AudioSource>();
        sound.musicSource.clip = Clip("Music");
        sound.soundSource = Obj("Sound", sound.transform).AddComponent<AudioSource>();
        // Each key maps to a clip that carries only that name. The music source gets a clip, but
        // the sound source is left without one.
        foreach (var key in new[] {"BossWarning", "Victory", "Defeat", "BuyTurret", "ButtonClick", "ButtonClose", "ChestPopup", "ChouKa"})
        {
            sound.sounds[key] = Clip(key);
        }

        return root.gameObject;
    }

    static ConsumableItem Consumable(Transform root, string id, string name, ConsumableItemType type, int amount)
    {
        var item = Item<ConsumableItem>(root, id, name, ItemType.Consumable, amount);
        item.type = type;
        return item;
    }

    /// <summary>
    /// Every tool upgrade costs 1 card and 50; only maxLv differs between the tools.
    /// </summary>
    static ToolItem Tool(Transform root, string id, string name, ToolItemType type, int maxLv)
    {
        var item = Item<ToolItem>(root, id, name, ItemType.Tool);
        item.type = type;
        item.maxLv = maxLv;
        item.upgradeCards = 1;
        item.upgradeCosts = 50;
        return item;
    }

    static ChestContentItem ContentItem(string id, float prob, int min, int max)
    {
        return new ChestContentItem {itemId = id, prob = prob, num = new RandomInt {min = min, max = max}};
    }

    /// <summary>
    /// Ids look like "Type_1_Common". Only the Type_1 Common turret starts with an amount of 1, and
    /// every other turret starts at 0.
    /// </summary>
    static TurretItem TurretItem(Transform root, TurretType type, TurretRarity rarity, GameObject prefab)
    {
        var item = Item<TurretItem>(root, type + "_" + rarity, type + " " + rarity, ItemType.Turret,
            type == TurretType.Type_1 && rarity == TurretRarity.Common ? 1 : 0);
        item.type = type;
        item.rarity = rarity;
        item.lvMax = 5;
        item.prefab = prefab;
        // power is one more than the rarity's numeric value. Damage at level lv is 10 * power + 5
        // * (lv - 1); for a rarity with value 1 at level 3, that is 10 * 2 + 5 * 2 = 30.
        var power = 1 + (int) rarity;
        for (var lv = 1; lv <= item.lvMax; lv++)
        {
            // Level lv costs lv cards and 20 * lv units, so the five entries run from 1 card and
            // 20 units up to 5 cards and 100 units.
            item.upgradeConsumes.Add(new TurretUpgradeConsume {cards = lv, units = 20 * lv});
            var list = new TurretPropertyList {lv = lv};
            list._properties.Add(new TurretPropertyValue(TurretPropertyType.Damage, 10 * power + 5 * (lv - 1)) {isDisplay = true});
            list._properties.Add(new TurretPropertyValue(TurretPropertyType.ShootSpeed, 2) {isDisplay = true});
            list._properties.Add(new TurretPropertyValue(TurretPropertyType.ShootDistance, 3.5f) {isDisplay = true});
            list._properties.Add(new TurretPropertyValue(TurretPropertyType.CritRate, 10) {isDisplay = true});
            // CritDamage is set through the list's indexer rather than appended, and it keeps the
            // default isDisplay, unlike the four shown properties above.
            list[TurretPropertyType.CritDamage] = new TurretPropertyValue(TurretPropertyType.CritDamage, 50);
            item.propertiesList.Add(list);
        }

        // The extra properties unlock at levels 3 and 5, both within lvMax 5.
        item.extraProperties.Add(new TurretExtraProperty {type = TurretPropertyType.Damage, value = 0.2f, unlockLv = 3});
        item.extraProperties.Add(new TurretExtraProperty {type = TurretPropertyType.CritRate, value = 0.5f, unlockLv = 5});
        return item;
    }

    static StoreItemData StoreData(Transform root, string id, StoreItemType type, int amount, int price, bool free)
    {
        // The display name is simply the id, and the icon sprite is named after it too.
        var data = Obj(id, root).AddComponent<StoreItemData>();
        data.id = id;
        data.type = type;
        data.displayName = id;
        data.icon = Sprite(id);
        data.amount = amount;
        data.price = price;
        data.freeForVideo = free;
        data.freeTimesPerDay = 3;
        data.freeInterval = 300;
        return data;
    }

    /// <summary>
    /// Two waves on the two ways; every fifth level a boss; levels 2 to 8 each open a slot; the
    /// second wave leaves a slot empty on even levels.
    /// </summary>
    static LevelData BuildLevel(int n)
    {
        // unlockSlotIndex is set on every level but counts only where unlockNewSlot holds. Levels
        // 2 to 8 point at slots 1 to 7 of the eight slots BuildMap creates, so no level ever
        // unlocks slot 0.
        var boss = n % 5 == 0;
        var level = new LevelData {level = n, isBoss = boss, unlockNewSlot = n >= 2 && n <= 8, unlockSlotIndex = n - 1};
        level.wave1.interval = 2;
        level.wave2.interval = 3;
        // Each wave holds 2 + n / 4 enemies in integer division: 2 for levels 1 to 3, 3 for levels
        // 4 to 7, and 9 for level 30. At level 10 each enemy has 120 hp and gives 70 coins.
        for (var i = 0; i < 2 + n / 4; i++)
        {
            level.wave1.enemies.Add(Spawn("enemy", 0, 20 + 10 * n, 20 + 5 * n));
            level.wave2.enemies.Add(Spawn(n % 2 == 0 && i == 0 ? "" : "enemy", 1, 20 + 10 * n, 20 + 5 * n));
        }

        // The boss is appended after the regular enemies, so it comes last in wave 1 on way 0. At
        // level 10 it has 1000 hp and gives 1000 coins.
        if (boss)
        {
            level.wave1.enemies.Add(Spawn("boss", 0, 100 * n, 100 * n));
        }

        return level;
    }

    static EnemySpawnData Spawn(string id, int way, float hp, int coins)
    {
        // Every spawn moves at speed 1, and only hp and coins grow with the level.
        return new EnemySpawnData {enemyId = id, wayIndex = way, hp = hp, speed = 1, coins = coins};
    }

    static GameObject BuildTurretPrefab(TurretType type)
    {
        // One template per turret type, held under the inactive holder, with a level label that
        // starts at "Lv.1".
        var go = Obj("Turret_" + type, _prefabs);
        var turret = go.AddComponent<Turret>();
        turret.lvText = Label("TurretLv", go.transform, "Lv.1");
        return go;
    }

    static GameObject BuildEnemyPrefab(string name)
    {
        var go = Obj(name, _prefabs);
        go.AddComponent<Enemy>();
        return go;
    }

    #endregion

    #region map

    /// <summary>
    /// Two ways run down to the key at y = 2; the slots sit beside them, the merge plates below.
    /// </summary>
    static void BuildMap()
    {
        // The camera and map are created inactive and switched on only at the end, so their
        // components see every field and child already in place.
        var cameraGo = Obj("Main Camera", null, false);
        cameraGo.tag = "MainCamera";
        cameraGo.AddComponent<Camera>();

        var mapGo = Obj("Map", null, false);
        var map = mapGo.AddComponent<Map>();
        var slots = Obj("Slots", mapGo.transform);
        map.slotsContainer = slots.AddComponent<TurretContainer>();
        // The array type is TurretPlate while each element is a TurretSlot, so TurretSlot must
        // derive from TurretPlate.
        map.slotsContainer.plates = new TurretPlate[8];
        for (var i = 0; i < 8; i++)
        {
            var go = Obj("Slot" + i, slots.transform);
            // Slots alternate left (x -1.5) and right (x 1.5) in rows of two, going down by 1.2:
            // slots 0 and 1 sit at y 7.5, and slots 6 and 7 at y 3.9.
            go.transform.position = new Vector3(i % 2 == 0 ? -1.5f : 1.5f, 7.5f - 1.2f * (i / 2), 0);
            var slot = go.AddComponent<TurretSlot>();
            slot.id = i;
            slot.detectCircle = Obj("DetectCircle", go.transform).transform;
            slot.lockedTag = Obj("LockedTag", go.transform);
            slot.arrow = Obj("Arrow", go.transform);
            map.slotsContainer.plates[i] = slot;
        }

        var plates = Obj("Plates", mapGo.transform);
        map.platesContainer = plates.AddComponent<TurretContainer>();
        map.platesContainer.plates = new TurretPlate[12];
        for (var i = 0; i < 12; i++)
        {
            var go = Obj("Plate" + i, plates.transform);
            // Twelve plates in rows of four at x -2.4, -0.8, 0.8 and 2.4, with the rows at y 0,
            // -1.2 and -2.4.
            go.transform.position = new Vector3(-2.4f + 1.6f * (i % 4), -1.2f * (i / 4), 0);
            var plate = go.AddComponent<TurretPlate>();
            plate.id = i;
            map.platesContainer.plates[i] = plate;
        }

        var recycle = Obj("RecyclePlate", mapGo.transform);
        recycle.tag = "RecyclePlate";
        recycle.transform.position = new Vector3(0, -4.5f, 0);

        map.ways = new Way[2];
        for (var w = 0; w < 2; w++)
        {
            var way = Obj("Way" + w, mapGo.transform).AddComponent<Way>();
            way.wayPoints = new Transform[3];
            // Way 0 starts at x -0.5 and way 1 at x 0.5. Both drop from y 10 to y 5 and then meet
            // at (0, 2), so enemies on either way finish at the same point.
            var x = w == 0 ? -0.5f : 0.5f;
            var points = new[] {new Vector3(x, 10, 0), new Vector3(x, 5, 0), new Vector3(0, 2, 0)};
            for (var p = 0; p < 3; p++)
            {
                way.wayPoints[p] = Obj("Point" + p, way.transform).transform;
                way.wayPoints[p].position = points[p];
            }

            map.ways[w] = way;
        }

        cameraGo.SetActive(true);
        mapGo.SetActive(true);
    }

    #endregion

    #region UI

    /// <summary>
    /// Panels, buttons and the damage-text pool go on the main canvas, and every dialog goes on the
    /// dialog canvas. TurretBtn and ShopBtn call UIController methods by name.
    /// </summary>
    static GameObject BuildUI()
    {
        var root = UiObj("UI", _prefabs).transform;
        var ui = root.gameObject.AddComponent<UIController>();
        var mainCanvas = UiObj("MainCanvas", root);
        ui.mainCanvas = mainCanvas.AddComponent<Canvas>();
        var dialogCanvas = UiObj("DialogCanvas", root);
        ui.dialogCanvas = dialogCanvas.AddComponent<Canvas>();

        var main = BuildMainPanel(mainCanvas.transform, ui);
        ui.mainPanel = main;
        ui.turretPanel = BuildTurretPanel(mainCanvas.transform);
        ui.shopPanel = BuildShopPanel(mainCanvas.transform);
        ui.turretBtn = Btn("TurretBtn", mainCanvas.transform, ui, "TurretBtnClick");
        ui.shopBtn = Btn("ShopBtn", mainCanvas.transform, ui, "ShopBtnClick");

        var pool = Obj("DamageTextPool", root).AddComponent<DamageTextPool>();
        // Damage texts are pooled under a container on the main canvas, while the pool component
        // itself sits directly under the UI root.
        pool.poolRoot = UiObj("DamageTexts", mainCanvas.transform).transform;
        pool.prefab = BuildDamageText();

        BuildDialogs(dialogCanvas.transform);
        return root.gameObject;
    }

    /// <summary>
    /// Several buttons are stored both on the panel and on UIController. The auto-merge button is
    /// one object shared by both, and the buy, double-damage and double-income buttons live on
    /// UIController while their labels live on the panel.
    /// </summary>
    static MainPanel BuildMainPanel(Transform canvas, UIController ui)
    {
        var go = UiObj("MainPanel", canvas);
        var panel = go.AddComponent<MainPanel>();
        var t = go.transform;
        panel.autoMergeButton = Btn("AutoMerge", t, panel, "AutoMergeClick");
        panel.autoMergeRemainingTimeText = Label("AutoMergeTime", panel.autoMergeButton.transform);
        ui.autoMergeBtn = panel.autoMergeButton;
        ui.buyBtn = Btn("BuyTurret", t, panel, "BuyTurretClick");
        panel.buyTurretCoinsText = Label("BuyTurretCoins", ui.buyBtn.transform);
        ui.doubleDamageBtn = Btn("DoubleDamage", t, panel, "DoubleDamageClick");
        panel.doubleDamageRemainingTimeText = Label("DoubleDamageTime", ui.doubleDamageBtn.transform);
        ui.doubleEarningBtn = Btn("DoubleIncome", t, panel, "DoubleIncomeClick");
        panel.doubleIncomeRemainingTimeText = Label("DoubleIncomeTime", ui.doubleEarningBtn.transform);
        Btn("Setting", t, panel, "SettingClick");
        panel.builderLvText = Label("BuilderLv", t);
        panel.coinsAmountText = Label("Coins", t);

        // The level banner and the boss warning start inactive and carry a CanvasGroup each.
        panel.levelTextParent = UiObj("LevelBanner", t, false).AddComponent<CanvasGroup>();
        panel.levelText = Label("LevelText", panel.levelTextParent.transform);
        panel.bossComingTag = UiObj("BossComing", t, false).AddComponent<CanvasGroup>();
        Label("BossComingText", panel.bossComingTag.transform, "BOSS来袭");
        panel.levelTagPivots = new Transform[5];
        for (var i = 0; i < 5; i++)
        {
            panel.levelTagPivots[i] = Obj("Pivot" + i, t).transform;
            // Five pivots sit at x -200 to 200 in steps of 100, at y 500.
            panel.levelTagPivots[i].localPosition = new Vector3(-200 + 100 * i, 500, 0);
        }

        panel.tagParent = UiObj("LevelTags", t).transform;
        // The level tag template is kept under the inactive holder rather than on the panel.
        var tagPrefab = Obj("LevelTag", _prefabs);
        tagPrefab.AddComponent<LevelTag>().levelText = Label("LevelTagText", tagPrefab.transform);
        panel.levelTagPrefab = tagPrefab;
        // The fight-boss button, the failed tag and the success tag start hidden, while the
        // upgrade tag starts active.
        panel.fightBossBtn = Btn("FightBoss", t, panel, "FightBoss").gameObject;
        Label("FightBossText", panel.fightBossBtn.transform, "挑战BOSS");
        panel.fightBossBtn.SetActive(false);
        panel.failedTag = Label("FailedTag", t, "失败").transform;
        panel.failedTag.gameObject.SetActive(false);
        panel.successTag = Label("SuccessTag", t, "胜利").transform;
        panel.successTag.gameObject.SetActive(false);
        panel.upgradeTag = Obj("UpgradeTag", t);
        return panel;
    }

    static GameObject BuildDamageText()
    {
        var go = UiObj("DamageText", _prefabs);
        var text = go.AddComponent<DamageText>();
        // The Text and the Outline sit on the same object as DamageText, and every turret type is
        // given white.
        text.damageText = go.AddComponent<Text>();
        text.outline = go.AddComponent<Outline>();
        for (var type = TurretType.Type_1; type <= TurretType.Type_4; type++)
        {
            text.colors[type] = Color.white;
        }

        return go;
    }

    static GameObject BuildTurretPanel(Transform canvas)
    {
        // The panel starts hidden. One tappable card template, held under the holder, is shared by
        // all four type containers.
        var go = UiObj("TurretPanel", canvas, false);
        var panel = go.AddComponent<TurretPanel>();
        var t = go.transform;
        panel.gemsText = Label("Gems", t);
        panel.partsText = Label("Parts", t);
        panel.view = Obj("View", t).AddComponent<ScrollRect>();
        panel.builder = Btn("BuilderBtn", t).transform;
        panel.location = Btn("LocationBtn", t).transform;
        Btn("TurretPanelReturn", t, panel, "ReturnBtnClick");
        var card = BuildTurretCard(Obj("TurretCard", _prefabs).transform, true);
        for (var type = TurretType.Type_1; type <= TurretType.Type_4; type++)
        {
            var container = Obj("Cards_" + type, t).AddComponent<TurretCardContainer>();
            container.type = type;
            container.cardPrefab = card.gameObject;
            panel.cardContainers.Add(container);
        }

        return go;
    }

    /// <summary>
    /// Components are added to the given transform's own object. Only tappable cards get a Button
    /// wired to the card's Click; the info dialog builds its card without one.
    /// </summary>
    static TurretCard BuildTurretCard(Transform t, bool tappable)
    {
        var card = t.gameObject.AddComponent<TurretCard>();
        card.icon = t.gameObject.AddComponent<Image>();
        if (tappable)
        {
            t.gameObject.AddComponent<Button>().onClick.AddPersistentListener(card, "Click");
        }

        card.nameText = Label("CardName", t);
        card.lvText = Label("CardLv", t);
        card.cardsText = Label("CardCards", t);
        card.selectedTag = Obj("CardSelected", t);
        card.lockedTag = Obj("CardLocked", t);
        return card;
    }

    /// <summary>
    /// Of the three store items only the gem item is kept on the panel; the unit and tech items
    /// exist only as children of it.
    /// </summary>
    static GameObject BuildShopPanel(Transform canvas)
    {
        var go = UiObj("ShopPanel", canvas, false);
        var panel = go.AddComponent<ShopPanel>();
        var t = go.transform;
        panel.gemsText = Label("ShopGems", t);
        panel.partsText = Label("ShopParts", t);
        panel.view = Obj("View", t).AddComponent<ScrollRect>();
        Btn("ShopPanelReturn", t, panel, "ReturnBtnClick");
        panel.freeGemItem = StoreItem(t, StoreItemType.Gem, "free_gems");
        StoreItem(t, StoreItemType.Unit, "units");
        StoreItem(t, StoreItemType.TechFragment, "tech");

        // The free and King chest buttons get no listener here. Their countdown labels sit inside
        // CD panel objects, apparently so that the panels can be shown or hidden as a whole.
        var free = Obj("FreeChest", t).AddComponent<StoreFreeChest>();
        free.getButton = Btn("FreeChestBtn", free.transform);
        free.videoTag = Obj("FreeChestVideo", free.transform);
        free.cdText = Label("FreeChestCd", Obj("FreeChestCdPanel", free.transform).transform);
        panel.freeChest = free;

        var king = Obj("KingChest", t).AddComponent<StoreKingChest>();
        king.getButton = Btn("KingChestBtn", king.transform);
        king.videoTag = Obj("KingChestVideo", king.transform);
        king.unlockLevelTag = Obj("KingChestLocked", king.transform);
        king.priceText = Label("KingChestPrice", Obj("KingChestPricePanel", king.transform).transform);
        king.cdText = Label("KingChestCd", Obj("KingChestCdPanel", king.transform).transform);
        return go;
    }

    /// <summary>
    /// itemId must match an id in ShopManager's store data. Price and countdown labels sit inside
    /// their panels, and Get is the only wired button.
    /// </summary>
    static StoreItem StoreItem(Transform parent, StoreItemType type, string id)
    {
        var item = Obj("Store_" + id, parent).AddComponent<StoreItem>();
        var t = item.transform;
        item.type = type;
        item.itemId = id;
        item.chestImage = t.gameObject.AddComponent<Image>();
        item.nameText = Label(id + "Name", t);
        item.amountText = Label(id + "Amount", t);
        item.pricePanel = Obj(id + "PricePanel", t);
        item.priceText = Label(id + "Price", item.pricePanel.transform);
        item.videoPanel = Obj(id + "Video", t);
        item.freeRemainingText = Label(id + "FreeRemaining", t);
        item.cdPanel = Obj(id + "CdPanel", t);
        item.cdText = Label(id + "Cd", item.cdPanel.transform);
        item.soldOutPanel = Obj(id + "SoldOut", t);
        item.getButton = Btn(id + "Get", t, item, "GetButtonClick");
        return item;
    }

    /// <summary>
    /// Each dialog starts inactive and is handed to DialogManager as a GameObject. The property bar
    /// templates go under the inactive holder so the dialog can copy them.
    /// </summary>
    static void BuildDialogs(Transform canvas)
    {
        var manager = Obj("DialogManager", canvas).AddComponent<DialogManager>();
        manager.dialogCamera = Obj("DialogCamera", canvas).AddComponent<Camera>();

        var info = UiObj("TurretInfoDialog", canvas, false).AddComponent<TurretInfoDialog>();
        var t = info.transform;
        info.title = Label("InfoTitle", t);
        info.card = BuildTurretCard(Obj("InfoCard", t).transform, false);
        info.extraPropertyBg = Obj("ExtraProperties", t).transform;
        var extraBar = Obj("ExtraPropertyBar", _prefabs).AddComponent<TurretExtraPropertyBar>();
        extraBar.propertyIcon = extraBar.gameObject.AddComponent<Image>();
        extraBar.descText = Label("ExtraProperty", extraBar.transform);
        // One icon is created for each TurretPropertyType value, so any property listed as extra
        // has an icon.
        foreach (TurretPropertyType p in Enum.GetValues(typeof(TurretPropertyType)))
        {
            extraBar.icons[p] = Sprite(p.ToString());
        }

        info.extraPropertyBarPrefab = extraBar.gameObject;
        info.currentCombatText = Label("CombatPower", t);
        info.nextCombatText = Label("NextCombatPower", t);
        info.basePropertyBg = Obj("BaseProperties", t).transform;
        var baseBar = Obj("BasePropertyBar", _prefabs).AddComponent<TurretBasePropertyBar>();
        baseBar.propertyName = Label("PropertyName", baseBar.transform);
        baseBar.processImage = Obj("Process", baseBar.transform).AddComponent<Image>();
        baseBar.nextProcessImage = Obj("NextProcess", baseBar.transform).AddComponent<Image>();
        baseBar.value = Label("PropertyValue", baseBar.transform);
        baseBar.nextValue = Label("PropertyNext", baseBar.transform);
        info.basePropertyPrefab = baseBar.gameObject;
        info.selectedTag = Obj("InfoSelected", t);
        info.selectBtn = Btn("Select", t, info, "SelectBtnClick").gameObject;
        info.upgradeCardsText = Label("UpgradeCards", t);
        info.upgradeCostsText = Label("UpgradeCosts", t);
        info.upgradeBtn = Btn("Upgrade", t, info, "UpgradeBtnClick");
        info.upgradeBtnText = Label("UpgradeText", info.upgradeBtn.transform);
        Btn("InfoClose", t, info, "CloseBtnClick");
        manager.turretInfoDialog = info.gameObject;

        var builder = UiObj("TurretBuilderDialog", canvas, false).AddComponent<TurretBuilderDialog>();
        t = builder.transform;
        builder.currentLvText = Label("BuilderCurrentLv", t);
        builder.cardAmountText = Label("BuilderCards", t);
        builder.upgradeCostText = Label("BuilderCost", t);
        builder.upgradeButton = Btn("BuilderUpgrade", t, builder, "UpgradeBtnClick");
        builder.buttonText = Label("BuilderUpgradeText", builder.upgradeButton.transform);
        Btn("BuilderClose", t, builder, "CloseBtnClick");
        manager.turretBuilderDialog = builder.gameObject;

        var location = UiObj("TurretLocationDialog", canvas, false).AddComponent<TurretLocationDialog>();
        t = location.transform;
        location.currentLvText = Label("LocationCurrentLv", t);
        location.costsParent = Obj("LocationCosts", t);
        location.cardAmountText = Label("LocationCards", location.costsParent.transform);
        location.upgradeCostText = Label("LocationCost", location.costsParent.transform);
        location.upgradeButton = Btn("LocationUpgrade", t, location, "UpgradeBtnClick");
        location.buttonText = Label("LocationUpgradeText", location.upgradeButton.transform);
        Btn("LocationClose", t, location, "CloseBtnClick");
        manager.turretLocationDialog = location.gameObject;

        // Both boost dialogs come from the same generic builder, which differs only in its name
        // prefix.
        manager.doubleDamageDialog = BoostDialog<DoubleDamageDialog>(canvas, "Damage");
        manager.doubleIncomeDialog = BoostDialog<DoubleIncomeDialog>(canvas, "Income");

        var setting = UiObj("SettingDialog", canvas, false).AddComponent<SettingDialog>();
        // Each switch forwards its value change to the named SettingDialog method.
        setting.soundSwitch = Switch("SoundSwitch", setting, "SoundSwitchClick");
        setting.musicSwitch = Switch("MusicSwitch", setting, "MusicSwitchClick");
        setting.highFpsSwitch = Switch("HighFpsSwitch", setting, "HighFpsSwitchClick");
        setting.showDamageSwitch = Switch("ShowDamageSwitch", setting, "ShowDamageSwitchClick");
        Btn("SettingClose", setting.transform, setting, "Close");
        manager.settingDialog = setting.gameObject;

        manager.openChestPanel = BuildOpenChestPanel(canvas);

        var offline = UiObj("OfflineDialog", canvas, false).AddComponent<OfflineDialog>();
        offline.coinText = Label("OfflineCoins", offline.transform);
        Btn("OfflineVideo", offline.transform, offline, "VideoBtnClick");
        Btn("OfflineClose", offline.transform, offline, "Close");
        manager.offlineDialog = offline.gameObject;

        // Both unlock panels carry a CanvasGroup, and their confirm buttons get no listener here.
        var slot = UiObj("UnlockNewSlotPanel", canvas, false).AddComponent<UnlockNewSlotPanel>();
        slot.group = slot.gameObject.AddComponent<CanvasGroup>();
        slot.slotImage = Obj("SlotImage", slot.transform).transform;
        slot.confirmButton = Btn("UnlockSlotConfirm", slot.transform);
        Label("UnlockSlotTitle", slot.transform, "解锁新炮位");
        manager.unlockSlotPanel = slot.gameObject;

        var turret = UiObj("UnlockNewTurretPanel", canvas, false).AddComponent<UnlockNewTurretPanel>();
        turret.group = turret.gameObject.AddComponent<CanvasGroup>();
        turret.turretImage = Obj("TurretImage", turret.transform).AddComponent<Image>();
        turret.confirmButton = Btn("UnlockTurretConfirm", turret.transform);
        Label("UnlockTurretTitle", turret.transform, "解锁新炮塔");
        manager.unlockTurretPanel = turret.gameObject;
    }

    /// <summary>
    /// The double damage and double income dialogs hold the same fields.
    /// </summary>
    static GameObject BoostDialog<T>(Transform canvas, string prefix) where T : DialogBase
    {
        var dialog = UiObj("Double" + prefix + "Dialog", canvas, false).AddComponent<T>();
        // dynamic resolves the fields at run time, so a field missing on T or with a different
        // type throws at its assignment instead of failing to compile.
        dynamic d = dialog;
        var t = dialog.transform;
        d.durationText = Label(prefix + "Duration", t);
        var video = Btn(prefix + "Video", t, dialog, "Click");
        d.videoButton = video;
        d.btnText = Label(prefix + "VideoText", video.transform);
        d.bonusText = Label(prefix + "Bonus", t);
        var bar = Obj(prefix + "Process", t).AddComponent<Slider>();
        // The slider's maximum of 3 matches the three tags and videoTimesForBonus. maxDuration
        // 3600 is six times videoIncreaseDuration 600.
        bar.maxValue = 3;
        d.processBar = bar;
        d.tags = Tags(prefix + "Tag", t, 3);
        d.maxDuration = 3600;
        d.videoIncreaseDuration = 600;
        d.gemBonus = 10;
        d.videoTimesForBonus = 3;
        Btn(prefix + "Close", t, dialog, "Close");
        return dialog.gameObject;
    }

    static SettingSwitch Switch(string name, SettingDialog dialog, string method)
    {
        // The Button on the switch calls its Click, and onValueChanged is replaced by a new event
        // that forwards to the dialog by method name. The off marker sits 50 to the right of the
        // on marker.
        var s = Obj(name, dialog.transform).AddComponent<SettingSwitch>();
        s.bgImage = s.gameObject.AddComponent<Image>();
        s.onBgSprite = Sprite("on");
        s.offBgSprite = Sprite("off");
        s.on = Obj("On", s.transform).transform;
        s.off = Obj("Off", s.transform).transform;
        s.off.localPosition = new Vector3(50, 0, 0);
        s.switchTag = Obj("Knob", s.transform).transform;
        s.onValueChanged = new SettingSwitch.SettingSwitchEvent();
        s.onValueChanged.AddPersistentListener(dialog, method);
        s.gameObject.AddComponent<Button>().onClick.AddPersistentListener(s, "Click");
        return s;
    }

    /// <summary>
    /// The whole panel is a Button calling Click, and the card grid with its buttons starts hidden.
    /// </summary>
    static GameObject BuildOpenChestPanel(Transform canvas)
    {
        var go = UiObj("OpenChestPanel", canvas, false);
        var panel = go.AddComponent<OpenChestPanel>();
        go.AddComponent<Button>().onClick.AddPersistentListener(panel, "Click");
        var t = go.transform;
        panel.chestPivot = Obj("ChestPivot", t).transform;
        panel.cardMoveEnd = Obj("CardMoveEnd", t).transform;
        panel.cardMoveEnd.localPosition = new Vector3(0, 200, 0);
        var grid = UiObj("CardGrid", t, false);
        panel.cardGroup = UiObj("Cards", grid.transform).AddComponent<GridLayoutGroup>();
        panel.additionButton = Btn("AdditionCard", grid.transform, panel, "AdditionCardClick");
        Btn("ChestClose", grid.transform, panel, "CloseClick");

        // One chest template, carrying a SkeletonAnimation and a Chest whose opening animation is
        // "open", is shared by every ChestType value.
        var chest = Obj("Chest", _prefabs);
        chest.AddComponent<SkeletonAnimation>();
        var c = chest.AddComponent<Chest>();
        c.image = chest.AddComponent<Image>();
        c.openAnimationName = "open";
        foreach (ChestType type in Enum.GetValues(typeof(ChestType)))
        {
            panel.chestPrefabs[type] = chest;
        }

        // There are card templates only for consumables, tools and turrets, so ItemType.Chest has
        // no entry in cardPrefabs.
        foreach (var type in new[] {ItemType.Consumable, ItemType.Tool, ItemType.Turret})
        {
            var card = UiObj("Card_" + type, _prefabs).AddComponent<CardBase>();
            card.icon = card.gameObject.AddComponent<Image>();
            card.nameText = Label("CardItemName", card.transform);
            card.countText = Label("CardItemCount", card.transform);
            panel.cardPrefabs[type] = card.gameObject;
        }

        return go;
    }

    #endregion
}
